/*
 * Plays a keyboard-wide wave of flashes when the state shows the first ability slot named
 * "razor_plasma_field" and its cooldown has risen since the previous update. Run reads three JSON
 * paths from the game state. When triggered, it schedules a FlashAnimation for each cell of a
 * 6-row by 22-column grid on the current layer through Helper.AnimateKey, staggering the start
 * delays in acc. OldStyle gives a left-to-right then right-to-left sweep of every row. Otherwise
 * the wave spreads out from column 11 and then runs back in from both edges.
 */
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins.Dota
{
    [NordedorColorPlugin(Name = "Ripple Effect", Game = "Dota2", Order = 10001)]
    public class RippleEffect : Model.Plugin.IPlugin
    {
        [UserProperty(Display = "Menu Color", Description = "Color when in menu")]
        public Color Color { get; set; } = Color.Orange;

        [UserProperty(Display = "Speed", Description = "Color when in menu")]
        public double Speed { get; set; } = 165;

        [UserProperty(Display = "One Direction", Description = "One Direction only")]
        public bool OldStyle { get; set; }

        public void Run(GameStateData state)
        {
            JToken ability0 = state.Data.SelectToken("abilities.ability0.name");
            JToken ability0Cooldown = state.Data.SelectToken("abilities.ability0.cooldown");
            JToken ability0PrevCooldown = state.Data.SelectToken("previously.abilities.ability0.cooldown");
            // Without a previously reported cooldown there is nothing to compare against, so no
            // effect starts.
            if (ability0 == null || ability0PrevCooldown == null)
            {
                return;
            }
            // A rise from the previous to the current cooldown marks the moment the ability was
            // cast, for example previously 0 and now 12.
            if (ability0.Value<string>() == "razor_plasma_field" && ability0PrevCooldown.Value<int>() < ability0Cooldown.Value<int>())
            {
                int layer = Helper.CurrentLayer;
                int acc = 0;
                int speed = System.Convert.ToInt32(Speed);
                Color bg = new Color(0.05, 0.05, 0.05);
                if (OldStyle)
                {
                    // Integer division: at the default Speed 165, fadetime is 82. Each flash lasts
                    // 164, and neighbouring keys start 41 apart.
                    int fadetime = speed / 2;
                    int accDown = 0;
                    // All rows sweep at the same time, because acc restarts at 0 for each row.
                    // accDown keeps the delay reached at the end of the row, which is 22 × 41 =
                    // 902 at the default speed.
                    for (int y = 0; y < 6; y++)
                    {
                        for (int x = 0; x < 22; x++)
                        {
                            int keyRow = y;
                            int keyColumn = x;
                            // Cell (0,20) gets no animation of its own. Key (5,10) is drawn at
                            // (0,20) instead.
                            if (y==0 && x==20)
                            {
                                continue;
                            }
                            if (y==5 && x==10)
                            {
                                keyRow = 0;
                                keyColumn = 20;
                            }
                            Helper.AnimateKey(layer, new GlowPositionKeyboard(keyRow,keyColumn), new Animations.FlashAnimation(Color, bg, fadetime * 2, acc), false);
                            acc += fadetime / 2;
                        }
                        accDown = acc;
                        acc = 0;
                    }
                    // The return sweep starts where the forward sweep ended. It walks each row
                    // from column 21 back to 0, so every key flashes a second time on the way
                    // back.
                    acc = accDown;
                    for (int y = 0; y < 6; y++)
                    {
                        for (int x = 21; x >= 0; x--)
                        {
                            int keyRow = y;
                            int keyColumn = x;
                            if (y==0 && x==20)
                            {
                                continue;
                            }
                            if (y==5 && x==10)
                            {
                                keyRow = 0;
                                keyColumn = 20;
                            }
                            Helper.AnimateKey(layer, new GlowPositionKeyboard(keyRow,keyColumn), new Animations.FlashAnimation(Color, bg, fadetime * 2, acc), false);
                            acc += fadetime / 2;
                        }
                        acc = accDown;
                    }
                    return;
                }
                int column = 11;
                // In pass d=0, column 11 is the centre: dir 0 walks left to column 1 and dir 1
                // walks right to column 21. In pass d=1, column becomes 21 or 0, so the wave runs
                // inward from each edge. All six rows of one column share the same delay.
                for (int d = 0; d <= 1; d++)
                {
                    for (int x = 0; x < 11; x++)
                    {
                        for (int dir = 0; dir <= 1; dir++)
                        {
                            for (int y = 0; y < 6; y++)
                            {
                                int y2 = y;
                                if (d == 1 && dir == 0)
                                {
                                    column = 21;
                                }
                                if (d == 1 && dir == 1)
                                {
                                    column = 0;
                                }
                                int x2 = dir == 0 ? column - x : column + x;
                                if (y==0 && x2==20)
                                {
                                    continue;
                                }
                                if (y==5 && x2==10)
                                {
                                    y2 = 0;
                                    x2 = 20;
                                }
                                // Keeps positions inside the 22 columns, 0 to 21.
                                if (x2<0 || x2 >= 22)
                                {
                                    continue;
                                }
                                Helper.AnimateKey(layer, new GlowPositionKeyboard(y2,x2), new Animations.FlashAnimation(Color, bg, speed, acc), false);
                            }
                        }
                        // Each distance step adds speed/2 (82 by default). The extra half step
                        // below separates the passes: at the default speed, the outward pass ends
                        // at 902 and the inward pass starts at 984.
                        acc += speed / 2;
                    }
                    acc += speed / 2;
                }
            }
        }
    }
}
