/*
 * Colours the chosen elements with a fade between ColorStart and ColorEnd for a value. It overlays
 * a flash colour when the value falls below FlashBelow or rises above FlashAbove. Colorize
 * overrides ColorsBase, reads its settings, and hands everything to one Helper.Glow call at 100.
 */
using System.Collections.Generic;
using System.Linq;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    public abstract class TwoColorsBase : ColorsBase
    {
        public override void Colorize(double val)
        {
            List<object> responsibleElements = MousepadSides.Cast<object>().ToList();
            responsibleElements.AddRange(MouseSides.Cast<object>());
            // Keys and KeypadKeys go in as whole lists, while the sides are added element by
            // element.
            responsibleElements.Add(Keys);
            responsibleElements.Add(KeypadKeys);
            if (Headset)
            {
                responsibleElements.Add(GlowHelper.Headset);
            }

            Color color = Helper.FadeColor(ColorStart, ColorEnd, val);
            Color flashColor = FlashColor;
            // A value below FlashBelow flashes with FlashColor. Otherwise the above check decides,
            // and FlashAboveColor is used only if that flash applies.
            bool flash = val < FlashBelow;
            if (!flash)
            {
                flash = val > FlashAbove;
                flashColor = FlashAboveColor;
            }

            // All replaces every other selection with GlowHelper.All.
            if (All)
            {
                responsibleElements.Clear();
                responsibleElements.Add(GlowHelper.All);
            }

            Helper.Glow(responsibleElements, flash ? Helper.AlphaBlending(color, flashColor) : color, 100, true, flash);
        }
    }
}
