using UnityEngine.UI;

/// <summary>
/// Covers the shop while a store purchase runs, and closes on its result.
/// </summary>
public class PurchaseProcessDialogLayer : BaseLayer
{
	private static PurchaseProcessDialogLayer instance;

	public DialogComponent contentScript;
	public Text processLabel;
	public QuadProcessBar processBar;

	protected override void Init()
	{
		instance = this;
		depth_level = 30;
	}

	protected override void OnShow()
	{
		HandleBackAction();
		processLabel.text = Localizations.GetString(LocalizationEnum.PurchaseInProcessLabel);
		processBar.StartAnimation();
		contentScript.ResetTrackedRenderers();
		contentScript.ShowContent(null);
		OnResize();
	}

	public static void HideIfExist()
	{
		if (IsDisplayed(instance))
		{
			instance.CloseDialog();
		}
	}

	/// <summary>
	/// Any result of the purchase closes the dialog.
	/// </summary>
	public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult purchaseResult)
	{
		HideIfExist();
	}

	public void CloseDialog()
	{
		contentScript.HideContent(delegate
		{
			Hide();
		});
	}

	public override bool OnBackActionApply()
	{
		CloseDialog();
		return true;
	}

	protected override void OnResize()
	{
		processLabel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
	}
}
