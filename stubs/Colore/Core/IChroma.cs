// Stand-in for Colore's IChroma and device interfaces; each device also exposes the last frame it was sent (Frame) for runs and tests.
using System.Collections.Generic;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Mouse.Effects;
using KeyboardCustom = Corale.Colore.Razer.Keyboard.Effects.Custom;
using MousepadCustom = Corale.Colore.Razer.Mousepad.Effects.Custom;

namespace Corale.Colore.Core
{
    public interface IChroma
    {
        IKeyboard Keyboard { get; }

        IMouse Mouse { get; }

        IMousepad Mousepad { get; }

        IHeadset Headset { get; }
    }

    public interface IKeyboard
    {
        KeyboardCustom Frame { get; }

        void SetCustom(KeyboardCustom effect);

        void SetKeys(List<Key> keys, Color color);

        void Clear();
    }

    public interface IMouse
    {
        CustomGrid Frame { get; }

        void SetGrid(CustomGrid effect);

        void Clear();
    }

    public interface IMousepad
    {
        MousepadCustom Frame { get; }

        void SetCustom(MousepadCustom effect);

        void Clear();
    }

    public interface IHeadset
    {
        Color Frame { get; }

        void SetAll(Color color);
    }
}
