using System;
using System.Globalization;
using System.Threading;
using Fallout;
using Newtonsoft.Json;

namespace Fallout4NordeDor.Example
{
    // Plays the game's part: holds the player, ticks the script and changes the player's health between ticks.
    // Usage: mono Fallout4NordeDor.Example.exe 100 60 20   (health percent of each state to send)
    public static class Program
    {
        public static void Main(string[] args)
        {
            var player = Game.GetPlayer();
            player.Level = 12;
            player.SetValue(0x2c9, 6800);             // XP
            player.SetValue(0x2d5, 90);               // AP
            player.SetValue(0x2e1, 0);                // rads
            player.SetValue((int)AVs.PowerArmorBattery, 75);
            player.SetMax(0x2d4, 250);                // max health
            var ammo = new Ammo(0x1f276);
            player.Equip(0, new Weapon(0x4822, ammo));
            player.SetItemCount(ammo, 48);
            Utility.GameTime = 3.5f;

            var script = new NordeDorFallout();
            script.OnInit();
            var sent = new State();
            foreach (var arg in args.Length > 0 ? args : new[] { "100", "60", "20" })
            {
                player.SetValue(0x2d4, 250 * float.Parse(arg, CultureInfo.InvariantCulture) / 100);
                Thread.Sleep(400);
                script.OnStaticTick();
                // The script posts a state that differs from the last one it sent.
                var state = new State(Game.GetPlayer());
                if (!state.Equals(sent))
                {
                    sent = state;
                    Console.WriteLine("sent " + JsonConvert.SerializeObject(state));
                }
            }
            Thread.Sleep(1000);
        }
    }
}
