/*
 * Colors the configured keys by the Dota 2 hero's health percent, fading between the full-health
 * and no-health colors. A FlashColor layer is added when health falls below FlashBelow. If the
 * health token is missing, the call changes nothing.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins.Dota
{
    [NordedorColorPlugin(Name = "Health", Game = "Dota 2 (Beta)")]
    public class HealthColor
    {
        [UserProperty(Display = "Full Health Color", Description = "The Color when full health")]
        public Color FromColor { get; set; } = Color.Green;
        [UserProperty(Display = "No Health Color", Description = "The Color when no health")]
        public Color ToColor { get; set; } = Color.Red;
        [UserProperty(Display = "Flash below", Description = "Flash below this number")]
        public int FlashBelow { get; set; } = 10;
        [UserProperty(Display = "Flash Color", Description = "Flash this color")]
        public Color FlashColor { get; set; } = new Color(0, 0, 0, 0);
        [UserProperty(Display = "Keys", Description = "The Keys to change.")]
        public KeyList Keys { get; set; } = new KeyList() { Key.F9, Key.F10 };
        /// <summary>
        /// State is dynamic, and SelectToken is called on it directly, not on a Data member as in
        /// the CS:GO plugins. The call is resolved at run time against whatever object is passed
        /// in.
        /// </summary>
        public void Run(dynamic state)
        {
            var health = state.SelectToken("hero.health_percent");

            if (health != null)
            {
                // ToColor goes first and the health percent third, the same start, end and percent
                // order the bomb plugin uses. So 0 health lines up with ToColor and 100 with
                // FromColor.
                Helper.GlowKeyboard(Keys, Helper.FadeColor(ToColor, FromColor, (int)health), false);
                // Because of the integer cast and the default of 10, flashing starts at 9 percent
                // or less.
                if ((int)health < FlashBelow)
                    Helper.GlowKeyboard(Keys, FlashColor, true);

            }
        }
    }
}
