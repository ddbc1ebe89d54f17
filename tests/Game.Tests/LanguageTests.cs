// Labels in the player's language (LanguageManager, LocalizedText) and the menu's settings (sound, checkbox).
using Host;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh PlayerPrefs file through Play.Boot and opens the settings
    /// overlay. Labels are read from the screen text as "Name: text" lines.
    /// </summary>
    public class LanguageTests
    {
        /// <summary>
        /// Boots the first scene and taps the settings button, failing the test if that button
        /// cannot be tapped. With keepPrefs the boot reuses the previous saved data, so settings
        /// changed before it are read back.
        /// </summary>
        private static Player Settings(bool keepPrefs = false)
        {
            Player player = Play.Boot(keepPrefs: keepPrefs);
            Assert.True(player.Tap("SettingBtn"));
            return player;
        }

        [Fact]
        public void LabelsShowInThePlayersLanguageAndFollowAChange()
        {
            // The system language is global state read by every later boot, so the finally block
            // puts English back even when an assertion fails. Without that, the tests that run
            // after this one would start with Korean labels.
            Application.systemLanguage = SystemLanguage.Korean;
            try
            {
                Player player = Settings();
                Assert.Empty(Engine.Errors);
                Assert.Contains("SettingTitle: 설정", player.Screen());
                Assert.Contains("MusicLabel: 음악", player.Screen());

                // The overlay is still open here, so the labels already on screen must take the
                // new language without another tap.
                LanguageManager.SetLanguage("US");
                Assert.Contains("SettingTitle: SETTINGS", player.Screen());
                // Labels hidden during a change follow when they show.
                player.Tap("SettingBack");
                // The language changes while the settings labels are closed, and the check after
                // reopening shows they pick up the change when shown.
                LanguageManager.SetLanguage("JP");
                player.Tap("SettingBtn");
                Assert.Contains("SettingTitle: 設定", player.Screen());
                Assert.Contains("SFXLabel: 効果音", player.Screen());
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void AnUnknownLanguageReadsEnglishAndAMissingKeyTheDefault()
        {
            Player player = Settings();
            // "FR" is not one of the languages used above, and the title still reads in English.
            LanguageManager.SetLanguage("FR");
            Assert.Contains("SettingTitle: SETTINGS", player.Screen());
            // A known key returns its English text while "FR" is set. An unknown key returns the
            // second argument when one is given, and null otherwise.
            Assert.Equal("Buy", LanguageManager.GetCurrentLanguageByCountryCode("t022"));
            Assert.Equal("fallback", LanguageManager.GetCurrentLanguageByCountryCode("t999", "fallback"));
            Assert.Null(LanguageManager.GetCurrentLanguageByCountryCode("t999"));
        }

        [Fact]
        public void SoundSwitchesStaySwitchedAfterARestart()
        {
            Player player = Settings();
            Assert.Contains("Music Btn Text: ON", player.Screen());
            player.Tap("MusicBtn");
            player.Tap("SFXBtn");
            Assert.Contains("Music Btn Text: OFF", player.Screen());
            Assert.Contains("SFX Btn Text: OFF", player.Screen());

            // Rebooting with keepPrefs reads the same PlayerPrefs file, so both sound switches
            // come back off from saved data.
            player = Settings(keepPrefs: true);
            Assert.False(SoundManager.Instance.MusicOn);
            Assert.False(SoundManager.Instance.SfxOn);
            Assert.Contains("Music Btn Text: OFF", player.Screen());
            // One tap turns music on from the saved off state rather than from a reset default.
            player.Tap("MusicBtn");
            Assert.True(SoundManager.Instance.MusicOn);
            Assert.Contains("Music Btn Text: ON", player.Screen());
        }

        [Fact]
        public void TheSettingCheckboxShowsOnAndOff()
        {
            Player player = Settings();
            // The first tap shows ON and the second shows OFF, so the checkbox toggles both ways.
            player.Tap("SettingCheckbox");
            Assert.Contains("CheckboxText: ON", player.Screen());
            player.Tap("SettingCheckbox");
            Assert.Contains("CheckboxText: OFF", player.Screen());
        }
    }
}
