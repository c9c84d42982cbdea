/*
 * Tints every lighting zone red in proportion to the player's burning value from the CS:GO state,
 * and does nothing when that value is zero or player.state is missing.
 */
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Effect: Burning", Game = "CS:GO", Order = 13)]
    public class BurningEffect
    {
        public void Run(GameStateData state)
        {
            // When player.state is absent, ?. yields a null int?, and the > 0 test below is then
            // false.
            int? burning = state.Data.SelectToken("player.state")?.Value<int>("burning");
            if (burning > 0)
            {
                Helper.GlowAll(new Color((byte)burning, 0, 0));
            }
        }
    }
}
