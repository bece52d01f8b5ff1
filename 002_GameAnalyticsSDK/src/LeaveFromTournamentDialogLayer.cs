/*
 * Asks whether the player wants to leave a tournament. Confirming sends
 * "player_want_exit_from_tournament" to GameActivity. Denying, the close button and the back
 * action all hide the content and then the layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveFromTournamentDialogLayer : BaseLayer 
{	
	public DialogComponent 		contentScript;
	public Text descriptionText;
	public Text buttonOK;
	public Text buttonCancel;
		
	
	override protected void Init()
	{
		depth_level = 30;
		// The close button is wired to OnDenyLeave, so closing counts as a refusal.
		contentScript.button_close.onClick.AddListener(OnDenyLeave);

		HandleBackAction();
	}
	
	public override bool OnBackActionApply()
	{
		OnDenyLeave();
		return true;
	}
	
	protected override void OnShow()
	{
		contentScript.ShowContent();
		this.OnResize();
	}
	
	protected override void OnResize()
	{
		descriptionText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 45f);
		buttonOK.fontSize 		 = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		buttonCancel.fontSize 	 = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}

	/// <summary>
	/// This only sends the message; it does not hide the dialog.
	/// </summary>
	public void OnConfirmLeave()
	{
		GameActivity.SendMessageToGameActivity("player_want_exit_from_tournament");
	}

	public void OnDenyLeave()
	{
		contentScript.HideContent(()=>{Hide();});
	}

}
