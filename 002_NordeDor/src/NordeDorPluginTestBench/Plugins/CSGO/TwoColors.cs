/*
 * Maps one chosen game value onto a blend between two user colors and applies that blend to the
 * selected keys, mouse sides and mousepad sides at full extent. When the value is below a
 * threshold, a flash color is applied over them. Unlike the count-down plugin, nothing is
 * partially filled and the value is never reversed.
 */
using NordeDor.Plugins;
using NordeDor.Attributes;
using Corale.Colore.Core;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Two Colors", Game = "CS:GO", Order = 10001)]
    public class TwoColors
    {
        [UserProperty(Display = "Color Start", Description = "Color 1")]
        public Color ColorStart { get; set; } = Color.Red;

        [UserProperty(Display = "Color End", Description = "Color 2")]
        public Color ColorEnd { get; set; } = Color.Green;

        [UserProperty(Display = "Flash Color", Description = "Flash this color")]
        public Color FlashColor { get; set; } = new Color(0, 0, 0, 0);

        [UserProperty(Display = "Game Value", Description = "Color 2")]
        public GameValue Value { get; set; } = new GameValue("Health Percent");

        [UserProperty(Display = "Flash below percent", Description = "Flash below this number")]
        public double FlashBelow { get; set; }

        [UserProperty(Display = "Keys", Description = "Keys")]
        public KeyList Keys { get; set; } = new KeyList();

        [UserProperty(Display = "Mousepad Side", Description = "Mousepad Side")]
        public MousepadSideList MousepadSides { get; set; }

        [UserProperty(Display = "Mouse Side", Description = "Mouse Side")]
        public MouseSideList MouseSides { get; set; }

        public void Run(GameStateData state)
        {
            // No bomb time is supplied here, unlike the count-down plugin.
            var value = state.GetValue(Value.Value, state, null);
            if (value != null)
            {
                // Booleans become 100 for true and 0 for false, so they select one end of the
                // fade.
                if (value is bool && (bool)value)
                {
                    value = 100;
                }
                else if (value is bool)
                {
                    value = 0;
                }

                var color = Helper.FadeColor(ColorStart, ColorEnd, value);

                Helper.GlowKeyboard(Keys, color);
                // Passing 100 applies the color to the whole of each selected mouse and mousepad
                // side.
                Helper.GlowMouse(MouseSides, color, 100);
                Helper.GlowMousepad(MousepadSides, color, 100);

                // The flash overlay runs after the base color, so it is applied on top whenever
                // the value is below FlashBelow.
                if ((int)value < FlashBelow)
                {
                    Helper.GlowKeyboard(Keys, FlashColor, true);
                    Helper.GlowMouse(MouseSides, FlashColor, 100, true, true);
                    Helper.GlowMousepad(MousepadSides, FlashColor, 100, true, true);
                }
            }
        }
    }

}
