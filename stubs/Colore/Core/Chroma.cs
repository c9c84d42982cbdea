// Stand-in for the Razer Chroma SDK (Colore): no device here; it keeps the last frame sent to each device so runs and tests can read the lights.
using System.Collections.Generic;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Mouse.Effects;
using KeyboardCustom = Corale.Colore.Razer.Keyboard.Effects.Custom;
using MousepadCustom = Corale.Colore.Razer.Mousepad.Effects.Custom;

namespace Corale.Colore.Core
{
    public static class Chroma
    {
        public static IChroma Instance { get; } = new StandInChroma();

        public static bool IsSdkAvailable() => true;

        // One lock guards every device: the app sends from a timer thread and an HTTP thread.
        private sealed class StandInChroma : IChroma, IKeyboard, IMouse, IMousepad, IHeadset
        {
            private readonly object frameLock = new object();
            private KeyboardCustom keyboardFrame = KeyboardCustom.Create();
            private CustomGrid mouseFrame = CustomGrid.Create();
            private MousepadCustom mousepadFrame = MousepadCustom.Create();
            private Color headsetFrame;

            public IKeyboard Keyboard => this;

            public IMouse Mouse => this;

            public IMousepad Mousepad => this;

            public IHeadset Headset => this;

            // Frames are handed out as copies so a reader never sees a later update.
            KeyboardCustom IKeyboard.Frame
            {
                get { lock (frameLock) { return keyboardFrame.Clone(); } }
            }

            CustomGrid IMouse.Frame
            {
                get { lock (frameLock) { return mouseFrame.Clone(); } }
            }

            MousepadCustom IMousepad.Frame
            {
                get { lock (frameLock) { return mousepadFrame.Clone(); } }
            }

            Color IHeadset.Frame
            {
                get { lock (frameLock) { return headsetFrame; } }
            }

            // The app keeps mutating the grids it sends, so each Set stores a copy.
            public void SetCustom(KeyboardCustom effect)
            {
                KeyboardCustom copy = effect.Clone();
                lock (frameLock)
                {
                    keyboardFrame = copy;
                }
            }

            public void SetKeys(List<Key> keys, Color color)
            {
                lock (frameLock)
                {
                    foreach (Key key in keys)
                    {
                        keyboardFrame[key] = color;
                    }
                }
            }

            void IKeyboard.Clear()
            {
                lock (frameLock)
                {
                    keyboardFrame = KeyboardCustom.Create();
                }
            }

            public void SetGrid(CustomGrid effect)
            {
                CustomGrid copy = effect.Clone();
                lock (frameLock)
                {
                    mouseFrame = copy;
                }
            }

            void IMouse.Clear()
            {
                lock (frameLock)
                {
                    mouseFrame = CustomGrid.Create();
                }
            }

            public void SetCustom(MousepadCustom effect)
            {
                MousepadCustom copy = effect.Clone();
                lock (frameLock)
                {
                    mousepadFrame = copy;
                }
            }

            void IMousepad.Clear()
            {
                lock (frameLock)
                {
                    mousepadFrame = MousepadCustom.Create();
                }
            }

            public void SetAll(Color color)
            {
                lock (frameLock)
                {
                    headsetFrame = color;
                }
            }
        }
    }
}
