/*
 * Presents a guardian point on the map. The dialog shows at once and a "tap to continue" label
 * fades in, and only when that fade completes can the guide be closed. Closing fades the girl,
 * hides the dialog and rotates the map to the point's y position. In the rotation callback it then
 * records guide state 2, refreshes visible objects, plays the unlock animation, pops the marker's
 * scale, hides the layer and sends the statistics event. The protected guide name, event and
 * virtual GetPresentedPointName let a subclass reuse this flow for another point. When hiding
 * finishes, the guide sequence loop resumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGuardianModePresentLayer : BaseLayer
{
	protected bool isCanBeClosed = false;
	public Text helpText;
	public Text tapToContinueText;
	public DialogComponent dialog;
	public Image girl;
	protected int state = 0;
	protected string presentationGuideName = "GuardianPresentation";
	protected ServerOperations.ServerStatEvents presentationStatEvent = ServerOperations.ServerStatEvents.GuideGuardianBattle;

	protected override void Init()
	{
		depth_level = 30;
		state = 0;
	}

	protected override void OnShow()
	{
		OnResize();
		HandleBackAction();
		dialog.ShowContent(null);
		tapToContinueText.color = new Color(1f, 1, 1f, 0f);
		// The label fades in over 0.6 seconds, and isCanBeClosed turns true only in its completion
		// callback, so presses before that do nothing.
		Timer.Add(-3f, 0.6f, delegate (float anim)
		{
			tapToContinueText.color = new Color(1f, 1, 1f, anim);
		}, delegate ()
		{
			tapToContinueText.color = new Color(1f, 1, 1f, 1f);
			isCanBeClosed = true;
		});
	}

	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop();
	}

	public override bool OnBackActionApply()
	{
		// state moves to 1 as soon as closing starts, which blocks later presses.
		if (isCanBeClosed && state == 0)
		{
			state = 1;
			Timer.Add(0.3f, delegate (float anim)
			{
				girl.color = new Color(1f, 1, 1f, 1f - anim);
			});
			dialog.HideContent(delegate ()
			{
				string pointName = GetPresentedPointName();
				MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(pointName).position.y, new ResultAction(delegate ()
				{
					// The guide state is recorded before the map refreshes its visible objects.
					PlayerData.preferences.guides.SetGuideState(presentationGuideName, 2);
					MapController.instance.UpdateVisibleObjects();
					MapController.SetMarkerUnlockedAnimation(pointName);

					GameObject guardianMarker = MapController.GetMarkerObject(pointName);
					// The marker starts at zero scale so that the pop animation below grows it
					// from nothing.
					guardianMarker.transform.localScale = Vector3.zero;
					Timer.Add(0.5f, delegate (float animationTime)
					{
						// Scale is sin(0.7πt)/sin(0.7π). It is 0 at t=0, overshoots to about 1.24
						// near t≈0.71, where the sine reaches 1, and settles at exactly 1 at t=1.
						guardianMarker.transform.localScale = Vector3.one * (Mathf.Sin(0.7f * animationTime * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI));
					}, delegate ()
					{
						MapController.AnimatePointChanges();
					});

					Hide();
					ServerOperations.SendStatisticsEvent(presentationStatEvent);
				}));
			});
		}
		return true;
	}

	/// <summary>
	/// The point the map turns to when the guide closes.
	/// </summary>
	protected virtual string GetPresentedPointName()
	{
		// Returns the lowest index from 0 to 9 whose "Guardian_" point exists, so with Guardian_3
		// and Guardian_5 present it picks Guardian_3. If none exist, it falls back to Guardian_1.
		int otherGuardianNumber = 1;
		for (int i = 0; i < 10; i++)
		{
			if (MapCatalog.IsMapPointExist("Guardian_" + i))
			{
				otherGuardianNumber = i;
				break;
			}
		}
		return "Guardian_" + otherGuardianNumber;
	}

	public void OnCloseButtonClick()
	{
		OnBackActionApply();
	}

	protected override void OnResize()
	{
		helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
	}
}
