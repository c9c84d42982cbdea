/*
 * Wraps a double Value in an object that can be bound and changed.
 */
namespace NordeDor.Types
{
    public class BindableInt
    {
        public BindableInt(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
    }
}
