using System.Collections.Generic;
using UnityEngine;

namespace net.nortaren.infinitestairs.config
{
    /// <summary>The order of level pieces after the start piece; StairController loops through it.</summary>
    public class LevelConfig : ScriptableObject
    {
        public List<LevelEnum> LevelFlow;
    }
}
