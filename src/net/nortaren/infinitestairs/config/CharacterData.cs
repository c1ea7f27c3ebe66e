using System;
using UnityEngine;

namespace net.nortaren.infinitestairs.config
{
    [Serializable]
    public class CharacterData
    {
        public string Name;

        /// <summary>Days after the first launch until a Day character can be picked.</summary>
        public int UnlockDay;

        public UnlockType UnlockType;
        public Sprite AvatarPicture;
        public GameObject CharacterPrefab;
    }
}
