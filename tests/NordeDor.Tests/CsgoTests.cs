/*
 * Checks the CS:GO integration in three ways. Its gamestate cfg is written under the configured
 * game folder and removed by UnInit, and a posted state lights keys through the default
 * assignments. Named values are also read from a state given straight to ReceivedState. State is
 * one shared sample payload whose player steamid matches the provider's. The last test then feeds
 * a state where the two differ and the player reads as not alive, with no team and null values.
 */
using System.IO;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.GameIntegration;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class CsgoTests
    {
        /// <summary>
        /// Single-quoted JSON. The active weapon is weapon_2 with 15 of 30 rounds in the clip, the
        /// pistol's clip is full at 13 of 13, burning is 255 and the bomb is planted.
        /// </summary>
        public const string State = @"{
            'provider': { 'steamid': '76561198000000001' },
            'round': { 'phase': 'freezetime', 'bomb': 'planted' },
            'player': {
                'steamid': '76561198000000001', 'team': 'CT', 'activity': 'playing',
                'state': { 'health': 100, 'armor': 50, 'helmet': true, 'flashed': 0, 'smoked': 0, 'burning': 255, 'round_kills': 2, 'round_killhs': 1 },
                'weapons': {
                    'weapon_0': { 'name': 'weapon_knife', 'type': 'Knife', 'state': 'holstered' },
                    'weapon_1': { 'name': 'weapon_hkp2000', 'type': 'Pistol', 'ammo_clip': 13, 'ammo_clip_max': 13, 'ammo_reserve': 52, 'state': 'holstered' },
                    'weapon_2': { 'name': 'weapon_m4a1', 'type': 'Rifle', 'ammo_clip': 15, 'ammo_clip_max': 30, 'ammo_reserve': 60, 'state': 'active' },
                    'weapon_3': { 'name': 'weapon_hegrenade', 'type': 'Grenade', 'state': 'holstered' },
                    'weapon_4': { 'name': 'weapon_c4', 'type': 'C4', 'state': 'holstered' }
                }
            }
        }";

        private readonly AppFixture _app;

        public CsgoTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheCfgIsInstalledWhenTheFolderExistsAndRemovedOnExit()
        {
            var game = _app.Service.GetGame("CS:GO");
            // The cfg path is built from the fixture's CS:GO folder, which has to exist for
            // IsEnabled to hold.
            var cfg = _app.CsgoPath + "\\csgo\\cfg\\gamestate_integration_nordedor.cfg";
            Assert.True(game.IsEnabled());
            // The uri names port 32092 and the csgo_game_event endpoint, the same endpoint
            // AppFixture.Post sends to.
            Assert.Contains("\"uri\" \"http://localhost:32092/csgo_game_event\"", File.ReadAllText(cfg));

            game.UnInit();
            // UnInit deletes the cfg it wrote.
            Assert.False(File.Exists(cfg));

            // A folder that doesn't exist makes IsEnabled false. The path is restored afterwards
            // because the settings are shared with the other tests.
            game.SettingsService.Settings.CsgoPath = Path.Combine(_app.Folder, "missing", "csgo");
            Assert.False(game.IsEnabled());
            game.SettingsService.Settings.CsgoPath = _app.CsgoPath;
        }

        [Fact]
        public void APostedStateRunsTheDefaultAssignments()
        {
            _app.Service.GetGame("CS:GO").ResetDefaultAssignments();

            // Burning is zeroed before posting, and the colours below are the ones expected for
            // that edited state.
            AppFixture.Post("csgo_game_event", State.Replace("'burning': 255", "'burning': 0"));

            Assert.Equal(new Color(255, 128, 0), AppFixture.Key(Key.B));
            Assert.Equal(Color.Green, AppFixture.Key(Key.F1));
            Assert.InRange(AppFixture.Key(Key.F5).G, (byte)200, (byte)255); // the bomb's count-down starts green
            Assert.Equal(Color.Orange, AppFixture.Key(Key.Macro1));
            Assert.Equal(Color.Blue, AppFixture.Key(Key.Macro2));
            Assert.Equal(Color.Black, AppFixture.Key(Key.Macro3));
            Assert.Equal(new Color(255, 127, 0), AppFixture.Key(Key.D5));
            Assert.Equal(Color.Black, AppFixture.Key(Key.D6));
        }

        [Fact]
        public void TheValuesAreReadFromTheState()
        {
            var game = (CsgoIntegration)_app.Service.GetGame("CS:GO");
            game.ReceivedState(new GameStatEventArgs(game.Endpoint, State));
            var state = game.GameState;

            // The clip reading comes from the active weapon, 15 of 30, so it is 50.
            Assert.Equal(50d, (double)state.GetValue("Active Weapon Ammo (Clip) Percent", state, null));
            // This value comes back as a float, while the clip percents come back as doubles.
            Assert.Equal(75f, (float)state.GetValue("Active Weapon Ammo (Max) Percent", state, null));
            // Primary is the rifle at 15 of 30, which gives 50, and secondary is the pistol at 13
            // of 13, which gives 100.
            Assert.Equal(50d, (double)state.GetValue("Primary Weapon Ammo (Clip) Percent", state, null));
            Assert.Equal(100d, (double)state.GetValue("Secondary Weapon Ammo (Clip) Percent", state, null));
            // Burning 255 is the top of its range and reads as 100 per cent.
            Assert.Equal(100d, (double)state.GetValue("Burning Percent", state, null));
            // The grenade flags follow the weapons held: an HE grenade is listed and no flashbang
            // is.
            Assert.True((bool)state.GetValue("GrenadeHE", state, null));
            Assert.False((bool)state.GetValue("GrenadeFlash", state, null));
            Assert.True((bool)state.GetValue("C4 Inventory", state, null));
            Assert.True((bool)state.GetValue("Alive", state, null));
            // The CT player of this state reads as 100.
            Assert.Equal(100, (int)state.GetValue("Team", state, null));
            // 40d is passed as the third argument, and with the bomb planted in this state the
            // result is expected between 0 and 10.
            double bomb = state.GetValue("Bomb Percent", state, 40d);
            Assert.InRange(bomb, 0d, 10d);

            // The player steamid differs from the provider's, and there is no round and no weapon.
            game.ReceivedState(new GameStatEventArgs(game.Endpoint, @"{
                'provider': { 'steamid': '1' },
                'player': { 'steamid': '2', 'team': 'T', 'state': { 'health': 100 }, 'weapons': {} }
            }"));
            // The same state object is read again after the second ReceivedState, so it reflects
            // the newest state.
            Assert.False((bool)state.GetValue("Alive", state, null));
            Assert.Equal(0, (int)state.GetValue("Team", state, null));
            Assert.Null(state.GetValue("Bomb Percent", state, 40d));
            Assert.Null(state.GetValue("Active Weapon Ammo (Clip) Percent", state, null));
        }
    }
}
