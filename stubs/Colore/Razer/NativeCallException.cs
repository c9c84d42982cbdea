// Stand-in for Colore's NativeCallException, thrown by the real SDK when a native call fails (the stand-in never throws it).
using System;

namespace Corale.Colore.Razer
{
    public class NativeCallException : Exception
    {
        public NativeCallException(string message)
            : base(message)
        {
        }
    }
}
