/*
 * Shows a dialog announcing an artefact. GiveArtefact shows the layer, stores an optional close
 * callback, fills in the title and description, and loads the artefact's icon from the artefacts
 * bundle. Closing, by CloseDialog or by the back action, hides the content, then the layer, then
 * runs the callback if one was given.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiveArtefactDialogLayer : BaseLayer 
{
	public static GiveArtefactDialogLayer instance;
	
	public DialogComponent 	contentScript;
	public ImageLoader 		artefactIcon;
	public Text 			titleText;
	public Text 			descriptionText;

	private System.Action onFinishClose;

	/// <summary>
	/// The asset and image names come from the id; artefactId 12 loads "artifact_12" from
	/// "newui_itemicons_artifacts".
	/// </summary>
	public static void GiveArtefact(int artefactId, string titleText, string descriptionText, System.Action onClose = null)
	{
		var dialog = Show<GiveArtefactDialogLayer>();

		dialog.onFinishClose = onClose;

		dialog.titleText.text = titleText;
		dialog.descriptionText.text = descriptionText;

		dialog.artefactIcon.bundleName			= "newui_itemicons_artifacts";
		dialog.artefactIcon.assetName			= "artifact_" + artefactId;
		dialog.artefactIcon.imageName			= dialog.artefactIcon.assetName;
		dialog.artefactIcon.ShowImage(()=>
		                              {
			dialog.artefactIcon.SetImageComponentNativeSize();
		});
		
	}

	override protected void Init()
	{
		depth_level = 30;
	}
	
	void Awake()
	{
		instance = this;
		HandleBackAction();
	}
	
	public override bool OnBackActionApply()
	{
		CloseDialog();
		return true;
	}
	
	/// <summary>
	/// The close callback runs after Hide, and only when one was passed to GiveArtefact.
	/// </summary>
	public void CloseDialog()
	{
		contentScript.HideContent(() =>
		   {
				Hide();
		
				if(onFinishClose != null)
					onFinishClose();		
		});
	}

	protected override void OnShow()
	{
		contentScript.ShowContent();
		this.OnResize();
	}
	
	override protected void OnResize()
	{
		titleText.fontSize = DynamicFont.GetFontSizeByAspect(55f, 65f);
		descriptionText.resizeTextMaxSize = DynamicFont.GetFontSizeByAspect(38f, 45f);
	}
}
