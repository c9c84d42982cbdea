/*
 * Applies one user-chosen Color to the selected keyboard keys, mouse sides and mousepad sides on
 * every Run call, regardless of game state.
 */
using Corale.Colore.Core;
using NordeDor.Attributes;
using NordeDor.Model.Plugin;
using NordeDor.Types;

namespace NordeDor.Plugins
{
    [NordedorColorPlugin(Name = "Static Color")]
    public class StaticColor : IPlugin
    {
        [UserProperty(Display = "Color", Description = "The Color to use")]
        public Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the CS:GO plugins, none of these lists has an initializer here, so each starts at
        /// its type's default until assigned.
        /// </summary>
        [UserProperty(Display = "Keys", Description = "The Keys to change.")]
        public KeyList Keys
        {
            get;
            set;
        }

        [UserProperty(Display = "Mousepad Side", Description = "Mousepad Side")]
        public MousepadSideList MousepadSides
        {
            get;
            set;
        }

        [UserProperty(Display = "Mouse Side", Description = "Mouse Side")]
        public MouseSideList MouseSides
        {
            get;
            set;
        }

        public void Run(GameStateData state)
        {
            Helper.GlowKeyboard(Keys, Color, false);
            // The same Color goes to all three device kinds. The mouse and mousepad calls also
            // pass 100 and true, which Helper interprets.
            Helper.GlowMouse(MouseSides, Color, 100, true, false);
            Helper.GlowMousepad(MousepadSides, Color, 100, true, false);
        }
    }
}
