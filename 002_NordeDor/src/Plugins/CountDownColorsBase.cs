/*
 * Turns a game-state value into Chroma lighting. Run looks up the value named by Value, and
 * PrepareData turns booleans into 100 or 0 and casts other values to double. It then passes the
 * number to Colorize, which subclasses supply. CountDownColorsBase's Colorize fades from
 * ColorStart to ColorEnd by that value, which Reverse can flip, and flashes a blended color when
 * the value leaves the band from FlashBelow to FlashAbove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;
using NordeDor.Types;
using Color = Corale.Colore.Core.Color;

namespace NordeDor.Plugins
{
    public abstract class ColorsBase : IPlugin
    {
        [UserProperty(Display = "Color Dark", Description = "Color 2")] public Color ColorDark { get; set; } = Color.Black;

        [UserProperty(Display = "Color End", Description = "Color 2")] public Color ColorEnd { get; set; } = Color.Green;

        [UserProperty(Display = "Color Start", Description = "Color 1")] public Color ColorStart { get; set; } = Color.Red;

        /// <summary>
        /// With this default of 100 and FlashBelow at 0, a value from 0 to 100 never flashes.
        /// </summary>
        [UserProperty(Display = "Flash above percent", Description = "Flash above this number")]
        public double FlashAbove { get; set; } = 100;

        [UserProperty(Display = "Flash Above Color", Description = "Flash this color")]
        public Color FlashAboveColor { get; set; } = new Color(0, 0, 0, 0);

        [UserProperty(Display = "Flash below percent", Description = "Flash below this number")]
        public double FlashBelow { get; set; }

        [UserProperty(Display = "Flash Below Color", Description = "Flash this color")]
        public Color FlashColor { get; set; } = new Color(0, 0, 0, 0);

        [UserProperty(Display = "Keypad Keys", Description = "Keys")]
        public KeypadList KeypadKeys { get; set; } = new KeypadList();

        [UserProperty(Display = "Keys", Description = "Keys")]
        public KeyList Keys { get; set; } = new KeyList();

        [UserProperty(Display = "All", Description = "All")]
        public bool All { get; set; }

        [UserProperty(Display = "Headset", Description = "Mouse Side")]
        public bool Headset { get; set; }

        [UserProperty(Display = "Mousepad Side", Description = "Mousepad Side")]
        public MousepadSideList MousepadSides { get; set; } = new MousepadSideList();

        [UserProperty(Display = "Mouse Side", Description = "Mouse Side")]
        public MouseSideList MouseSides { get; set; } = new MouseSideList();

        [UserProperty(Display = "Reversed", Description = "Flash below this number")]
        public bool Reverse { get; set; }

        [UserProperty(Display = "Game Value", Description = "Color 2")]
        public GameValue Value { get; set; } = new GameValue("Health Percent");

        public abstract void Colorize(double val);

        /// <summary>
        /// A null value is ignored, so Colorize is not called and the lighting does not change;
        /// true becomes 100 and false 0, so a flag lands on one end of the fade.
        /// </summary>
        public void PrepareData(dynamic value)
        {
            if (value != null)
            {
                if (value is bool && value) value = 100;

                if (value is bool && !value) value = 0;

                // Any other runtime type must convert to double here, or the dynamic cast throws.
                double num = (double)value;

                Colorize(num);
            }
        }

        public virtual void Run(GameStateData state)
        {
            dynamic value = state.GetValue(Value.Value, state, null);
            PrepareData(value);
        }
    }

    /// <summary>
    ///     Colors keyboard keys red when the are higher near the
    ///     start of the range and green when near the end.
    /// </summary>
    public abstract class CountDownColorsBase : ColorsBase
    {
        /// <summary>
        ///     Takes a double and colorizes chroma keyboard.
        /// </summary>
        public override void Colorize(double val)
        {
            // Each mousepad and mouse side entry is added on its own, while the key and keypad
            // lists go in whole as single objects for Helper.Glow.
            var keys = MousepadSides.Cast<object>().ToList();
            keys.AddRange(MouseSides.Cast<object>());
            keys.Add(Keys);
            keys.Add(KeypadKeys);

            if (Headset) keys.Add(GlowHelper.Headset);

            // Reverse flips the scale before both the fade and the flash checks, so 30 becomes 70
            // and the flash limits are tested against 70.
            if (Reverse)
                val = 100 - val;

            Color color = Helper.FadeColor(ColorStart, ColorEnd, val);

            Color flashColor = FlashColor;
            bool flashCheck = val < FlashBelow;

            // The below check wins; only when it fails is the above check tried, and then its own
            // color is used.
            if (!flashCheck)
            {
                flashCheck = val > FlashAbove;
                flashColor = FlashAboveColor;
            }

            // All discards every device chosen above and lights everything instead.
            if (All)
            {
                keys.Clear();
                keys.Add(GlowHelper.All);
            }

            // Convert.ToInt32 rounds half to even, so 42.5 becomes 42.
            Helper.Glow(keys, flashCheck ? Helper.AlphaBlending(color, flashColor) : color, ColorDark,
                Convert.ToInt32(val), true, flashCheck);
        }
    }
}
