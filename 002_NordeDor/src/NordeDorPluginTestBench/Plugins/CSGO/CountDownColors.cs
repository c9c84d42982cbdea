/*
 * Turns one chosen game value into a percentage and uses it to drive a color fade and a partial
 * fill of the selected keys. Mouse and mousepad sides get the faded color at that percentage. When
 * the percentage is below a threshold, a flash color is applied over everything lit. The bomb time
 * is written onto the state before the value is looked up, so values based on bomb time can use
 * it. Each call to Run recomputes everything from the current state and keeps nothing between
 * calls.
 */
using System;
using NordeDor.Plugins;
using NordeDor.Attributes;
using Corale.Colore.Core;
using NordeDor.Types;


namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Count Down Colors", Game = "CS:GO", Order = 10001)]
    public class CountDownColors
    {
        [UserProperty(Display = "Color Start", Description = "Color 1")]
        public Color ColorStart { get; set; } = Color.Red;

        [UserProperty(Display = "Color End", Description = "Color 2")]
        public Color ColorEnd { get; set; } = Color.Green;

        [UserProperty(Display = "Flash Color", Description = "Flash this color")]
        public Color FlashColor { get; set; } = new Color(0,0,0,0);

        [UserProperty(Display = "Game Value", Description = "Color 2")]
        public GameValue Value { get; set; } = new GameValue("Health Percent");

        [UserProperty(Display = "Flash below percent", Description = "Flash below this number")]
        public double FlashBelow { get; set; }

        [UserProperty(Display = "Reversed", Description = "Flash below this number")]
        public bool Reverse { get; set; }

        [UserProperty(Display = "Keys", Description = "Keys")]
        public KeyList Keys { get; set; } = new KeyList();

        [UserProperty(Display = "Mousepad Side", Description = "Mousepad Side")]
        public MousepadSideList MousepadSides { get; set; } = new MousepadSideList();

        [UserProperty(Display = "Mouse Side", Description = "Mouse Side")]
        public MouseSideList MouseSides { get; set; } = new MouseSideList();

        [UserProperty(Display = "The Bomb Time (if using Bomb Percent)", Description = "The Keys to change.")]
        public double BombTime { get; set; } = 45;

        public void Run(GameStateData state)
        {
            // The bomb time is stored on the state and also passed as an argument, so the lookup
            // can read it either way.
            state.BombTime = this.BombTime;
            var value = state.GetValue(Value.Value, state, BombTime);
            if (value != null)
            {
                // A true boolean counts as a full bar (100) and a false one as empty (0), so
                // boolean game values fit the same percentage scale.
                if (value is bool && (bool)value)
                {
                    value = 100;
                }
                
                if (value is bool &&  !((bool)value))
                {
                    value = 0;
                }

                double percent = (double)value;

                if (Reverse)
                {
                    // Reversing mirrors the scale, so 30 becomes 70 and the fill and fade run the
                    // other way.
                    percent = 100 - percent;
                }

                // The color is blended between ColorStart and ColorEnd according to the
                // percentage.
                var color = Helper.FadeColor(ColorStart, ColorEnd, percent);

                /** This determines the width of the keys to change - if the percent = 50, only 50
                 *  keys change color.  If the percent = 75 and there are 100 keys, then 75 keys
                 *  change color.
                 */
                var totalKeys = Keys.Count;
                // With 8 keys and a percent of 30 the width is 2.4, so the loop below lights
                // indices 0, 1 and 2 because each is below 2.4.
                var keysWidth = (totalKeys / 100.0) * percent;

                // The test uses the percentage after any reversal. With the default FlashBelow of
                // 0, no percentage from 0 to 100 flashes.
                var flash = percent < FlashBelow;

                if (MouseSides!= null && MouseSides.Count > 0)
                {
                    // The percentage is rounded to a whole number for the mouse call.
                    // Convert.ToInt32 rounds halves to even, so 62.5 becomes 62.
                    Helper.GlowMouse(MouseSides, color, Convert.ToInt32(percent), true);
                }

                if (MousepadSides!= null && MousepadSides.Count > 0)
                {
                    Helper.GlowMousepad(MousepadSides, color, Convert.ToInt32(percent), true);
                }

                // The flash calls come after the base color calls, so the flash color and flag are
                // applied on top of the faded color.
                if (flash)
                {
                    if (MouseSides != null && MouseSides.Count > 0)
                    {
                        Helper.GlowMouse(MouseSides, FlashColor, Convert.ToInt32(percent), true, flash);
                    }
                    if (MousepadSides!= null && MousepadSides.Count > 0)
                    {
                        Helper.GlowMousepad(MousepadSides, FlashColor, Convert.ToInt32(percent), true, flash);
                    }
                }

                // Keys at or beyond the width are skipped, so this plugin leaves their color as it
                // was.
                for (int index=0; index < totalKeys; index++)
                {

                    // If the index of keys is within the width, then change the color
                    if (index < keysWidth)
                    {
                        Helper.GlowKey(Keys[index], color);
                        if (flash)
                        {
                            Helper.GlowKey(Keys[index], FlashColor, flash);
                        }
                    }
                }
            }
        }
    }

}
