/*
 * Message object carrying a single game integration in its Game property.
 */
using NordeDor.GameIntegration;

namespace NordeDor.Model.Messages
{
	class ChangeGameMessage
	{
		public IGameIntegration Game { get; set; }
	}
}
