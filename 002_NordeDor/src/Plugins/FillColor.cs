/*
 * Paints every lighting zone with the single user-chosen Color on each Run call, whatever the game
 * state.
 */
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Fill Color", Order = 2)]
    public class FillColor : IPlugin
    {

        /// <summary>
        /// The property has no initializer, so until a value is set it holds the default for Color.
        /// </summary>
        [UserProperty(Display = "MainColor", Description = "The Color to use")]
        public Color Color
        {
            get;
            set;
        }

        public void Run(GameStateData state)
        {
            Helper.GlowAll(Color);
        }
    }
}
