/*
 * Runs each effect plugin through the fixture's Assignment and Run helpers and reads the key,
 * mouse, mousepad and headset frames back. Assignment builds an assignment for a game from a
 * plugin name and property name and value pairs, and Run hands a JSON state to that game together
 * with the assignments. Watch samples one key every 5 ms for a set time and collects the distinct
 * colours. More than one colour means the key is animating, and a single colour means it is
 * steady.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Mouse;
using NordeDor.GameIntegration;
using NordeDor.Types;
using Xunit;

namespace NordeDor.Tests
{
    /// <summary>
    /// Each effect family, run by a game on a state as a received state runs, read from the Chroma stand-in.
    /// </summary>
    [Collection("App")]
    public class EffectTests
    {
        private readonly AppFixture _app;

        public EffectTests(AppFixture app)
        {
            _app = app;
            // xUnit builds a new instance of the class for each test, so the effects are reset
            // before every test here.
            Helper.ResetEffects(true);
        }

        /// <summary>
        /// Keeps the keys in the order given, which the bar effects light in.
        /// </summary>
        private static KeyList Keys(params Key[] keys)
        {
            var list = new KeyList();
            list.AddRange(keys);
            return list;
        }

        /// <summary>
        /// The colours a key shows over a while, as the timers draw them.
        /// </summary>
        private static HashSet<Color> Watch(Key key, int milliseconds)
        {
            var colors = new HashSet<Color>();
            var watch = Stopwatch.StartNew();
            // The set holds each colour once, so its count is the number of different colours
            // seen, not the number of samples.
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                colors.Add(AppFixture.Key(key));
                Thread.Sleep(5);
            }
            return colors;
        }

        [Fact]
        public void CountDownColorsLightABarOnKeysMouseMousepadAndHeadset()
        {
            // A four-key bar with Reverse and Headset on, plus the left mouse side and the right
            // mousepad side.
            var assignment = _app.Assignment("Fallout4", "Count Down Colors",
                "Keys", Keys(Key.Q, Key.W, Key.E, Key.R), "Reverse", true, "Headset", true,
                "MouseSides", new MouseSideList { MouseSide.Left }, "MousepadSides", new MousepadSideList { MousepadSide.Right });
            _app.Run("Fallout4", "{ 'Health': 25.0 }", assignment);

            // The expected bar fills three of the four keys in red faded toward green by 75 and
            // leaves R black.
            var color = Helper.FadeColor(Color.Red, Color.Green, 75);
            Assert.Equal(new[] { color, color, color, Color.Black }, new[] { Key.Q, Key.W, Key.E, Key.R }.Select(AppFixture.Key));
            // On the mouse, LeftSide7 is at the lit end and LeftSide1 at the unlit end. On the
            // mousepad the lit and unlit ends are index 4 and index 0.
            Assert.Equal(color, Chroma.Instance.Mouse.Frame[GridLed.LeftSide7]);
            Assert.Equal(Color.Black, Chroma.Instance.Mouse.Frame[GridLed.LeftSide1]);
            Assert.Equal(color, Chroma.Instance.Mousepad.Frame[4]);
            Assert.Equal(Color.Black, Chroma.Instance.Mousepad.Frame[0]);
            Assert.Equal(color, Chroma.Instance.Headset.Frame);

            // At 0 per cent no LED of the bar is lit.
            _app.Run("Fallout4", "{ 'Health': 100.0 }", assignment);
            Assert.Equal(Color.Black, Chroma.Instance.Mouse.Frame[GridLed.LeftSide7]);
            Assert.Equal(Color.Black, Chroma.Instance.Mousepad.Frame[4]);
        }

        [Fact]
        public void AValueUnderFlashBelowMakesItsKeysFlash()
        {
            // Numbers come from the JSON defaults as whole numbers: they are converted to the property's type.
            var assignment = _app.Assignment("CS:GO", "Count Down Colors",
                "Keys", Keys(Key.F1, Key.F2, Key.F3, Key.F4), "FlashBelow", 30L);

            // Health 20 is under the FlashBelow of 30, so F1 must show more than two colours in
            // half a second. At 80 it stays one colour.
            _app.Run("CS:GO", "{ 'player': { 'state': { 'health': 20 } } }", assignment);
            Assert.True(Watch(Key.F1, 500).Count > 2);

            _app.Run("CS:GO", "{ 'player': { 'state': { 'health': 80 } } }", assignment);
            Assert.Single(Watch(Key.F1, 300));
        }

        [Fact]
        public void TwoColorsFadeEveryKeyByTheValue()
        {
            _app.Run("Fallout4", "{ 'AP': 25.0 }", _app.Assignment("Fallout4", "Two Colors",
                "Value", new GameValue("AP"), "Keys", Keys(Key.A, Key.S)));

            Assert.Equal(Helper.FadeColor(Color.Red, Color.Green, 25), AppFixture.Key(Key.A));
            Assert.Equal(Helper.FadeColor(Color.Red, Color.Green, 25), AppFixture.Key(Key.S));
        }

        [Fact]
        public void FlashOnChangeAnimatesAChangeAndEnds()
        {
            // Speed 100 with red as the flash colour on G.
            var assignment = _app.Assignment("CS:GO", "Flash On Change", "Keys", Keys(Key.G), "Color", Color.Red, "Speed", 100d);
            _app.Run("CS:GO", "{ 'player': { 'state': { 'health': 100 } } }", assignment);
            // The first state only sets the value, so G holds one colour.
            Assert.Single(Watch(Key.G, 150));

            _app.Run("CS:GO", "{ 'player': { 'state': { 'health': 50 } } }", assignment);
            // The drop from 100 to 50 has to show a clearly red frame within 400 ms.
            Assert.Contains(Watch(Key.G, 400), c => c.R > 100);
            // After the animation the key is back to the default Color value.
            Assert.Equal(new Color(), AppFixture.Key(Key.G));
        }

        [Fact]
        public void StaticAndFillColorLightTheirDevices()
        {
            // Fill Color is listed before Static Color. The key and sides named by Static Color
            // show red, and every other key, LED and the headset show the fill blue.
            _app.Run("Dota2", "{}", _app.Assignment("Dota2", "Fill Color", "Color", Color.Blue),
                _app.Assignment("Dota2", "Static Color", "Color", Color.Red, "Keys", Keys(Key.A),
                    "MouseSides", new MouseSideList { MouseSide.Logo }, "MousepadSides", new MousepadSideList { MousepadSide.Left }));

            Assert.Equal(Color.Red, AppFixture.Key(Key.A));
            Assert.Equal(Color.Blue, AppFixture.Key(Key.S));
            Assert.Equal(Color.Red, Chroma.Instance.Mouse.Frame[GridLed.Logo]);
            Assert.Equal(Color.Blue, Chroma.Instance.Mouse.Frame[GridLed.ScrollWheel]);
            Assert.Equal(Color.Red, Chroma.Instance.Mousepad.Frame[14]);
            Assert.Equal(Color.Blue, Chroma.Instance.Headset.Frame);
        }

        [Fact]
        public void CsgoEffectsAndMenuLightEveryDevice()
        {
            // All four CS:GO effects run together on each state. Each state sets just one
            // condition, so space and mousepad LED 7 show that effect's colour alone.
            var assignments = new[] { "Effect: Burning", "Effect: Flash", "Effect: Smoke", "Menu and Typing" }
                .Select(name => _app.Assignment("CS:GO", name)).ToArray();
            var states = new Dictionary<string, Color>
            {
                { "'state': { 'burning': 200 }", new Color(200, 0, 0) },
                { "'state': { 'flashed': 100 }", new Color(100, 100, 100) },
                { "'state': { 'smoked': 100 }", new Color(50, 50, 50) },
                { "'activity': 'menu'", Color.Orange },
                { "'activity': 'textinput'", Color.White }
            };
            foreach (var state in states)
            {
                _app.Run("CS:GO", "{ 'player': { " + state.Key + " } }", assignments);
                Assert.Equal(state.Value, AppFixture.Key(Key.Space));
                Assert.Equal(state.Value, Chroma.Instance.Mousepad.Frame[7]);
            }
        }

        [Fact]
        public void EffectsRunBeforeTheirKeysAreSet()
        {
            // Two plugins are run directly on a state without any keys set. The test passes as
            // long as neither Run throws.
            var game = (Dota2Integration)_app.Service.GetGame("Dota2");
            game.ReceivedState(new GameStatEventArgs(game.Endpoint, DotaTests.State));

            new NordeDor.Plugins.Dota.StatusEffects().Run(game.GameState);
            new NordeDor.Plugins.TwoColors().Run(game.GameState);
        }

        [Fact]
        public void DaytimeAndTeamBackgrounds()
        {
            // With no properties given, space is white by day and blue by night.
            var daytime = _app.Assignment("Dota2", "Daytime Background Color");
            _app.Run("Dota2", "{ 'map': { 'daytime': true } }", daytime);
            Assert.Equal(Color.White, AppFixture.Key(Key.Space));
            _app.Run("Dota2", "{ 'map': { 'daytime': false } }", daytime);
            Assert.Equal(Color.Blue, AppFixture.Key(Key.Space));

            _app.Run("Dota2", "{ 'player': { 'team_name': 'dire' } }",
                _app.Assignment("Dota2", "Team Background Color", "Pulse", 50d, "PulseSpeed", 200d));
            var colors = Watch(Key.Space, 400);
            Assert.True(colors.Count > 2);
            Assert.All(colors, c => Assert.InRange(c.R, (byte)142, (byte)213));
        }

        [Fact]
        public void TheRippleRunsAWaveOverTheKeyboardAndEnds()
        {
            // The ability's cooldown goes from 0 in previously to 10 now. The ripple at speed 20
            // must then be seen running over row 2.
            var ripple = _app.Assignment("Dota2", "Ripple Effect", "Speed", 20d);
            _app.Run("Dota2", "{ 'abilities': { 'ability0': { 'name': 'razor_plasma_field', 'cooldown': 10 } }, "
                + "'previously': { 'abilities': { 'ability0': { 'cooldown': 0 } } } }", ripple);

            var colors = new HashSet<Color>();
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 400)
            {
                var frame = Chroma.Instance.Keyboard.Frame;
                // Reads all 22 columns of keyboard row 2 on each pass and keeps every colour seen.
                colors.UnionWith(Enumerable.Range(0, 22).Select(column => frame[2, column]));
                Thread.Sleep(5);
            }
            // At least one frame must be mostly red.
            Assert.Contains(colors, c => c.R > 100 && c.G < c.R);
            // After 200 ms more the wave has ended and every column of the row is back to the
            // default Color.
            Thread.Sleep(200);
            Assert.All(Enumerable.Range(0, 22), column => Assert.Equal(new Color(), Chroma.Instance.Keyboard.Frame[2, column]));
        }
    }
}
