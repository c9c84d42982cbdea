/*
 * Posts a Dota 2 state over HTTP and checks that only the Dota 2 integration takes it. Dota 2's
 * current state then holds the posted clock time, while CS:GO keeps the very same state object.
 */
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class ServerTests
    {
        private readonly AppFixture _app;

        public ServerTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void APostReachesTheGameOfItsEndpointOnly()
        {
            var dota = (GameIntegration.GameIntegration)_app.Service.GetGame("Dota2");
            var csgo = (GameIntegration.GameIntegration)_app.Service.GetGame("CS:GO");
            // The CS:GO state is captured before the post so it can be compared by reference
            // afterwards.
            var csgoState = csgo.CurrentState;

            var response = AppFixture.Post("dota2_game_event", "{ 'map': { 'clock_time': 1234 } }");

            Assert.True(response.IsSuccessStatusCode);
            Assert.Contains("1234", dota.CurrentState.ToString());
            // Assert.Same compares references, so any new CS:GO state fails the test even if its
            // content were equal.
            Assert.Same(csgoState, csgo.CurrentState);
        }
    }
}
