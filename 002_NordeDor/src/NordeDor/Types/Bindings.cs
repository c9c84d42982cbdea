/*
 * Generic binding rows that each hold a key, whether it is selected and its order. There are
 * variants for keyboard keys, mouse sides and mousepad sides, each with an observable collection.
 */
using System.Collections.ObjectModel;
using Corale.Colore.Razer.Keyboard;

namespace NordeDor.Types
{
    public class Bindings<T>
    {
        public T Key { get; set; }

        /// <summary>
        /// Whether this row is currently chosen in its collection.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Sort position of the row within its collection.
        /// </summary>
        public int Order { get; set; }
    }

    public class KeyBindings : Bindings<Key>
    {
    }

    public class KeyBindingCollection : ObservableCollection<KeyBindings>
    {
    }

    public class MouseSideBindings : Bindings<MouseSide>
    {
    }

    public class MouseSideBindingCollection : ObservableCollection<MouseSideBindings>
    {
    }

    public class MousepadSideBindings : Bindings<MousepadSide>
    {
    }

    public class MousepadSideBindingCollection : ObservableCollection<MousepadSideBindings>
    {
    }
}
