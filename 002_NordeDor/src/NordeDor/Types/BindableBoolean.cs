/*
 * Wraps a bool in an object whose Value can be bound and changed.
 */
namespace NordeDor.Types
{
    public class BindableBoolean
    {
        public BindableBoolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }
    }
}
