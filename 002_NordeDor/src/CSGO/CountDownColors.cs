/*
 * Registers the CS:GO countdown color plugin. It reads the selected value, passing the bomb time
 * as the extra lookup argument, and hands the result to the shared countdown logic.
 */
using NordeDor.Attributes;
using NordeDor.Plugins;

namespace NordeDor.Plugins.CSGO
{
    [NordedorColorPlugin(Name = "Count Down Colors", Game = "CS:GO", Order = 10001)]
    public class CountDownColors : CountDownColorsBase
    {
        [UserProperty(Display = "Bomb Time (if using Bomb Percent)", Description = "The Bomb Time.", Game = "CS:GO")]
        public double BombTime { get; set; } = 40;

        public override void Run(GameStateData state)
        {
            // BombTime only reaches the value lookup here; nothing else in this class reads it.
            var val = state.GetValue(Value.Value, state, BombTime);
            PrepareData(val);
        }
    }
}
