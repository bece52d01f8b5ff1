using UnityEngine;

/// <summary>
/// Presents the tournament mode as the guardian mode's guide does (its girl, dialog, tap text, close
/// button, the wait before it can be closed and the close), with its own text, guide state and
/// event; the map turns to the first tournament point, which pops up unlocked.
/// </summary>
public class GuideTournamentModePresentLayer : GuideGuardianModePresentLayer
{
	protected override void Init()
	{
		base.Init();
		presentationGuideName = "TournamentModePresentation";
		presentationStatEvent = ServerOperations.ServerStatEvents.GuideTournament;
	}

	protected override void OnShow()
	{
		helpText.text = Localizations.GetString(LocalizationEnum.TournamentModeGuideText);
		base.OnShow();
	}

	/// <summary>
	/// The first tournament of the map; the points are sorted by level.
	/// </summary>
	protected override string GetPresentedPointName()
	{
		for (int i = 0; i < MapCatalog.points.Length; i++)
		{
			if (MapCatalog.points[i].icon == MapCatalog.IconType.Tournament)
			{
				return MapCatalog.points[i].id;
			}
		}
		return string.Empty;
	}
}
