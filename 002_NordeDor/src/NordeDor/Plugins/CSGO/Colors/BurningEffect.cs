/*
 * Reads player.state.burning and, when it is above zero, passes an all-key red color whose red
 * channel is that value.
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
	[NordedorColorPlugin(Name = "Effect: Burning", Game = "CS:GO", Order = 13)]
	public class BurningEffect : IPlugin
	{
		public void Run(GameStateData state)
		{
			// The null-conditional makes burning an int?, so a missing player.state gives null;
			// null > 0 is false, and nothing is lit.
			var burning = state.Data.SelectToken("player.state")?.Value<int>("burning");
			if (burning > 0)
			{
				Helper.GlowAll(new Color((byte)burning, 0, 0));
			}
		}
	}
}
