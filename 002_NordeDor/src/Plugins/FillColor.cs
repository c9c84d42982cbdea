using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Fill Color", Order = 2)]
    public class FillColor
    {

        [UserProperty(Display = "MainColor", Description = "The Color to use")]
        public Color Color
        {
            get;
            set;
        }

        public void Run(dynamic state)
        {
            Helper.GlowAll(Color);
        }
    }
}
