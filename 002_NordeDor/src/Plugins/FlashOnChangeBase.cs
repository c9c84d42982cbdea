/*
 * Flashes a chosen set of mousepad sides, mouse sides, keys, keypad keys and, optionally, the
 * headset whenever a tracked value changes. PrepareData keeps the last value, ignores the first
 * reading and any unchanged reading, filters rises and falls with IfHigher and IfLower, and then
 * calls DoGlow. DoGlow gathers the elements and starts one FlashAnimation per element on the
 * current layer. The default Run feeds a growing counter, and subclasses override Run to pass a
 * game value instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordeDor.Attributes;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    public abstract class FlashOnChangeBase : Model.Plugin.IPlugin
    {
        /// <summary>
        /// Counter for the default Run. It is incremented before use, so the first value passed is
        /// 1.
        /// </summary>
        private int update;

        [UserProperty(Display = "Color", Description = "The Color to use")]
        public Corale.Colore.Core.Color Color { get; set; }

        [UserProperty(Display = "Headset", Description = "Mouse Side")]
        public bool Headset { get; set; }

        [UserProperty(Display = "If higher", Description = "The Color to use")]
        public bool IfHigher { get; set; } = true;

        [UserProperty(Display = "If lower", Description = "The Color to use")]
        public bool IfLower { get; set; } = true;

        [UserProperty(Display = "Keypad Keys", Description = "Keys")]
        public KeypadList KeypadKeys { get; set; } = new KeypadList();

        [UserProperty(Display = "Keys", Description = "Keys")]
        public KeyList Keys { get; set; } = new KeyList();

        [UserProperty(Display = "Mousepad Side", Description = "Mousepad Side")]
        public MousepadSideList MousepadSides { get; set; } = new MousepadSideList();

        [UserProperty(Display = "Mouse Side", Description = "Mouse Side")]
        public MouseSideList MouseSides { get; set; } = new MouseSideList();

        [UserProperty(Display = "Speed", Description = "Mouse Side")]
        public double Speed { get; set; } = 100;

        [UserProperty(Display = "Game Value", Description = "Color 2")]
        public GameValue Value { get; set; } = new GameValue("Health Percent");


        public void DoGlow()
        {
            List<object> responsibleElements = MousepadSides.Cast<object>().ToList();
            responsibleElements.AddRange(MouseSides.Cast<object>());
            responsibleElements.AddRange(Keys.Cast<object>());
            responsibleElements.AddRange(KeypadKeys.Cast<object>());
            if (Headset)
            {
                responsibleElements.Add(GlowHelper.Headset);
            }

            // Each element flashes from an empty Color to the chosen Color, lasting Speed
            // converted to int (100 by default), with no start delay.
            foreach (var rel in responsibleElements)
            {
                Helper.AnimateKey(Helper.CurrentLayer, rel, new Animations.FlashAnimation(new Corale.Colore.Core.Color(), Color, Convert.ToInt32(Speed), 0, 2, false, 1d), true);
            }
        }

        /// <summary>
        /// -10000 marks that no value has been seen yet, letting PrepareData treat the first call
        /// as a baseline.
        /// </summary>
        private double lastValue = -10000;

        public virtual void PrepareData(dynamic data)
        {
            // A missing reading counts as 0, so going from 50 to null is handled as a fall to 0.
            if (data == null)
            {
                data = 0;
            }

            if (data == lastValue)
            {
                return;
            }

            var oldValue = lastValue;

            lastValue = data;

            // The first reading only sets the baseline. With readings 80 then 75, the flash comes
            // on the second call.
            if (oldValue == -10000) //Called first
            {
                return;
            }

            // With both IfHigher and IfLower false, every change returns here or below, and
            // nothing flashes.
            if (data > oldValue && !IfHigher)
            {
                return;
            }

            if (data < oldValue && !IfLower)
            {
                return;
            }

            DoGlow();
        }

        public virtual void Run(GameStateData state)
        {
            // The first call (1) is only the baseline. Every later call is a rise, so it flashes
            // only while IfHigher is set.
            update++;
            PrepareData(update);
        }
    }
}
