using UnityEngine;

/// <summary>
/// Presents the tournament mode as the guardian mode's guide does (its girl, dialog, tap text, close
/// button and the wait before it can be closed), with its own text; then the map turns to the
/// first tournament point, which pops up unlocked.
/// </summary>
public class GuideTournamentModePresentLayer : GuideGuardianModePresentLayer
{
	protected override void OnShow()
	{
		helpText.text = Localizations.GetString(LocalizationEnum.TournamentModeGuideText);
		base.OnShow();
	}

	public override bool OnBackActionApply()
	{
		if (isCanBeClosed && state == 0)
		{
			Timer.Add(0.3f, delegate (float anim)
			{
				girl.color = new Color(1f, 1f, 1f, 1f - anim);
			});
			dialog.HideContent(delegate ()
			{
				state = 1;
				// The first tournament of the map; the points are sorted by level.
				string pointName = string.Empty;
				for (int i = 0; i < MapCatalog.points.Length; i++)
				{
					if (MapCatalog.points[i].icon == MapCatalog.IconType.Tournament)
					{
						pointName = MapCatalog.points[i].id;
						break;
					}
				}
				MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(pointName).position.y, new ResultAction(delegate ()
				{
					// The state is saved first so the refreshed list holds the point.
					PlayerData.preferences.guides.SetGuideState("TournamentModePresentation", 2);
					MapController.instance.UpdateVisibleObjects();
					MapController.SetMarkerUnlockedAnimation(pointName);

					GameObject tournamentMarker = MapController.GetMarkerObject(pointName);
					tournamentMarker.transform.localScale = Vector3.zero;
					Timer.Add(0.5f, delegate (float animationTime)
					{
						tournamentMarker.transform.localScale = Vector3.one * (Mathf.Sin(0.7f * animationTime * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI));
					}, delegate ()
					{
						MapController.AnimatePointChanges();
					});

					Hide();
					ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideTournament);
				}));
			});
		}
		return true;
	}
}
