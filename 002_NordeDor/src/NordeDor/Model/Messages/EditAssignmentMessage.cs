/*
 * Message object carrying an assignment together with a game integration.
 */
using NordeDor.GameIntegration;
using NordeDor.Model.Assignment;

namespace NordeDor.Model.Messages
{
	public class EditAssignmentMessage
	{
		public NordeDor.Model.Assignment.AssignmentData Assignment { get; set; }
		public IGameIntegration Game { get; set; }
	}
}
