using System.Collections.Generic;
using UnityEngine;

namespace net.nortaren.infinitestairs.config
{
    public class CharacterConfig : ScriptableObject
    {
        public List<CharacterData> Characters;
    }
}
