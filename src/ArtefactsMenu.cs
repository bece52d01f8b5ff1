/// <summary>
/// The player's artefacts.
/// </summary>
public class ArtefactsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ArtefactsLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
