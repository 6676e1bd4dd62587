using TurboSquad;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        [Fact]
        public void DefaultsAndUpdatesAreKeptInPlayerPrefs()
        {
            var settings = new TurboSquadSettings();
            Assert.Equal(1f, settings.MusicVolume);
            Assert.Equal(1f, settings.SoundVolume);
            Assert.Equal(Application.systemLanguage.ToString(), settings.Language);

            settings.UpdateEnableMusic(false);
            settings.UpdateEnableSound(false);
            settings.UpdateLanguage("Korean");
            var again = new TurboSquadSettings();
            Assert.Equal(0f, again.MusicVolume);
            Assert.Equal(0f, again.SoundVolume);
            Assert.Equal("Korean", again.Language);
            again.UpdateEnableMusic(true);
            Assert.Equal(1f, new TurboSquadSettings().MusicVolume);
        }
    }
}
