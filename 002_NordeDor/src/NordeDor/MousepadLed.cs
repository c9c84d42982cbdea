/*
 * Holds one LED index, set at construction and settable afterwards.
 */
namespace NordeDor.Model
{
	internal class MousepadLed2
	{
		public MousepadLed2(int led)
		{
			Led = led;
		}

		public int Led { get; set; }
	}
}
