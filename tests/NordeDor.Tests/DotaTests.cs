/*
 * Checks the Dota 2 integration: the cfg written under the Dota folder, a posted sample state
 * lighting keys through the default assignments, and values read from a state. The values come
 * back as doubles, where 100 stands for true and 0 for false, or null when the state lacks them.
 */
using System.IO;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.GameIntegration;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class DotaTests
    {
        /// <summary>
        /// Radiant player at half health and 80 mana, stunned and silenced, with ability0 ready,
        /// ability1 on cooldown and one castable item.
        /// </summary>
        public const string State = @"{
            'map': { 'daytime': true, 'clock_time': 100 },
            'player': { 'team_name': 'radiant', 'activity': 'playing' },
            'hero': { 'health_percent': 50, 'mana_percent': 80, 'alive': true, 'stunned': true, 'hexed': false, 'silenced': true,
                      'disarmed': false, 'magicimmune': false, 'muted': false, 'break': false, 'has_debuff': false },
            'abilities': { 'ability0': { 'name': 'razor_plasma_field', 'can_cast': true, 'cooldown': 0 },
                           'ability1': { 'name': 'razor_static_link', 'can_cast': false, 'cooldown': 5 } },
            'items': { 'slot0': { 'name': 'item_blink', 'can_cast': true } }
        }";

        private readonly AppFixture _app;

        public DotaTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheCfgIsWrittenWhenTheDotaFolderExists()
        {
            var game = _app.Service.GetGame("Dota2");
            var cfg = Path.Combine(_app.DotaPath, "game", "dota", "cfg", "gamestate_integration", "gamestate_integration_nordedor.cfg");
            Assert.Contains("\"uri\" \"http://localhost:32092/dota2_game_event\"", File.ReadAllText(cfg));
            // Besides the endpoint uri, the cfg has to ask for the hero section.
            Assert.Contains("\"hero\"", File.ReadAllText(cfg));

            game.UnInit();
            Assert.False(File.Exists(cfg));
            // UnInit removed the cfg, so Init on the fixture's port writes it back for the tests
            // that run later.
            game.Init(32092);
        }

        [Fact]
        public void APostedStateLightsTheDevicesThroughTheDefaultAssignments()
        {
            _app.Service.GetGame("Dota2").ResetDefaultAssignments();

            AppFixture.Post("dota2_game_event", State);

            Assert.Equal(0, AppFixture.Key(Key.Escape).R);
            Assert.InRange(AppFixture.Key(Key.Escape).G, (byte)100, (byte)110); // the radiant background pulses
            // Health 50 gives red faded toward green by 50.
            Assert.Equal(Helper.FadeColor(Color.Red, Color.Green, 50), AppFixture.Key(Key.D5));
            Assert.Equal(Color.Black, AppFixture.Key(Key.D6));
            Assert.Equal(Color.Red, AppFixture.Key(Key.F9)); // stunned
            Assert.Equal(Color.White, AppFixture.Key(Key.F10)); // silenced
        }

        [Fact]
        public void TheValuesAreNumbersOrNullWhenTheStateLacksThem()
        {
            var game = (Dota2Integration)_app.Service.GetGame("Dota2");
            game.ReceivedState(new GameStatEventArgs(game.Endpoint, State));
            var state = game.GameState;

            Assert.Equal(50d, state.GetValue("Health Percent", state, null));
            Assert.Equal(100d, state.GetValue("Alive", state, null));
            // Status flags read as 100 when true and 0 when false.
            Assert.Equal(100d, state.GetValue("StatusStunned", state, null));
            Assert.Equal(0d, state.GetValue("StatusHexed", state, null));
            Assert.Equal(100d, state.GetValue("Daytime", state, null));
            // Radiant reads as 0 here, and dire as 100 further down.
            Assert.Equal(0d, state.GetValue("PlayerTeam", state, null));
            // The third argument picks an ability counting from 1. So 1 is ability0, which can be
            // cast, 2 is ability1, which can't, and 3 is absent, so null.
            Assert.Equal(100d, state.GetValue("Ability Ready", state, 1d));
            Assert.Equal(0d, state.GetValue("Ability Ready", state, 2d));
            Assert.Null(state.GetValue("Ability Ready", state, 3d));
            Assert.Equal(100d, state.GetValue("Item Ready", state, 1d));

            // A state holding only the player team replaces the whole state, so health then reads
            // as null.
            game.ReceivedState(new GameStatEventArgs(game.Endpoint, "{ 'player': { 'team_name': 'dire' } }"));
            Assert.Equal(100d, state.GetValue("PlayerTeam", state, null));
            Assert.Null(state.GetValue("Health Percent", state, null));
        }
    }
}
