/*
 * Drives the Fallout 4 script against a stub player and checks that its states reach the keys
 * through the default assignments. It also checks the values read from a script state given
 * straight to ReceivedState.
 */
using System.Diagnostics;
using System.Threading;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Fallout;
using Fallout4NordeDor;
using NordeDor.GameIntegration;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class Fallout4Tests
    {
        private readonly AppFixture _app;

        public Fallout4Tests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheScriptsStatesLightTheKeysByThePlayersHealth()
        {
            _app.Service.GetGame("Fallout4").ResetDefaultAssignments();
            Game.Player = new Actor();
            Game.Player.SetMax(0x2d4, 200);
            // The value is 60 of a maximum of 200, that is 30 per cent, so D3 should show red
            // faded toward green by 30.
            Game.Player.SetValue(0x2d4, 60);
            var script = new NordeDorFallout();
            script.OnInit();
            // The script gets time after OnInit before the tick sends a state.
            Thread.Sleep(350);

            script.OnStaticTick();

            var expected = Helper.FadeColor(Color.Red, Color.Green, 30);
            var watch = Stopwatch.StartNew();
            // The state reaches the keys asynchronously, so D3 is polled for up to five seconds
            // before the asserts.
            while (AppFixture.Key(Key.D3) != expected && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            Assert.Equal(expected, AppFixture.Key(Key.D3));
            Assert.Equal(Color.Black, AppFixture.Key(Key.D4));
        }

        [Fact]
        public void TheValuesAreReadFromTheScriptsState()
        {
            var game = (Fallout4Integration)_app.Service.GetGame("Fallout4");
            game.ReceivedState(new GameStatEventArgs(game.Endpoint,
                "{ 'Health': 40.0, 'XP': 150, 'LastLevelUp': 100, 'NextLevelUp': 200, 'Menu': true, 'Ammo1': 12, 'Values': { 'PowerArmorBattery': 80.0 } }"));
            var state = game.GameState;

            Assert.Equal(40d, state.GetValue("Health Percent", state, null));
            // XP 150 lies halfway between level-ups at 100 and 200, which gives 50.
            Assert.Equal(50d, state.GetValue("XP Percent", state, null));
            Assert.Equal(100d, state.GetValue("Menu", state, null));
            Assert.Equal(12d, state.GetValue("Ammo 1", state, null));
            // Named values under Values are read by key. PowerArmorVent and Rads are absent, so
            // they read as null.
            Assert.Equal(80d, state.GetValue("PowerArmorBattery", state, null));
            Assert.Null(state.GetValue("PowerArmorVent", state, null));
            Assert.Null(state.GetValue("Rads", state, null));
        }
    }
}
