/*
 * Fallout 4 variant of TwoColorsBase: each Run reads the configured game value from the state and
 * passes it to the inherited PrepareData.
 */
using NordeDor.Attributes;

namespace NordeDor.Plugins.Fallout4
{
    [NordedorColorPlugin(Name = "Two Colors", Order = 10001, Game = "Fallout4")]
    public class TwoColors : TwoColorsBase
    {
        public override void Run(GameStateData state)
        {
            dynamic val = state.GetValue(Value.Value, state, null);
            PrepareData(val);
        }
    }
}
