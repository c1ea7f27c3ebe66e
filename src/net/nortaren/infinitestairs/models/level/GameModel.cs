using System;
using System.Collections.Generic;
using net.nortaren.infinitestairs.config;
using UnityEngine;

namespace net.nortaren.infinitestairs.models { }

namespace net.nortaren.infinitestairs.models.level
{
    /// <summary>
    /// Scores, the selected character and the day unlocks, kept in PlayerPrefs.
    /// </summary>
    public class GameModel
    {
        private const string BestScoreKey = "best_score";
        private const string LastScoreKey = "last_score";
        private const string SelectedCharKey = "selected_char";
        private const string FirstLaunchKey = "first_launch";

        private static List<CharacterData> Characters => GameRoot.Instance.CharacterConfig.Characters;

        /// <summary>Days since the first launch, whose date is saved on first use.</summary>
        private static double DaysSinceFirstLaunch
        {
            get
            {
                if (!PlayerPrefs.HasKey(FirstLaunchKey))
                {
                    PlayerPrefs.SetString(FirstLaunchKey, DateTime.Now.Ticks.ToString());
                    PlayerPrefs.Save();
                }

                return (DateTime.Now - new DateTime(long.Parse(PlayerPrefs.GetString(FirstLaunchKey)))).TotalDays;
            }
        }

        public int GetBestGameScore()
        {
            return PlayerPrefs.GetInt(BestScoreKey, 0);
        }

        public int GetLastGameScore()
        {
            return PlayerPrefs.GetInt(LastScoreKey, 0);
        }

        /// <summary>Saves the last score and raises the best score when it is beaten.</summary>
        public void SaveLastGameScore(int score)
        {
            PlayerPrefs.SetInt(LastScoreKey, score);
            if (score > GetBestGameScore())
            {
                PlayerPrefs.SetInt(BestScoreKey, score);
            }

            PlayerPrefs.Save();
        }

        public void SaveSelectedChar(int index)
        {
            PlayerPrefs.SetInt(SelectedCharKey, index);
            PlayerPrefs.Save();
        }

        public int GetSelectedChar()
        {
            return PlayerPrefs.GetInt(SelectedCharKey, 0);
        }

        /// <summary>A Day character once its UnlockDay days have passed; Coin characters are not sold.</summary>
        public bool IsSelectableChar(int index)
        {
            CharacterData character = Characters[index];
            return character.UnlockType == UnlockType.Day && DaysSinceFirstLaunch >= character.UnlockDay;
        }

        /// <summary>
        /// Days, as a fraction, until the nearest locked Day character unlocks; float.MaxValue when
        /// none is left.
        /// </summary>
        public float GetClosestUnlockDay()
        {
            double days = DaysSinceFirstLaunch;
            double closest = float.MaxValue;
            foreach (CharacterData character in Characters)
            {
                if (character.UnlockType == UnlockType.Day && character.UnlockDay > days)
                {
                    closest = Math.Min(closest, character.UnlockDay - days);
                }
            }

            return (float)closest;
        }

        /// <summary>True while a character with UnlockDay above 0 unlocked less than a day ago.</summary>
        public bool NewUnlockAvailable
        {
            get
            {
                double days = DaysSinceFirstLaunch;
                return Characters.Exists(c => c.UnlockType == UnlockType.Day && c.UnlockDay > 0
                                              && days >= c.UnlockDay && days < c.UnlockDay + 1);
            }
        }
    }
}
