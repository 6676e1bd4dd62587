/*
 * Holds music volume, sound volume and language in memory and mirrors each change into PlayerPrefs
 * under fixed keys; the stored values are read once, in the constructor. The update methods only
 * ever set the volumes to 1 or 0, so they work as on/off switches.
 */
using UnityEngine;

namespace TurboSquad
{
    public class TurboSquadSettings
    {
        public float MusicVolume
        {
            get;
            private set;
        }

        public float SoundVolume
        {
            get;
            private set;
        }

        public string Language
        {
            get;
            private set;
        }

        string strMusicKey = "music";
        string strSoundKey = "sound";
        string strLanguageKey = "language";

        public TurboSquadSettings()
        {
            // If nothing is stored yet, both volumes default to full (1).
            MusicVolume = PlayerPrefs.GetFloat(strMusicKey, 1f);
            SoundVolume = PlayerPrefs.GetFloat(strSoundKey, 1f);
            // If no language is stored, this uses the system language's enum name, for example
            // "English".
            Language = PlayerPrefs.GetString(strLanguageKey, Application.systemLanguage.ToString());
        }

        public void UpdateEnableMusic(bool enable)
        {
            MusicVolume = enable ? 1f : 0f;
            // The stored value always matches the property, so the next constructor call reloads
            // the same switch state.
            PlayerPrefs.SetFloat(strMusicKey, enable ? 1f : 0f);
        }

        public void UpdateEnableSound(bool enable)
        {
            SoundVolume = enable ? 1f : 0f;
            PlayerPrefs.SetFloat(strSoundKey, enable ? 1f : 0f);
        }
        public void UpdateLanguage(string language)
        {
            Language = language;
            PlayerPrefs.SetString(strLanguageKey, language);
        }
    }
}
