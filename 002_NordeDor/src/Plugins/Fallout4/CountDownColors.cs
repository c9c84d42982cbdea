/*
 * Fallout 4 variant of the count-down effect: Run reads the configured game value from the state
 * and passes it to the inherited PrepareData.
 */
using NordeDor.Attributes;

namespace NordeDor.Plugins.Fallout4
{
    [NordedorColorPlugin(Name = "Count Down Colors", Game = "Fallout4", Order = 10001)]
    public class CountDownColors : CountDownColorsBase
    {

        public override void Run(GameStateData state)
        {
            dynamic val = state.GetValue(Value.Value, state, null);
            PrepareData(val);
        }
    }
}
