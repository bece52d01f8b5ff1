/// <summary>
/// Offers to publish a won knight mission: the tournament's publish content, whose background
/// takes the colour of the point.
/// </summary>
public class DialogKnightMissionPublishContent : DialogTournamentWinPublishContent
{
	public void SetKnightType(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		SetTournamentType(point, post);
	}
}
