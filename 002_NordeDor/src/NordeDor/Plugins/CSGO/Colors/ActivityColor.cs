/*
 * Reads player.activity from the game state and passes MenuColor or TypingColor to Helper.GlowAll.
 * A missing token or any other activity value leaves the lighting unchanged.
 */
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using Corale.Colore.Core;
using NordeDor.Model.Plugin;
using NordeDor.Plugins.CSGO;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor.Plugins.CSGO
{
	[NordedorColorPlugin(Name = "Menu and Typing", Game = "CS:GO", Order = 10001)]
	public class ActivityColor : IPlugin
	{
		[UserProperty(Display = "Menu Color", Description = "Color when in menu")]
		public Color MenuColor { get; set; } = Color.Orange;
		[UserProperty(Display = "Typing Color", Description = "Color when typing")]
		public Color TypingColor { get; set; } = Color.White;

		public void Run(GameStateData state)
		{
			var activity = state.Data.SelectToken("player.activity");
			if (activity == null) return;
			// The matches are exact string comparisons; both checks run, but at most one can be
			// true.
			if (activity.ToString() == "menu")
			{
				Helper.GlowAll(MenuColor);
			}

			if (activity.ToString() == "textinput")
			{
				Helper.GlowAll(TypingColor);
			}
		}
	}
}
