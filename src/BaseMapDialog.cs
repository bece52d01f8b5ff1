/// <summary>
/// The states in which a map point dialog opens.
/// </summary>
public class BaseMapDialog
{
	public enum DialogState
	{
		/// <summary>The player may start the point.</summary>
		ChooseAction,
		/// <summary>The point needs a higher title.</summary>
		TitleMismatch,
		/// <summary>The point's award is restoring.</summary>
		AwardInCooldown,
		/// <summary>The point was sent to the server; its buttons are hidden.</summary>
		ProcessingOnServer,
		/// <summary>The server has answered and the answer is being shown.</summary>
		ProcessingServerAnswer,
		/// <summary>The player has no battles left.</summary>
		LivesEnded
	}
}
