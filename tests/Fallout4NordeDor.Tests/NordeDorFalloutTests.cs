/*
 * Drives NordeDorFallout without the game by putting a built Actor into Game.Player and calling
 * OnStaticTick and OnTimer by hand, then checks the JSON bodies the script POSTs to a local HTTP
 * listener. Each test opens a Listener, builds the player, ticks, and waits for the expected
 * number of bodies before deserializing them into State. The checks cover a first post, a post
 * after health changes, silence when nothing changes, a post when only a power armor value
 * changes, and a timer that resends the current state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Fallout;
using Newtonsoft.Json;
using Xunit;

namespace Fallout4NordeDor.Tests
{
    public class NordeDorFalloutTests
    {
        // Records the bodies POSTed to /fallout4_game_event on localhost:32092.
        private sealed class Listener : IDisposable
        {
            private readonly HttpListener http = new HttpListener();
            private readonly List<string> bodies = new List<string>();

            public Listener()
            {
                http.Prefixes.Add("http://localhost:32092/");
                http.Start();
                // A background thread does not keep the test process alive if Dispose is never
                // reached.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Returns a copy taken under the lock, so callers can count and index it while Serve
            /// keeps adding.
            /// </summary>
            public List<string> Bodies { get { lock (bodies) return new List<string>(bodies); } }

            public List<string> WaitFor(int count)
            {
                // Polls every 50 ms for up to 5 seconds and then returns whatever has arrived,
                // even if short; WaitFor(2) with one body gives a list of 1, so callers assert the
                // count themselves.
                for (var end = DateTime.Now.AddSeconds(5); Bodies.Count < count && DateTime.Now < end;)
                {
                    Thread.Sleep(50);
                }
                return Bodies;
            }

            private void Serve()
            {
                // Dispose closes the HttpListener, which makes GetContext throw; the empty catch
                // then ends the loop and the thread.
                try
                {
                    while (true)
                    {
                        var context = http.GetContext();
                        // The body is read for every request, before the method and path are
                        // checked.
                        var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/fallout4_game_event")
                        {
                            lock (bodies) bodies.Add(body);
                        }
                        // Every request is answered, including other paths and methods, so the
                        // sender is not left waiting for a response.
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose() => http.Close();
        }

        /// <summary>
        /// The script reads the player through Game.GetPlayer, so setting the static Game.Player
        /// replaces any earlier test's player. With a maximum health of 200, health is reported as
        /// a percentage: 150 gives 75, 50 gives 25 and 100 gives 50.
        /// </summary>
        private static Actor NewPlayer(float health)
        {
            var player = new Actor { Level = 7 };
            player.SetMax(0x2d4, 200);
            player.SetValue(0x2d4, health);
            player.SetValue((int)AVs.PowerArmorBattery, 80);
            player.SetValue((int)AVs.PowerArmorHeadCondition, 100);
            var ammo = new Ammo(0x1f276);
            player.Equip(0, new Weapon(0x4822, ammo));
            player.SetItemCount(ammo, 42);
            Game.Player = player;
            return player;
        }

        [Fact]
        public void TickPostsChangedStateAndNothingWhenUnchanged()
        {
            using (var listener = new Listener())
            {
                var player = NewPlayer(150);
                var script = new NordeDorFallout();
                Thread.Sleep(350);
                script.OnStaticTick();
                // Nothing has been sent yet, so the first tick posts the initial state.
                Assert.Single(listener.WaitFor(1));

                player.SetValue(0x2d4, 50);
                Thread.Sleep(350);
                script.OnStaticTick();
                var bodies = listener.WaitFor(2);
                Assert.Equal(2, bodies.Count);
                var state = JsonConvert.DeserializeObject<State>(bodies[1]);
                // 50 of a 200 maximum is 0.25, reported as 25.
                Assert.Equal(25f, state.Health);
                Assert.Equal(7, state.Level);
                Assert.Equal(42, state.Ammo1);
                Assert.Equal(0, state.Ammo2);
                Assert.Equal(new Dictionary<string, float> { { "PowerArmorHeadCondition", 100 }, { "PowerArmorBattery", 80 } }, state.Values);

                Thread.Sleep(350);
                script.OnStaticTick();
                // An absent body cannot be awaited, so the test waits a fixed second and then
                // checks that the count is still 2.
                Thread.Sleep(1000);
                Assert.Equal(2, listener.Bodies.Count);

                // Only a power armor value changes.
                player.SetValue((int)AVs.PowerArmorBattery, 60);
                Thread.Sleep(350);
                script.OnStaticTick();
                Assert.Equal(60f, JsonConvert.DeserializeObject<State>(listener.WaitFor(3)[2]).Values["PowerArmorBattery"]);
            }
        }

        [Fact]
        public void TimerPostsState()
        {
            using (var listener = new Listener())
            {
                NewPlayer(100);
                var script = new NordeDorFallout();
                Thread.Sleep(350);
                script.OnStaticTick();
                Assert.Single(listener.WaitFor(1));

                // The timer posts again although nothing changed, so the second body equals the
                // first, with health 100 of 200 reported as 50.
                script.OnTimer(125);
                var bodies = listener.WaitFor(2);
                Assert.Equal(2, bodies.Count);
                Assert.Equal(bodies[0], bodies[1]);
                Assert.Equal(50f, JsonConvert.DeserializeObject<State>(bodies[1]).Health);
            }
        }
    }
}
