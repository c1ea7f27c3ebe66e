using System;
using System.Collections.Generic;
using net.nortaren.infinitestairs.config;

namespace net.nortaren.infinitestairs.models.level
{
    /// <summary>
    /// Level pieces: one direction (-1 or 1) a stair, each stair placed from the one before.
    /// </summary>
    public class LevelModel
    {
        private const int EasyLength = 10;

        private readonly Random _random = new Random();

        /// <summary>A new list for each call; null for a type that has no piece.</summary>
        public List<int> GetLevelPath(LevelEnum type)
        {
            switch (type)
            {
                case LevelEnum.Start:
                    // The player starts facing -1.
                    return new List<int> { -1, -1, -1, 1, 1, 1, -1, -1, 1, 1 };

                case LevelEnum.Easy:
                    var path = new List<int>();
                    for (int i = 0; i < EasyLength; i++)
                    {
                        path.Add(_random.Next(2) == 0 ? -1 : 1);
                    }

                    return path;

                default:
                    return null;
            }
        }
    }
}
