/// <summary>
/// The loader screen shown while the next menu loads.
/// </summary>
public class LoadingMenuUI : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<WaitAsyncOperationLayer>();
	}
}
