using UnityEngine;

/// <summary>
/// Covers the screen with the running dots while an operation is waited for.
/// </summary>
public class WaitAsyncOperationLayer : BaseLayer
{
	private static WaitAsyncOperationLayer instance;

	public QuadProcessBar processBar;

	protected override void Init()
	{
		instance = this;
		depth_level = 100;
	}

	protected override void OnShow()
	{
		processBar.StartAnimation();
	}

	public static void HideIfExist()
	{
		if (IsDisplayed(instance))
		{
			instance.Hide();
		}
	}

	/// <summary>
	/// Moves the dots, e.g. next to the button that started the operation.
	/// </summary>
	public void SetQuadRectPos(Vector3 position)
	{
		processBar.GetComponent<RectTransform>().anchoredPosition3D = position;
	}
}
