/*
 * Checks which plugins each game offers and in what order, and that an assignment that fails
 * leaves the others in the same run working.
 */
using System.Linq;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class PluginServiceTests
    {
        private readonly AppFixture _app;

        public PluginServiceTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void EachGameIsOfferedItsOwnAndTheCommonPluginsInOrder()
        {
            var fallout = _app.Service.GetGame("Fallout4").PluginService.Plugins;
            // Fallout 4 gets only the five common plugins, in this order.
            Assert.Equal(new[] { "Flash On Change", "Static Color", "Fill Color", "Count Down Colors", "Two Colors" }, fallout.Select(p => p.Name));

            var csgo = _app.Service.GetGame("CS:GO").PluginService.Plugins;
            // The shown name "Roundphase" maps to a plugin type with a different class name.
            Assert.Equal("NordeDor.Plugins.CSGO.PhaseColor", csgo.Single(p => p.Name == "Roundphase").PluginType.FullName);
            // Ripple Effect is offered to Dota2 but not to CS:GO.
            Assert.DoesNotContain(csgo, p => p.Name == "Ripple Effect");
            Assert.Contains(_app.Service.GetGame("Dota2").PluginService.Plugins, p => p.Name == "Ripple Effect");
            // The Bomb plugin's custom properties include BombTime.
            Assert.Contains("BombTime", csgo.Single(p => p.Name == "Bomb").CustomProperties.Select(p => p.Name));
        }

        [Fact]
        public void APluginThatFailsLeavesTheOthersRunning()
        {
            // A value that can't be converted to its property's type fails the assignment.
            _app.Run("Dota2", "{ 'hero': { 'stunned': true } }", _app.Assignment("Dota2", "Count Down Colors", "FlashBelow", "not a number"),
                _app.Assignment("Dota2", "Fill Color", "Color", Color.Green));

            // Space is green, so Fill Color ran even though the Count Down Colors assignment
            // failed before it.
            Assert.Equal(Color.Green, AppFixture.Key(Key.Space));
        }
    }
}
