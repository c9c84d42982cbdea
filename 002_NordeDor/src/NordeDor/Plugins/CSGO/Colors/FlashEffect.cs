/*
 * Reads player.state.flashed and, when it is above zero, lights all keys in a gray with every
 * channel set to that value.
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
	[NordedorColorPlugin(Name = "Effect: Flash", Game = "CS:GO", Order = 12)]
	public class FlashEffect : IPlugin
	{
		public void Run(GameStateData state)
		{
			var flash = state.Data.SelectToken("player.state")?.Value<int>("flashed");
			if (flash > 0)
			{
				// Equal channels give a shade of gray: 255 is full white and 128 is mid gray.
				Helper.GlowAll(new Color((byte)flash, (byte)flash, (byte)flash));
			}
		}
	}
}
