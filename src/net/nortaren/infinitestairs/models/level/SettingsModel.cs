using UnityEngine;

namespace net.nortaren.infinitestairs.models.level
{
    public class SettingsModel
    {
        private const string SoundKey = "sound";
        private const string MusicKey = "music";

        public bool Sound { get; set; } = PlayerPrefs.GetInt(SoundKey, 1) == 1;

        public bool Music { get; set; } = PlayerPrefs.GetInt(MusicKey, 1) == 1;

        public void Save()
        {
            PlayerPrefs.SetInt(SoundKey, Sound ? 1 : 0);
            PlayerPrefs.SetInt(MusicKey, Music ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
