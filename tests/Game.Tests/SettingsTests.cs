/*
 * Checks that TurboSquadSettings stores music, sound and language so a new instance reads them
 * back. It also checks that the lobby's settings modal writes through it, and that a fresh engine
 * run starts from the kept values.
 */
using Example;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        [Fact]
        public void DefaultsAndUpdatesAreKeptInPlayerPrefs()
        {
            // A fresh instance reports full volume and the system language.
            var settings = new TurboSquadSettings();
            Assert.Equal(1f, settings.MusicVolume);
            Assert.Equal(1f, settings.SoundVolume);
            Assert.Equal(Application.systemLanguage.ToString(), settings.Language);

            settings.UpdateEnableMusic(false);
            settings.UpdateEnableSound(false);
            settings.UpdateLanguage("Korean");
            // A new instance reads the updated values, so the updates are stored and not held only
            // by the first object.
            var again = new TurboSquadSettings();
            Assert.Equal(0f, again.MusicVolume);
            Assert.Equal(0f, again.SoundVolume);
            Assert.Equal("Korean", again.Language);
            again.UpdateEnableMusic(true);
            // Turning music back on restores volume 1.
            Assert.Equal(1f, new TurboSquadSettings().MusicVolume);
        }

        [Fact]
        public void TheSettingsModalKeepsMusicSoundAndLanguageForTheNextRun()
        {
            LobbyTests.Lobby();
            const string view = "Canvas/SettingsLayer/Settings/";
            Assert.True(LobbyTests.At("UIController/HangarBGM").activeSelf);
            Commands.Click(LobbyTests.At("Canvas/Lobby/Settings"));
            Assert.True(LobbyTests.Shown("Settings"));
            Commands.Click(LobbyTests.At(view + "Music"));
            Commands.Click(LobbyTests.At(view + "Sound"));
            // Dropdown value 1 selects Korean, as the check below shows.
            LobbyTests.At(view + "Language").GetComponent<Dropdown>().value = 1;
            // Music off also deactivates the hangar music object.
            Assert.False(LobbyTests.At("UIController/HangarBGM").activeSelf);
            var kept = new TurboSquadSettings();
            Assert.Equal(new[] { 0f, 0f }, new[] { kept.MusicVolume, kept.SoundVolume });
            Assert.Equal("Korean", kept.Language);

            // The next run: no hangar music; the modal shows the kept settings.
            EngineHost.Reset();
            LobbyTests.Lobby();
            Assert.False(LobbyTests.At("UIController/HangarBGM").activeSelf);
            Commands.Click(LobbyTests.At("Canvas/Lobby/Settings"));
            // The toggle reflects the stored music setting, not a default.
            Assert.False(LobbyTests.At(view + "Music").GetComponent<Toggle>().isOn);
            Assert.Equal(1, LobbyTests.At(view + "Language").GetComponent<Dropdown>().value);
        }
    }
}
