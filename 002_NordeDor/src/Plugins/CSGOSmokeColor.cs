/*
 * Washes every lighting zone in gray at half the player's smoked value, and does nothing when the
 * value is zero or player.state is missing.
 */
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Effect: Smoke", Game = "CS:GO", Order = 11)]
    public class SmokeEffect
    {
        public void Run(GameStateData state)
        {
            int? smoke = state.Data.SelectToken("player.state")?.Value<int>("smoked");
            if (smoke > 0)
            {
                // Integer division halves the value before the cast. For example, smoked 200 gives
                // gray 100, 100, 100.
                Helper.GlowAll(new Color((byte)(smoke / 2), (byte)(smoke / 2), (byte)(smoke / 2)));
            }
        }
    }
}
