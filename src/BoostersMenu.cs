/// <summary>
/// The boosters of every title level, to be taken as the player's title grows.
/// </summary>
public class BoostersMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<BoostersLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
