using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Mouse;
using Corale.Colore.Razer.Mouse.Effects;
using Corale.Colore.Razer.Mousepad;
using NordeDor.Types;
using KeyboardCustom = Corale.Colore.Razer.Keyboard.Effects.Custom;
using MousepadCustom = Corale.Colore.Razer.Mousepad.Effects.Custom;

namespace NordeDor
{
    public class Helper
    {
        private static readonly object ColoreLock = new object();
        private static readonly object GridLock = new object();
        private static Dictionary<Key, Color> ColorCache = new Dictionary<Key, Color>();

        private static List<Key> _newFlashingKeysKeyboard = new List<Key>();

        private static List<GridLed> _newFlashingKeysMouse = new List<GridLed>();
        private static List<int> _newFlashingKeysMousepad = new List<int>();
        private static IChroma _chromaInstance = null;

        private static IChroma ChromaInstance
        {
            get { return Chroma.Instance; }
            set { _chromaInstance = value; }
        }

        public static bool ChromaEnabled { get; set; }

        private static List<Key> _flashingKeysKeyboard = new List<Key>();
        private static List<GridLed> _flashingKeysMouse = new List<GridLed>();
        private static List<int> _flashingKeysMousepad = new List<int>();
        private static readonly object FlashingKeysLock = new object();

        static Helper()
        {
            _gridKeyboard = KeyboardCustom.Create();
            _ColoreGridKeyboard = KeyboardCustom.Create();

            _gridMouse = CustomGrid.Create();
            _ColoreGridMouse = CustomGrid.Create();

            _gridMousepad = MousepadCustom.Create();
            _ColoreGridMousepad = MousepadCustom.Create();

            bool doswitch = false;
            int change = 25;

            FlashingTimer.Elapsed += (sender, args) =>
            {
                if (!doswitch)
                {
                    _CurrentAlpha += change;
                }
                if (doswitch)
                {
                    _CurrentAlpha -= change;
                }
                if (_CurrentAlpha >= 100)
                {
                    _CurrentAlpha = 100;
                    doswitch = !doswitch;
                }
                if (_CurrentAlpha <= 0)
                {
                    _CurrentAlpha = 0;
                    doswitch = !doswitch;
                }

                if (_flashingKeysKeyboard.Count > 0 || _flashingKeysMouse.Count > 0 || _flashingKeysMousepad.Count > 0)
                {
                    Helper.Update();
                }
            };
        }

        private static void UpdateFlashingKeys()
        {
            lock (FlashingKeysLock)
            {
                var enabled = false;
                foreach (var vk in _flashingKeysKeyboard)
                {
                    lock (GridLock)
                    {
                        var origColor = _gridKeyboard[vk];
                        var fadedColor = new Color(origColor.R, origColor.G, origColor.B,
                            (byte) (_CurrentAlpha/100f*255f));
                        _ColoreGridKeyboard[vk] = AlphaBlending(Color.Black, fadedColor);
                    }
                    enabled = true;
                }

                foreach (var vk in _flashingKeysMouse)
                {
                    lock (GridLock)
                    {
                        var origColor = _gridMouse[vk];
                        var fadedColor = new Color(origColor.R, origColor.G, origColor.B,
                            (byte) (_CurrentAlpha/100f*255f));
                        _ColoreGridMouse[vk] = AlphaBlending(Color.Black, fadedColor);
                    }
                    enabled = true;
                }

                foreach (var vk in _flashingKeysMousepad)
                {
                    lock (GridLock)
                    {
                        var origColor = _gridMousepad[vk];
                        var fadedColor = new Color(origColor.R, origColor.G, origColor.B,
                            (byte) (_CurrentAlpha/100f*255f));
                        _ColoreGridMousepad[vk] = AlphaBlending(Color.Black, fadedColor);
                    }
                    enabled = true;
                }


                FlashingTimer.Enabled = enabled;
            }
        }

        private static Color RGBAFix(Color color)
        {
            float alpha = color.A/255f;
            return new Color((1.0f - alpha)*0 - alpha*color.R, (1.0f - alpha)*0 - alpha*color.G,
                (1.0f - alpha)*0 - alpha*color.B, 1.0f);
        }

        public static Color FadeColor(Color start, Color end, object percentObj)
        {
            var percent = Convert.ToInt32(percentObj);
            int endR = end.R;
            int startR = start.R;
            int endB = end.B;
            int startB = start.B;
            int endG = end.G;
            int startG = start.G;
            int endA = end.A;
            int startA = start.A;

            int newR = startR + (endR - startR)*percent/100;
            int newB = startB + (endB - startB)*percent/100;
            int newG = startG + (endG - startG)*percent/100;
            int newA = startA + (endA - startA)*percent/100;

            return new Color((byte) newR, (byte) newG, (byte) newB, (byte) newA);
        }

        public static double SecondsSince(DateTime bombTime)
        {
            return (DateTime.Now - bombTime).TotalSeconds;
        }

        public static void ClearChroma()
        {
            if (ChromaEnabled)
                ChromaInstance.Keyboard.Clear();

            if (ChromaEnabled)
                ChromaInstance.Mouse.Clear();

            if (ChromaEnabled)
                ChromaInstance.Mousepad.Clear();
        }

        public static void GlowKeyboard(List<Key> Keys, Color color, bool flashing = false)
        {
            foreach (var key in Keys)
            {
                GlowKey(key, color, flashing);
            }
        }

        public static Color AlphaBlending(Color baseColor, Color blendColor)
        {
            var alphaA = blendColor.A/255.0;
            var outR = alphaA*blendColor.R + (1.0 - alphaA)*baseColor.R;
            var outG = alphaA*blendColor.G + (1.0 - alphaA)*baseColor.G;
            var outB = alphaA*blendColor.B + (1.0 - alphaA)*baseColor.B;

            return new Color((byte) outR, (byte) outG, (byte) outB, 255);
        }

        private static KeyboardCustom _gridKeyboard;
        private static KeyboardCustom _ColoreGridKeyboard;
        private static MousepadCustom _gridMousepad;
        private static MousepadCustom _ColoreGridMousepad;
        private static CustomGrid _gridMouse;
        private static CustomGrid _ColoreGridMouse;

        public static void GlowKey(Key Key, Color color, bool isflashing = false)
        {
            if (!isflashing && _newFlashingKeysKeyboard.Contains(Key))
            {
                _newFlashingKeysKeyboard.Remove(Key);
            }
            else if (isflashing)
            {
                Flash(Key);
            }
            lock (GridLock)
            {
                var colorWithAlpha = color;
                if (color.A != 255)
                {
                    colorWithAlpha = Helper.AlphaBlending(_gridKeyboard[Key], color);
                }
                _gridKeyboard[Key] = colorWithAlpha;
                _ColoreGridKeyboard[Key] = colorWithAlpha;
            }
        }

        public static void Update()
        {
            lock (ColoreLock)
            {
                lock (GridLock)
                {
                    _flashingKeysKeyboard = _newFlashingKeysKeyboard;
                    _flashingKeysMouse = _newFlashingKeysMouse;
                    _flashingKeysMousepad = _newFlashingKeysMousepad;

                    UpdateFlashingKeys();

                    if (ChromaEnabled)
                    {
                        ChromaInstance.Keyboard.SetCustom(_ColoreGridKeyboard);
                        ChromaInstance.Mouse.SetGrid(_ColoreGridMouse);
                        ChromaInstance.Mousepad.SetCustom(_ColoreGridMousepad);
                    }
                }
            }
        }

        public static Dictionary<string, string> StringToType = new Dictionary<string, string>()
        {
            {"NordeDor.Model.KeyList", "NordeDor.Types.KeyList"}
        };

        public static Type GetTypeByString(string name)
        {
            if (StringToType.ContainsKey(name))
            {
                name = StringToType[name];
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(asm => asm.GetType(name) != null)
                .Select(asm => asm.GetType(name))
                .FirstOrDefault();
        }

        public static void GlowKeys(dynamic Keys, object ColorObj)
        {
            Color color = (Color) ColorObj;
            if (Keys != null)
            {
                var keysToGlow = new List<Key>();
                var i = 0;
                while (i < Keys.length)
                {
                    keysToGlow.Add(Keys[i]);
                    if (ColorCache.ContainsKey(Keys[i]))
                    {
                        if (ColorCache[Keys[i]] != color)
                        {
                            ColorCache[Keys[i]] = color;
                            keysToGlow.Add(Keys[i]);
                        }
                    }
                    else
                    {
                        ColorCache.Add(Keys[i], color);
                        keysToGlow.Add(Keys[i]);
                    }
                    i++;
                }

                if (keysToGlow.Count <= 0) return;
                if (ChromaEnabled)
                    ChromaInstance.Keyboard.SetKeys(keysToGlow, color);
            }
        }

        private static int _CurrentAlpha = 20;

        public static void Flash(Key key)
        {
            lock (FlashingKeysLock)
            {
                if (!_newFlashingKeysKeyboard.Contains(key))
                {
                    _newFlashingKeysKeyboard.Add(key);
                }
            }
        }

        public static void Flash(GridLed key)
        {
            lock (FlashingKeysLock)
            {
                if (!_newFlashingKeysMouse.Contains(key))
                {
                    _newFlashingKeysMouse.Add(key);
                }
            }
        }

        public static void Flash(int key)
        {
            lock (FlashingKeysLock)
            {
                if (!_newFlashingKeysMousepad.Contains(key))
                {
                    _newFlashingKeysMousepad.Add(key);
                }
            }
        }

        private static readonly Timer FlashingTimer = new Timer(100.0);

        public static void ResetEffect()
        {
            _newFlashingKeysKeyboard = new List<Key>();
            _newFlashingKeysMouse = new List<GridLed>();
            _newFlashingKeysMousepad = new List<int>();
            _ColoreGridKeyboard = KeyboardCustom.Create();
            _ColoreGridMouse = CustomGrid.Create();
            _ColoreGridMousepad = MousepadCustom.Create();
            _gridKeyboard = KeyboardCustom.Create();
            _gridMouse = CustomGrid.Create();
            _gridMousepad = MousepadCustom.Create();
        }

        public static void GlowAll(Color color)
        {
            if (color.A == 0)
            {
                return;
            }
            lock (GridLock)
            {
                _newFlashingKeysKeyboard.Clear();
                _newFlashingKeysMouse.Clear();
                _newFlashingKeysMousepad.Clear();

                _gridKeyboard.Set(color);
                _ColoreGridKeyboard.Set(color);

                _gridMouse.Set(color);
                _ColoreGridMouse.Set(color);

                _gridMousepad.Set(color);
                _ColoreGridMousepad.Set(color);
            }
        }

        public static void DisableChroma()
        {
        }

        public static void GlowMouse(MouseSideList mouseSides, Color color, int percent, bool forward = true,
            bool isflashing = false)
        {
            if (mouseSides == null)
            {
                return;
            }

            foreach (var side in mouseSides)
            {
                var keysToglow = new List<GridLed>();
                if (side == MouseSide.Left)
                {
                    var k = new List<GridLed>
                    {
                        GridLed.LeftSide1,
                        GridLed.LeftSide2,
                        GridLed.LeftSide3,
                        GridLed.LeftSide4,
                        GridLed.LeftSide5,
                        GridLed.LeftSide6,
                        GridLed.LeftSide7
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }
                if (side == MouseSide.Right)
                {
                    var k = new List<GridLed>
                    {
                        GridLed.RightSide1,
                        GridLed.RightSide2,
                        GridLed.RightSide3,
                        GridLed.RightSide4,
                        GridLed.RightSide5,
                        GridLed.RightSide6,
                        GridLed.RightSide7
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }
                if (side == MouseSide.Logo)
                {
                    var k = new List<GridLed>
                    {
                        GridLed.Logo
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }
                if (side == MouseSide.Wheel)
                {
                    var k = new List<GridLed>
                    {
                        GridLed.ScrollWheel
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }

                double amount = (keysToglow.Count/100.0)*((double) percent);
                int i = 0;
                foreach (var key in keysToglow)
                {
                    if (i > amount)
                    {
                        break;
                    }

                    if (!isflashing && _newFlashingKeysMouse.Contains(key))
                    {
                        _newFlashingKeysMouse.Remove(key);
                    }
                    else if (isflashing)
                    {
                        Flash(key);
                    }
                    lock (GridLock)
                    {
                        var colorWithAlpha = color;
                        if (color.A != 255)
                        {
                            colorWithAlpha = Helper.AlphaBlending(_gridMouse[key], color);
                        }
                        _gridMouse[key] = colorWithAlpha;
                        _ColoreGridMouse[key] = colorWithAlpha;
                    }
                    i++;
                }
            }
        }

        public static void GlowMousepad(MousepadSideList mousepadSides, Color color, int percent, bool forward = true,
            bool isflashing = false)
        {
            if (mousepadSides == null)
            {
                return;
            }

            foreach (var side in mousepadSides)
            {
                var keysToglow = new List<int>();
                if (side == MousepadSide.Right)
                {
                    var k = new List<int>
                    {
                        0,
                        1,
                        2,
                        3,
                        4
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }
                if (side == MousepadSide.Left)
                {
                    var k = new List<int>
                    {
                        14,
                        13,
                        12,
                        11,
                        10
                    };
                    if (forward)
                    {
                        k.Reverse();
                    }
                    keysToglow.AddRange(k);
                }

                double amount = (keysToglow.Count/100.0)*((double) percent);
                int i = 0;
                foreach (var key in keysToglow)
                {
                    if (i > amount)
                    {
                        break;
                    }

                    if (!isflashing && _newFlashingKeysMousepad.Contains(key))
                    {
                        _newFlashingKeysMousepad.Remove(key);
                    }
                    else if (isflashing)
                    {
                        Flash(key);
                    }
                    lock (GridLock)
                    {
                        var colorWithAlpha = color;
                        if (color.A != 255)
                        {
                            colorWithAlpha = Helper.AlphaBlending(_gridMousepad[key], color);
                        }
                        _gridMousepad[key] = colorWithAlpha;
                        _ColoreGridMousepad[key] = colorWithAlpha;
                    }
                    i++;
                }
            }
        }
    }
}
