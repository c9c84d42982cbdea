/*
 * Reads player.state.smoked and, when it is above zero, lights all keys in a gray at half that
 * value.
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
	[NordedorColorPlugin(Name = "Effect: Smoke", Game = "CS:GO", Order = 11)]
	public class SmokeEffect : IPlugin
	{
		public void Run(GameStateData state)
		{
			var smoke = state.Data.SelectToken("player.state")?.Value<int>("smoked");
			if (smoke > 0)
			{
				// Integer division halves the value, so smoked 255 gives channels of 127.
				Helper.GlowAll(new Color((byte)(smoke / 2), (byte)(smoke / 2), (byte)(smoke / 2)));
			}
		}
	}
}
