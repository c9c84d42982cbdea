/*
 * Lights every key in the menu color whenever the game state reports the player's activity as
 * "menu". Any other activity leaves the lighting as it was.
 */
using Corale.Colore.Core;
using NordeDor;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;
using Newtonsoft.Json.Linq;



namespace NordeDor.Plugins.Dota
{
	[NordedorColorPlugin(Name = "Menu and Typing", Game = "Dota2", Order = 10001)]
	public class ActivityColor : IPlugin
	{
		[UserProperty(Display = "Menu Color", Description = "Color when in menu")]
		public Color MenuColor { get; set; } = Color.Orange;

		public void Run(GameStateData state)
		{

			var activity = state.Data.SelectToken("player.activity");
			
			// With no activity field in the state, nothing is changed.
			if (activity == null)
			{return; }

			

			if (activity.ToString() == "menu")
			{Helper.GlowAll(MenuColor);}
		}


	}
}
