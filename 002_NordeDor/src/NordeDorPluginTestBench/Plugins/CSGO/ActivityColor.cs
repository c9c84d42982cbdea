/*
 * Reads the player's activity from the game state JSON and hands a user-set color to
 * Helper.GlowAll when that activity is "menu" or "textinput". For any other activity the plugin
 * makes no lighting call.
 */
using NordeDor.Plugins;
using NordeDor.Attributes;
using Corale.Colore.Core;
using NordeDor.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Menu and Typing", Game = "CS:GO", Order = 10001)]
    public class ActivityColor
    {
        [UserProperty(Display = "Typing Color", Description = "Color when typing")]
        public Color TypingColor { get; set; } = Color.White;

        [UserProperty(Display = "Menu Color", Description = "Color when in menu")]
        public Color MenuColor { get; set; } = Color.Orange;

        public void Run(GameStateData state)
        {
            var value = state.Data.SelectToken("player.activity");
            // The two checks are exact string matches on the same token, so at most one color is
            // applied per call.
            if (value.ToString() == "menu")
            {
                Helper.GlowAll(MenuColor);
            }

            if (value.ToString() == "textinput")
            {
                Helper.GlowAll(TypingColor);
            }
        }

    }

}
