/*
 * Washes every lighting zone in a gray whose brightness equals the player's flashed value, and
 * does nothing when the value is zero or player.state is missing.
 */
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Effect: Flash", Game = "CS:GO", Order = 12)]
    public class FlashEffect
    {
        public void Run(GameStateData state)
        {
            // A missing player.state gives null here, and null fails the > 0 test.
            int? flash = state.Data.SelectToken("player.state")?.Value<int>("flashed");
            if (flash > 0)
            {
                Helper.GlowAll(new Color((byte)flash, (byte)flash, (byte)flash));
            }
        }
    }
}
