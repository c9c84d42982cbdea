/*
 * Gives named List subclasses for Colore Key, MouseSide and MousepadSide values; none adds
 * members, and KeypadList derives from KeyList.
 */
using System.Collections.Generic;
using Corale.Colore.Razer.Keyboard;

namespace NordeDor.Types
{
    public class KeyList : List<Key>
    {
    }

    public class KeypadList : KeyList
    {
    }

    public class MouseSideList : List<MouseSide>
    {
    }

    public class MousepadSideList : List<MousepadSide>
    {
    }
}
