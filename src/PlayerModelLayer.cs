/// <summary>
/// The stage of the profile screens that the 3D player model stands on; the model itself is made
/// by PlayerModelInMainMenuLayer, whose colour changes act only while this stage is displayed.
/// </summary>
public class PlayerModelLayer : BaseLayer
{
	/// <summary>
	/// Puts the model of the advance's player on the stage; a null advance stands for the local
	/// player. An advance carries no outfit, so another player's stage is left without a model
	/// rather than showing the local one. With isNeedShowOnlyModel the stage is not shown again,
	/// only the model changes.
	/// </summary>
	public static void ShowAdvance(PlayerAdvance advance, bool isNeedShowOnlyModel)
	{
		if (!isNeedShowOnlyModel)
		{
			Show<PlayerModelLayer>();
		}
		if (advance == null)
		{
			Show<PlayerModelInMainMenuLayer>();
		}
		else if (IsDisplayed(PlayerModelInMainMenuLayer.instance))
		{
			PlayerModelInMainMenuLayer.instance.Hide();
		}
	}
}
