/*
 * Registers the Dota 2 countdown color plugin. It reads the selected value, with the Ability
 * setting as the extra lookup argument, and passes it to the shared countdown handling.
 */
using NordeDor.Attributes;
using NordeDor.Plugins;

namespace NordeDor.Plugins.Dota
{
    [NordedorColorPlugin(Name = "Count Down Colors", Game = "Dota2", Order = 10001)]
    public class CountDownColors : CountDownColorsBase
    {
        [UserProperty(Display = "Ability/Item Selection", Description = "Ability/Item")]
        public double Ability { get; set; } = 1;

        public override void Run(GameStateData state)
        {
            var val = state.GetValue(Value.Value, state, Ability);
            PrepareData(val);
        }
    }
}
