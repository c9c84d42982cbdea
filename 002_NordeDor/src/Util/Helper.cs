/*
 * Drives keyboard, mouse, mousepad and headset lighting through the Colore Chroma library from
 * shared static state. Each device has two grids: one holds the colours the Glow methods asked
 * for, the other holds what is sent. Update builds the sent grid from the requested one by fading
 * flashing LEDs, applying the pulse and then layering animations, and pushes it to the devices
 * when ChromaEnabled is set. Glow calls only write the grids, so nothing reaches hardware until
 * Update runs: from a caller, on the animation timer while any animator is registered, or on the
 * 100 ms flashing timer while something flashes. GlowKeys instead sends straight to the keyboard
 * and does not touch the grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Mouse;
using Corale.Colore.Razer.Mouse.Effects;
using Corale.Colore.Razer.Mousepad;
using NordeDor.Animations;
using NordeDor.Types;
using KeyboardCustom = Corale.Colore.Razer.Keyboard.Effects.Custom;
using MousepadCustom = Corale.Colore.Razer.Mousepad.Effects.Custom;

namespace NordeDor
{
    /// <summary>
    /// All members are static, so one set of grids, lists and timers is shared by the whole
    /// process.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Update takes this lock first, so only one composition and device send runs at a time.
        /// </summary>
        private static readonly object ColoreLock = new object();
        /// <summary>
        /// Guards the grid fields; Update holds it for the whole composition, and Paint relies on
        /// its caller holding it.
        /// </summary>
        private static readonly object GridLock = new object();
        /// <summary>
        /// Last colour GlowKeys sent for each key, so a repeated call with an unchanged colour
        /// sends nothing; ResetEffects leaves it as it is.
        /// </summary>
        private static Dictionary<Key, Color> ColorCache = new Dictionary<Key, Color>();

        /// <summary>
        /// Keyboard keys to flash, as collected by Flash and GlowKey; Update copies the reference
        /// into _flashingKeysKeyboard, so both fields name the same list until ResetEffects swaps
        /// in a new one.
        /// </summary>
        private static List<Key> _newFlashingKeysKeyboard = new List<Key>();

        /// <summary>
        /// Mouse LEDs by GridLed and mousepad LEDs by index 0 to 14, handled the same way as the
        /// keyboard list.
        /// </summary>
        private static List<GridLed> _newFlashingKeysMouse = new List<GridLed>();
        private static List<int> _newFlashingKeysMousepad = new List<int>();
        private static IChroma _chromaInstance = null;

        /// <summary>
        /// The getter reads Chroma.Instance on every access.
        /// </summary>
        private static IChroma ChromaInstance
        {
            get { return Chroma.Instance; }
            set { _chromaInstance = value; }
        }

        /// <summary>
        /// When false, the grids and caches are still updated but Update, ClearChroma and GlowKeys
        /// make no device calls.
        /// </summary>
        public static bool ChromaEnabled { get; set; }

        /// <summary>
        /// Read by UpdateFlashingKeys and the flashing timer; only Update assigns them.
        /// </summary>
        private static List<Key> _flashingKeysKeyboard = new List<Key>();
        private static List<GridLed> _flashingKeysMouse = new List<GridLed>();
        private static List<int> _flashingKeysMousepad = new List<int>();
        private static readonly object FlashingKeysLock = new object();

        /// <summary>
        /// Static field initializers run before this body, so both timers already exist when their
        /// handlers are attached.
        /// </summary>
        static Helper()
        {
            _gridKeyboard = KeyboardCustom.Create();
            _ColoreGridKeyboard = KeyboardCustom.Create();

            _gridMouse = CustomGrid.Create();
            _ColoreGridMouse = CustomGrid.Create();

            _gridMousepad = MousepadCustom.Create();
            _ColoreGridMousepad = MousepadCustom.Create();

            // Captured by the flashing handler, so the fade direction carries over from one tick
            // to the next.
            bool fadingOut = false;
            int change = 25;

            AnimationTimer.Elapsed += (sender, args) => Update();

            // Each tick moves _CurrentAlpha by 25 and turns at each end: from 20 it goes 45, 70,
            // 95, then 120 is clamped to 100 and the direction flips, then 75, 50, 25, 0 and it
            // flips again.
            FlashingTimer.Elapsed += (sender, args) =>
            {
                if (!fadingOut)
                {
                    _CurrentAlpha += change;
                }
                if (fadingOut)
                {
                    _CurrentAlpha -= change;
                }
                if (_CurrentAlpha >= 100)
                {
                    _CurrentAlpha = 100;
                    fadingOut = !fadingOut;
                }
                if (_CurrentAlpha <= 0)
                {
                    _CurrentAlpha = 0;
                    fadingOut = !fadingOut;
                }

                // Redraws only while something flashes; UpdateFlashingKeys turns the timer off
                // once nothing does.
                if (_flashingKeysKeyboard.Count > 0 || _flashingKeysMouse.Count > 0 || _flashingKeysMousepad.Count > 0)
                {
                    Helper.Update();
                }
            };
        }

        /// <summary>
        /// Writes a faded copy of each flashing LED's requested colour into the sent grid: the
        /// colour gets an alpha of _CurrentAlpha per cent and is blended over black. At 50 per cent
        /// the alpha is 127, so a red of 200 is sent as 99.
        /// </summary>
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


                // Off when all three lists are empty, on otherwise; this is the only place the
                // flashing timer is switched.
                FlashingTimer.Enabled = enabled;
            }
        }

        private static Color RGBAFix(Color color)
        {
            float alpha = color.A/255f;
            return new Color((1.0f - alpha)*0 - alpha*color.R, (1.0f - alpha)*0 - alpha*color.G,
                (1.0f - alpha)*0 - alpha*color.B, 1.0f);
        }

        /// <summary>
        /// Interpolates each channel with integer arithmetic; percentObj goes through
        /// Convert.ToInt32, which rounds, and 0 gives start while 100 gives end. Red from 0 to 255
        /// at 50 gives 0 + 255*50/100 = 127, the division truncating. Percent values outside 0 to
        /// 100 leave the range between the two colours.
        /// </summary>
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

        /// <summary>
        /// Negative for a time in the future.
        /// </summary>
        public static double SecondsSince(DateTime bombTime)
        {
            return (DateTime.Now - bombTime).TotalSeconds;
        }

        /// <summary>
        /// Clears the device effects only; the grids keep their colours, so the next Update sends
        /// them again.
        /// </summary>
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

        /// <summary>
        /// Blends blendColor over baseColor by blendColor's alpha, ignoring baseColor's alpha; the
        /// result is always opaque and each channel is truncated. Red 100 at alpha 128 over blue
        /// 200 gives red 50 and blue 99.
        /// </summary>
        public static Color AlphaBlending(Color baseColor, Color blendColor)
        {
            var alphaA = blendColor.A/255.0;
            var outR = alphaA*blendColor.R + (1.0 - alphaA)*baseColor.R;
            var outG = alphaA*blendColor.G + (1.0 - alphaA)*baseColor.G;
            var outB = alphaA*blendColor.B + (1.0 - alphaA)*baseColor.B;

            return new Color((byte) outR, (byte) outG, (byte) outB, 255);
        }

        /// <summary>
        /// The _grid fields hold the requested colours; the _ColoreGrid fields hold what Update
        /// sends, rebuilt each frame from the _grid values by flashing, pulse and animations.
        /// </summary>
        private static KeyboardCustom _gridKeyboard;
        private static KeyboardCustom _ColoreGridKeyboard;
        private static MousepadCustom _gridMousepad;
        private static MousepadCustom _ColoreGridMousepad;
        private static CustomGrid _gridMouse;
        private static CustomGrid _ColoreGridMouse;

        /// <summary>
        /// A non-flashing call takes the key out of flashing and a flashing call adds it. A colour
        /// with alpha below 255 is blended over the key's current requested colour, so translucent
        /// calls stack. The result goes into both grids and reaches the device at the next Update.
        /// </summary>
        public static void GlowKey(Key Key, Color color, bool isflashing = false)
        {
            if (!isflashing && _newFlashingKeysKeyboard.Contains(Key))
            {
                lock (FlashingKeysLock)
                {
                    _newFlashingKeysKeyboard.Remove(Key);
                }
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

        /// <summary>
        /// Order matters: flashing LEDs are faded from their requested colour, the pulse then
        /// replaces LEDs still at the pulse base colour, and animations come last so they sit on
        /// top of both.
        /// </summary>
        public static void Update()
        {
            lock (ColoreLock)
            {
                lock (GridLock)
                {
                    // Reference assignment, so later Flash calls show up at once in the lists
                    // UpdateFlashingKeys and the flashing timer read.
                    _flashingKeysKeyboard = _newFlashingKeysKeyboard;
                    _flashingKeysMouse = _newFlashingKeysMouse;
                    _flashingKeysMousepad = _newFlashingKeysMousepad;

                    UpdateFlashingKeys();
                    DrawPulse();
                    DrawAnimations();

                    if (ChromaEnabled)
                    {
                        ChromaInstance.Keyboard.SetCustom(_ColoreGridKeyboard);
                        ChromaInstance.Mouse.SetGrid(_ColoreGridMouse);
                        ChromaInstance.Mousepad.SetCustom(_ColoreGridMousepad);
                        // The headset takes one colour for all its LEDs.
                        ChromaInstance.Headset.SetAll(_ColoreGridHeadset);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a full type name to the name it is looked up under in GetTypeByString.
        /// </summary>
        public static Dictionary<string, string> StringToType = new Dictionary<string, string>()
        {
            {"NordeDor.Model.KeyList", "NordeDor.Types.KeyList"}
        };

        /// <summary>
        /// Returns the first type with that full name in the assemblies loaded in the current
        /// AppDomain, or null if none has it. Names in StringToType are swapped first, so
        /// NordeDor.Model.KeyList is looked up as NordeDor.Types.KeyList.
        /// </summary>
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

        /// <summary>
        /// The program's types that load here: without WPF (under Mono) its windows and views do not.
        /// </summary>
        public static IEnumerable<Type> LoadableTypes()
        {
            try
            {
                return typeof(Helper).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // Types holds null for each type that failed to load; those are dropped and the
                // rest are returned.
                return e.Types.Where(type => type != null);
            }
        }

        /// <summary>
        /// Keys is read through its length member and indexer at run time, and ColorObj must be a
        /// boxed Color or the cast throws. Only keys whose colour differs from ColorCache are sent,
        /// all in a single SetKeys call.
        /// </summary>
        public static void GlowKeys(dynamic Keys, object ColorObj)
        {
            Color color = (Color) ColorObj;
            if (Keys != null)
            {
                var keysToGlow = new List<Key>();
                var i = 0;
                while (i < Keys.length)
                {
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

                // Nothing changed, so nothing is sent; the cache has already been updated even
                // when ChromaEnabled is false.
                if (keysToGlow.Count <= 0) return;
                if (ChromaEnabled)
                    ChromaInstance.Keyboard.SetKeys(keysToGlow, color);
            }
        }

        /// <summary>
        /// Fade level of flashing LEDs in per cent, 0 to 100, moved by the flashing timer.
        /// </summary>
        private static int _CurrentAlpha = 20;

        /// <summary>
        /// Adds the key once and ignores duplicates; it starts flashing at the next Update.
        /// </summary>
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

        /// <summary>
        /// Mouse counterpart of Flash(Key).
        /// </summary>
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

        /// <summary>
        /// Mousepad counterpart of Flash(Key), by LED index.
        /// </summary>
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

        /// <summary>
        /// At 100 ms a tick, a full fade from 0 up to 100 and back to 0 takes 8 ticks, 800 ms.
        /// </summary>
        private static readonly Timer FlashingTimer = new Timer(100.0);

        /// <summary>
        /// Drops the pulse, the headset colour, all flashing and every grid, and drops animations
        /// only when asked. Lists and grids are replaced rather than cleared, so the next Update
        /// takes the empty lists. ColorCache and the animator names are kept.
        /// </summary>
        public static void ResetEffects(bool animations = false)
        {
            _pulse = null;
            _gridHeadset = new Color();
            _ColoreGridHeadset = new Color();
            if (animations)
            {
                lock (AnimationLock)
                {
                    RunningAnimations.Clear();
                }
            }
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

        /// <summary>
        /// A fully transparent colour leaves everything as it is. Otherwise every LED on every
        /// device is set in both grids exactly as given, without blending, and all flashing stops.
        /// </summary>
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

                _gridHeadset = color;
                _ColoreGridHeadset = color;
            }
        }

        public static void DisableChroma()
        {
        }

        /// <summary>
        /// Side LEDs run from 1 to 7, and forward reverses them so lighting starts at 7. The first
        /// count × percent / 100 LEDs light, rounding up: 7 LEDs at 50 per cent gives 3.5, so i
        /// runs from 0 to 3 and 4 light, while 0 per cent lights none. Logo and wheel are single
        /// LEDs and light at any percent above 0. Each LED gets the same flashing and blending as
        /// GlowKey.
        /// </summary>
        public static void GlowMouse(MouseSideList mouseSides, Color color, int percent, bool forward = true,
            bool isflashing = false)
        {
            if (mouseSides == null)
            {
                return;
            }

            // Each side builds its own list, so percent applies to each side separately.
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

                double amount = (keysToglow.Count/100.0)*percent;
                int i = 0;
                foreach (var key in keysToglow)
                {
                    if (i >= amount)
                    {
                        break;
                    }

                    if (!isflashing && _newFlashingKeysMouse.Contains(key))
                    {
                        lock (FlashingKeysLock)
                        {
                            _newFlashingKeysMouse.Remove(key);
                        }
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

        /// <summary>
        /// Right uses LEDs 0 to 4 and left 14 down to 10; forward reverses both, giving 4 down to 0
        /// on the right and 10 up to 14 on the left. The count rounds up as in GlowMouse: 5 LEDs at
        /// 50 per cent gives 2.5, so 3 light.
        /// </summary>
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

                double amount = (keysToglow.Count/100.0)*percent;
                int i = 0;
                foreach (var key in keysToglow)
                {
                    if (i >= amount)
                    {
                        break;
                    }

                    if (!isflashing && _newFlashingKeysMousepad.Contains(key))
                    {
                        lock (FlashingKeysLock)
                        {
                            _newFlashingKeysMousepad.Remove(key);
                        }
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

        /// <summary>
        /// Requested and sent headset colour, mirroring the grid pairs.
        /// </summary>
        private static Color _gridHeadset;
        private static Color _ColoreGridHeadset;
        /// <summary>
        /// Base colour, pulse colour and period in ms; null while no pulse runs.
        /// </summary>
        private static Tuple<Color, Color, int> _pulse;

        private static readonly object AnimationLock = new object();
        /// <summary>
        /// Layer, element and animation; Paint ignores any element that is not a Key,
        /// GlowPositionKeyboard, MouseSide, MousepadSide, GlowHelper.Headset or GlowHelper.All.
        /// </summary>
        private static readonly List<Tuple<int, object, FlashAnimation>> RunningAnimations = new List<Tuple<int, object, FlashAnimation>>();
        /// <summary>
        /// A set, so a name added twice needs only one removal.
        /// </summary>
        private static readonly HashSet<string> Animators = new HashSet<string>();
        /// <summary>
        /// About 33 ms between ticks, and each tick runs Update.
        /// </summary>
        private static readonly Timer AnimationTimer = new Timer(1000.0 / 30);

        /// <summary>
        /// Name prefixes of the GridLed values that belong to each side, matched in Paint.
        /// </summary>
        private static readonly Dictionary<MouseSide, string> MouseSideLeds = new Dictionary<MouseSide, string>
        {
            {MouseSide.Left, "LeftSide"},
            {MouseSide.Right, "RightSide"},
            {MouseSide.Logo, "Logo"},
            {MouseSide.Wheel, "ScrollWheel"}
        };

        /// <summary>
        /// The assignment whose plugin runs now: its animations are drawn on that layer.
        /// </summary>
        public static int CurrentLayer { get; set; }

        /// <summary>
        /// Lights each element: a KeyList as a bar whose first percent per cent take the colour and the rest dark,
        /// a mouse or mousepad side the same on its LEDs, the headset, or all devices.
        /// </summary>
        public static void Glow(List<object> elements, Color color, Color dark, int percent, bool forward, bool flash)
        {
            // The dark pass at 100 per cent without flash also stops any flashing on these
            // elements; the second pass lights the first percent and starts flashing again if
            // asked.
            Glow(elements, dark, 100, forward, false);
            Glow(elements, color, percent, forward, flash);
        }

        /// <summary>
        /// For a KeyList, forward keeps the list order and false reverses it. The lit count is
        /// count × percent / 100 through Math.Round, which rounds halves to even: 10 keys at 45 per
        /// cent light 4 and at 55 per cent light 6, capped at the key count. Sides go to GlowMouse
        /// and GlowMousepad, which round up and reverse their lists when forward is true. The
        /// headset is set directly, with no blending or flashing, and other elements are ignored.
        /// </summary>
        public static void Glow(List<object> elements, Color color, int percent, bool forward, bool flash)
        {
            foreach (var element in elements)
            {
                if (element is KeyList)
                {
                    var keys = ((KeyList)element).ToList();
                    if (!forward)
                    {
                        keys.Reverse();
                    }
                    var lit = Math.Min(keys.Count, Math.Round(keys.Count * percent / 100.0));
                    for (int i = 0; i < lit; i++)
                    {
                        GlowKey(keys[i], color, flash);
                    }
                }
                else if (element is MouseSide)
                {
                    GlowMouse(new MouseSideList { (MouseSide)element }, color, percent, forward, flash);
                }
                else if (element is MousepadSide)
                {
                    GlowMousepad(new MousepadSideList { (MousepadSide)element }, color, percent, forward, flash);
                }
                else if (GlowHelper.Headset.Equals(element))
                {
                    lock (GridLock)
                    {
                        _gridHeadset = color;
                        _ColoreGridHeadset = color;
                    }
                }
                else if (GlowHelper.All.Equals(element))
                {
                    GlowAll(color);
                }
            }
        }

        /// <summary>
        /// All devices pulse between the colour and the pulse colour, one pulse every pulseSpeed milliseconds.
        /// </summary>
        public static void GlowAll(Color color, Color pulseColor, int pulseSpeed)
        {
            GlowAll(color);
            // Keeps the period at 1 ms or more, because with 0 the phase in DrawPulse would be
            // NaN. The pulse is stored even when GlowAll returns early for a transparent colour.
            _pulse = Tuple.Create(color, pulseColor, Math.Max(1, pulseSpeed));
        }

        public static void AnimateKey(int layer, object element, FlashAnimation animation, bool replace)
        {
            // With replace, animations with the same layer and an equal element are removed first;
            // without it, several can run on one element and layer. Each is drawn from the next
            // Update.
            lock (AnimationLock)
            {
                if (replace)
                {
                    RunningAnimations.RemoveAll(a => a.Item1 == layer && a.Item2.Equals(element));
                }
                RunningAnimations.Add(Tuple.Create(layer, element, animation));
            }
        }

        /// <summary>
        /// While any animator is there, the animations are drawn about 30 times a second.
        /// </summary>
        public static void AddAnimator(string name)
        {
            lock (Animators)
            {
                Animators.Add(name);
                AnimationTimer.Enabled = true;
            }
        }

        public static void RemoveAnimator(string name)
        {
            // Stops the timer once no name is left; removing a name that is not there changes
            // nothing else.
            lock (Animators)
            {
                Animators.Remove(name);
                AnimationTimer.Enabled = Animators.Count > 0;
            }
        }

        private static void DrawPulse()
        {
            // Reads _pulse once, since ResetEffects can set it to null between checks.
            var pulse = _pulse;
            if (pulse == null)
            {
                return;
            }
            // The time of day modulo the period, scaled to 0 to 1, is folded into a triangle from
            // 0 to 100 and back: with a 1000 ms period at 250 ms in, the phase is 0.25 and the
            // fade is 50, halfway between the colours.
            var phase = DateTime.Now.TimeOfDay.TotalMilliseconds % pulse.Item3 / pulse.Item3;
            var pulsed = FadeColor(pulse.Item1, pulse.Item2, (phase < 0.5 ? phase : 1 - phase) * 200);
            // Only LEDs whose requested colour still equals the pulse base colour change, so LEDs
            // set to another colour do not pulse, and this overwrites any flashing output on the
            // LEDs that do.
            Paint(GlowHelper.All, (grid, current) => grid == pulse.Item1 ? pulsed : current);
        }

        private static void DrawAnimations()
        {
            lock (AnimationLock)
            {
                // Each animated element is first set back to its requested colour, including
                // elements whose animation has ended, so an ended animation leaves no last frame;
                // this also undoes flashing and pulse output on those LEDs.
                foreach (var animation in RunningAnimations)
                {
                    Paint(animation.Item2, (grid, current) => grid);
                }
                RunningAnimations.RemoveAll(a => a.Item3.Ended);
                // Applied in ascending layer order, each taking the colour left by lower layers;
                // OrderBy is stable, so animations on one layer keep the order they were added.
                foreach (var animation in RunningAnimations.OrderBy(a => a.Item1))
                {
                    Paint(animation.Item2, (grid, current) => animation.Item3.Apply(current));
                }
            }
        }

        /// <summary>
        /// Sets the colour sent for each LED of the element from what the plugins set there and what is sent now.
        /// </summary>
        private static void Paint(object element, Func<Color, Color, Color> paint)
        {
            if (element is Key)
            {
                var key = (Key)element;
                _ColoreGridKeyboard[key] = paint(_gridKeyboard[key], _ColoreGridKeyboard[key]);
            }
            else if (element is GlowPositionKeyboard)
            {
                var position = (GlowPositionKeyboard)element;
                _ColoreGridKeyboard[position.Row, position.Column] = paint(_gridKeyboard[position.Row, position.Column],
                    _ColoreGridKeyboard[position.Row, position.Column]);
            }
            else if (element is MouseSide)
            {
                // Picks LEDs by enum name prefix, so LeftSide matches LeftSide1 to LeftSide7.
                foreach (var led in Enum.GetValues(typeof(GridLed)).Cast<GridLed>().Where(led => led.ToString().StartsWith(MouseSideLeds[(MouseSide)element])))
                {
                    _ColoreGridMouse[led] = paint(_gridMouse[led], _ColoreGridMouse[led]);
                }
            }
            else if (element is MousepadSide)
            {
                // Right is 0 to 4 and any other side is 10 to 14, matching GlowMousepad.
                foreach (var led in Enumerable.Range((MousepadSide)element == MousepadSide.Right ? 0 : 10, 5))
                {
                    _ColoreGridMousepad[led] = paint(_gridMousepad[led], _ColoreGridMousepad[led]);
                }
            }
            else if (GlowHelper.Headset.Equals(element))
            {
                _ColoreGridHeadset = paint(_gridHeadset, _ColoreGridHeadset);
            }
            else if (GlowHelper.All.Equals(element))
            {
                // Covers the keyboard as 6 rows by 22 columns, every mouse side, all 15 mousepad
                // LEDs (including 5 to 9, which no side covers) and the headset. Mouse LEDs
                // without one of the four side prefixes are not touched.
                for (int row = 0; row < 6; row++)
                {
                    for (int column = 0; column < 22; column++)
                    {
                        Paint(new GlowPositionKeyboard(row, column), paint);
                    }
                }
                foreach (MouseSide side in Enum.GetValues(typeof(MouseSide)))
                {
                    Paint(side, paint);
                }
                for (int led = 0; led < 15; led++)
                {
                    _ColoreGridMousepad[led] = paint(_gridMousepad[led], _ColoreGridMousepad[led]);
                }
                Paint(GlowHelper.Headset, paint);
            }
        }
    }
}
