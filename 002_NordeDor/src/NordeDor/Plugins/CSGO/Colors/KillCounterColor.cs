/*
 * Shows the current round's kills on a row of keys. Headshot kills are shown first in
 * HeadshotColor, then the remaining kills in KillColor, and any keys left over in NoneColor.
 */
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Model.Plugin;
using NordeDor.Plugins.CSGO;
using Newtonsoft.Json.Linq;
using NordeDor.Types;

namespace NordeDor.Plugins.CSGO
{
	[NordedorColorPlugin(Name = "Kill Counter (Test)", Game = "CS:GO")]
	public class KillCounterColor : IPlugin
	{
		[UserProperty(Display = "Headshot Color", Description = "The Color when headshot")]
		public Color HeadshotColor { get; set; } = Color.Orange;
		[UserProperty(Display = "Keys", Description = "The Keys to change.")]
		public KeyList Keys { get; set; } = new KeyList(){ Key.Macro1, Key.Macro2, Key.Macro3, Key.Macro4, Key.Macro5};
		[UserProperty(Display = "Kill Color", Description = "The Color when kill")]
		public Color KillColor { get; set; } = Color.Blue;

		[UserProperty(Display = "NoneColor", Description = "The Color when nothing")]
		public Color NoneColor { get; set; } = new Color(0, 0, 0, 0);

		public void Run(GameStateData state)
		{
			var round_kills = state.Data.SelectToken("player.state.round_kills");
			var round_killhs = state.Data.SelectToken("player.state.round_killhs");

			// If either token is missing, the whole list gets NoneColor.
			if (round_kills != null && round_killhs != null)
			{
				var headshots = (int)round_killhs;
				// Example: 3 round kills with 1 headshot on five keys gives the colors headshot,
				// kill, kill, none, none.
				var kills = (int)round_kills - headshots;

				// Kills beyond the number of keys are not shown.
				foreach (var k in Keys)
				{
					if (headshots > 0)
					{
						headshots--;
						Helper.GlowKey(k, HeadshotColor, false);
						continue;
					}
					if (kills > 0)
					{
						kills--;
						Helper.GlowKey(k, KillColor, false);
						continue;
					}
					Helper.GlowKey(k, NoneColor, false);
				}
			}
			else
			{
				Helper.GlowKeyboard(Keys, NoneColor, false);
			}
		}
	}
}
