/*
 * Shows a quit confirmation only on Android or in the macOS editor. OK schedules Application.Quit
 * for 0.4 s later while the dialog hides. Cancel and the back action only hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialogLayer : BaseLayer
{
	[SerializeField] private DialogComponent dialog;
	
	public static bool IsPossible()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor;
	}
	
	public static void ShowExitLayer()
	{
		if (IsPossible())
		{
			Show<ExitDialogLayer>();
		}
	}
	
	protected override void Init()
	{
		depth_level = 0x3C;
	}
	
	protected override void OnShow()
	{
		dialog.ShowContent();
		HandleBackAction();
	}
	
	public override bool OnBackActionApply()
	{
		OnCancelClick();
		return true;
	}
	
	public void OnOkClick()
	{
		// Quit fires 0.4 s after the click, so HideContent's animation starts first.
		Timer.Add(0.4f, () => Application.Quit());
		dialog.HideContent(Hide);
	}
	
	public void OnCancelClick()
	{
		dialog.HideContent(Hide);
	}
}
