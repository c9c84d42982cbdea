/*
 * Wraps one settable string Value; the copying constructor takes another instance's Value and
 * throws NullReferenceException when given null.
 */
namespace NordeDor.Types
{
    public class GameValue
    {
        public GameValue()
        {
        }

        public GameValue(string value)
        {
            Value = value;
        }

        public GameValue(GameValue value) : this(value.Value)
        {
        }

        public string Value { get; set; }
    }
}
