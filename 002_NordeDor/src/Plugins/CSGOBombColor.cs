/*
 * Colors the configured keys by the CS:GO bomb state read from the game state JSON. While the bomb
 * is planted, the color fades from ColorStart to ColorEnd using the seconds since State.Bomb. In
 * the last 10 seconds it switches to fixed defusable or non-defusable colors. Defused and exploded
 * bombs get their own colors. When the time left drops below FlashBelow, a flashing FlashColor
 * layer is painted after the base color.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Bomb", Game = "CS:GO")]
    public class BombColor
    {
        [UserProperty(Display = "Bomb not plannted", Description = "The Color when the bomb got defused")]
        public Color ColorNotPlanted { get; set; } = new Color(0, 0, 0, 0);

        [UserProperty(Display = "Bomb Start Color", Description = "The Color when the Timer starts")]
        public Color ColorStart { get; set; } = Color.Green;

        [UserProperty(Display = "Bomb End Color Color", Description = "The Color 10 Seconds before explode.")]
        public Color ColorEnd { get; set; } = Color.Red;

        [UserProperty(Display = "Bomb Defusable Color", Description = "Bomb is Defusable with Defkit")]
        public Color ColorDefusable { get; set; } = Color.Pink;

        [UserProperty(Display = "Bomb Undefusable Color", Description = "Bomb is not defusable anymore")]
        public Color ColorNonDefusable { get; set; } = Color.White;

        [UserProperty(Display = "Bomb Defused Color", Description = "The Color when the bomb got defused")]
        public Color ColorDefused { get; set; } = Color.Blue;

        [UserProperty(Display = "Bomb Exloded Color", Description = "The Color when the bomb got defused")]
        public Color ColorExploded { get; set; } = Color.Red;

        [UserProperty(Display = "Flash below", Description = "When to start flashing")]
        public double FlashBelow { get; set; } = 10;

        [UserProperty(Display = "Flash Color", Description = "When to start flashing")]
        public Color FlashColor { get; set; } = new Color(0, 0, 0, 0);

        [UserProperty(Display = "Keys", Description = "The Keys to change.")]
        public KeyList Keys { get; set; } = new KeyList() { Key.F5, Key.F6, Key.F7, Key.F8 };

        [UserProperty(Display = "The Bomb Time", Description = "The Keys to change.")]
        public double BombTime { get; set; } = 45;

        public void Run(GameStateData State)
        {
            JToken phase = State.Data.SelectToken("round.phase");
            Color color = this.ColorNotPlanted;
            JToken bomb = State.Data.SelectToken("round.bomb");
            bool flash = false;
            // If round.bomb is absent, or holds a value other than planted, defused or exploded,
            // the keys keep ColorNotPlanted.
            if (bomb != null)
            {
                if (bomb.ToString() == "planted")
                {
                    double seconds_since = Helper.SecondsSince(State.Bomb);
                    // The time left is derived from elapsed time rather than read from the state,
                    // so a changed BombTime shifts every threshold below that depends on it.
                    double seconds_left = BombTime - seconds_since;
                    // If more than BombTime seconds have passed, seconds_left is negative, which
                    // is still below FlashBelow, so flashing stays on.
                    if (seconds_left < FlashBelow)
                        flash = true;
                    if (seconds_left > 10)
                    {
                        // Percent of the fade window, which is BombTime minus the last 10 seconds,
                        // already used up. With the default 45, 14 seconds after planting gives 14
                        // / 35 * 100 = 40.
                        double per = (seconds_since / (BombTime - 10)) * 100;
                        color = Helper.FadeColor(ColorStart, ColorEnd, per);
                    } else
                    {
                        // In the last 10 seconds, more than 5 seconds left gives ColorDefusable
                        // and 5 or fewer gives ColorNonDefusable. These 10 and 5 second limits are
                        // fixed and do not follow BombTime.
                        if (seconds_left > 5)
                            color = ColorDefusable;
                        else
                            color = ColorNonDefusable;
                    }
                }
                if (bomb.ToString() == "defused")
                    color = ColorDefused;
                if (bomb.ToString() == "exploded")
                    color = ColorExploded;
            }
            // The base color is painted first and the flash layer second, on the same keys.
            Helper.GlowKeyboard(Keys, color, false);
            if (flash)
                Helper.GlowKeyboard(Keys, FlashColor, true);
        }
    }
}
