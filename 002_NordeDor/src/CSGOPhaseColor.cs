/*
 * Reads the CS:GO round phase from the game state JSON and turns it into one color, which each Run
 * call paints on the configured keys. A freezetime phase gives FreezetimeColor, a live phase gives
 * PlayingColor, and anything else gives UndefinedColor.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Roundphase", Game = "CS:GO")]
    public class PhaseColor
    {
        [UserProperty(Display = "Freezetime Color", Description = "The Color when Freezetime")]
        public Color FreezetimeColor { get; set; } = new Color(1.0, 0.5, 0.0);
        [UserProperty(Display = "Playing Color", Description = "The Color when Playing")]
        public Color PlayingColor { get; set; } = new Color(0, 0, 0, 0);
        [UserProperty(Display = "Undefined Color", Description = "The Color when Undefined")]
        public Color UndefinedColor { get; set; } = new Color(0, 0, 0, 0);
        [UserProperty(Display = "Keys", Description = "The Keys to change.")]
        public KeyList Keys { get; set; } = new KeyList() { (Key)1031 };
        public void Run(GameStateData state)
        {
            JToken phase = state.Data.SelectToken("round.phase");
            // Starting from UndefinedColor means a missing round.phase token, or a phase other
            // than the two matched below, keeps this color.
            Color color = UndefinedColor;
            // The checks are exact, case-sensitive matches on the token text, and at most one of
            // them can match, so their order does not change the result.
            color = (phase != null && phase.ToString() == "freezetime" ? FreezetimeColor : color);
            color = (phase != null && phase.ToString() == "live" ? PlayingColor : color);
            Helper.GlowKeyboard(Keys, color, false);
        }
    }
}
