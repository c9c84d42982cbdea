using System;
using Corale.Colore.Core;

namespace NordeDor.Animations
{
    /// <summary>
    /// After the delay, fades from one colour to another over the duration, count times (forever with loop),
    /// laid over the colour beneath with strength as its weight; then it ends.
    /// </summary>
    public class FlashAnimation
    {
        private readonly DateTime _start = DateTime.Now;
        private readonly Color _from;
        private readonly Color _to;
        private readonly int _duration;
        private readonly int _delay;
        private readonly int _count;
        private readonly bool _loop;
        private readonly double _strength;

        public FlashAnimation(Color from, Color to, int duration, int delay, int count = 1, bool loop = false, double strength = 1d)
        {
            _from = from;
            _to = to;
            _duration = Math.Max(1, duration);
            _delay = delay;
            _count = count;
            _loop = loop;
            _strength = strength;
        }

        private double Elapsed => (DateTime.Now - _start).TotalMilliseconds - _delay;

        public bool Ended => !_loop && Elapsed >= (double)_duration * _count;

        /// <summary>
        /// The colour that the animation shows now over the colour beneath.
        /// </summary>
        public Color Apply(Color beneath)
        {
            var elapsed = Elapsed;
            if (elapsed < 0 || Ended)
            {
                return beneath;
            }
            var color = Helper.FadeColor(_from, _to, elapsed % _duration / _duration * 100);
            return Helper.AlphaBlending(beneath, new Color(color.R, color.G, color.B, (byte)(color.A * _strength)));
        }
    }
}
