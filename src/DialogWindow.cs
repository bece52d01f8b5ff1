using UnityEngine;

/// <summary>
/// A dialog of the old sprite interface: a paper background and the content object over it.
/// StartHiddingDialog shrinks it away; it is full size again whenever it is shown anew.
/// </summary>
public class DialogWindow : MonoBehaviour
{
	public delegate void OnFinishHiddingDelegate();

	/// <summary>
	/// Called each time the dialog has finished hiding.
	/// </summary>
	public OnFinishHiddingDelegate onFinishHidingDelegate;

	private const float hidingTime = 0.25f;

	private GameObject contentObject;
	private GameObject background;
	private TimerUnit hidingTimer;

	public static DialogWindow NewDialogWindow(string objectName)
	{
		return new GameObject(objectName).AddComponent<DialogWindow>();
	}

	public bool IsAnimated
	{
		get { return hidingTimer != null; }
	}

	/// <summary>
	/// The content shown on the dialog; a new one is put at the dialog's middle, over the paper.
	/// The one it replaces stays where it is.
	/// </summary>
	public GameObject ContentObject
	{
		get { return contentObject; }
		set
		{
			contentObject = value;
			if (value != null)
			{
				ZeroLevelMenu.SetParentAndPosition(gameObject, value, new Vector3(0f, 0f, -0.1f));
			}
		}
	}

	/// <summary>
	/// A paper background of that size in world units, centred on the dialog.
	/// </summary>
	public void CreateBackground(float width, float height)
	{
		if (background != null)
		{
			Destroy(background);
		}
		background = SpriteCreator.CreateSpriteFromAtlas("Background", "Atlases/Interface2", "paper_texture.png", new Vector2(0.5f, 0.5f), 1f, true, false, width, height);
		ZeroLevelMenu.SetParentAndPosition(gameObject, background, Vector3.zero);
	}

	/// <summary>
	/// Shrinks the dialog to nothing, then calls onFinish and onFinishHidingDelegate. Asked again
	/// while it is hiding, it does nothing.
	/// </summary>
	public void StartHiddingDialog(OnFinishHiddingDelegate onFinish = null)
	{
		if (IsAnimated)
		{
			return;
		}
		Vector3 startScale = transform.localScale;
		hidingTimer = Timer.Add(hidingTime, delegate (float animationTime)
		{
			if (this != null)
			{
				transform.localScale = Vector3.Lerp(startScale, Vector3.zero, animationTime);
			}
		}, delegate
		{
			hidingTimer = null;
			if (onFinish != null)
			{
				onFinish();
			}
			if (onFinishHidingDelegate != null)
			{
				onFinishHidingDelegate();
			}
		});
	}

	private void OnEnable()
	{
		if (!IsAnimated)
		{
			transform.localScale = Vector3.one;
		}
	}
}
