/*
 * Shows the player's kills this round as a row of lit keys. Headshot kills come first in
 * HeadshotColor, then the other kills in KillColor, and every key left over gets NoneColor. When
 * either kill stat is missing, all keys get NoneColor.
 */
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Kill Counter (Test)", Game = "CS:GO")]
    public class KillCounterColor
    {
        [UserProperty(Display = "Kill Color", Description = "The Color when kill")]
        public Color KillColor { get; set; } = Color.Blue;
        [UserProperty(Display = "Headshot Color", Description = "The Color when headshot")]
        public Color HeadshotColor { get; set; } = Color.Orange;
        [UserProperty(Display = "NoneColor", Description = "The Color when nothing")]
        public Color NoneColor { get; set; } = new Color(0, 0, 0, 0);
        [UserProperty(Display = "Keys", Description = "The Keys to change.")]
        public KeyList Keys { get; set; } = new KeyList() { Key.Macro1, Key.Macro2, Key.Macro3, Key.Macro4, Key.Macro5 };
        public void Run(GameStateData state)
        {
            JToken kills = state.Data.SelectToken("player.state.round_kills");
            JToken headshots = state.Data.SelectToken("player.state.round_killhs");
            if (kills != null && headshots != null)
            {
                int headshotsLeft = (int)headshots;
                // The code treats round_kills as including headshots and subtracts them to get the
                // other kills. For example, 3 kills with 1 headshot lights one HeadshotColor key
                // and two KillColor keys.
                int killsLeft = (int)kills - headshotsLeft;

                // Keys are filled in list order. Kills beyond the number of keys are not shown, so
                // 7 kills on the five default Macro keys light all five and show nothing more.
                foreach (Key k in Keys)
                {
                    // The else branches make sure each key is repainted on every call, so keys lit
                    // by an earlier round return to NoneColor once the counts drop.
                    if (headshotsLeft > 0)
                    {
                        headshotsLeft--;
                        Helper.GlowKey(k, HeadshotColor, false);
                    }
                    else if (killsLeft > 0)
                    {
                        killsLeft--;
                        Helper.GlowKey(k, KillColor, false);
                    }else
                    {
                        Helper.GlowKey(k, NoneColor, false);
                    }
                }
            } else
            {
                // This branch covers the case where either token is missing, for example outside a
                // round.
                Helper.GlowKeyboard(Keys, NoneColor, false);
            }
            
        }
    }
}
