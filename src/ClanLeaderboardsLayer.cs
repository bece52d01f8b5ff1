using System.Collections;

/// <summary>
/// The clans' leaderboard: the clans the server lists, best first, a row each; a row opens its
/// clan's profile.
/// </summary>
public class ClanLeaderboardsLayer : BaseLayer
{
	private const string GET_CLANS_LEADER_BOARD = "get_clans_leader_board";

	private ScrollComponent scroll_component;

	protected override void Init()
	{
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.row_height = 100f;
		scroll_component.SetModeAuto(false);
	}

	protected override void OnShow()
	{
		ServerOperations.CallUniversallCommand(GET_CLANS_LEADER_BOARD, new string[0], new string[0], delegate(string response)
		{
			// A failed request ("OperationFailed") leaves the board as it was.
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data == null || !data.Contains("data"))
			{
				return;
			}
			scroll_component.Clear(true);
			IList rows = (IList)data["data"];
			for (int i = 0; i < rows.Count; i++)
			{
				ClanRowComponent row = ScrollElement.Create("ClanRowComponent") as ClanRowComponent;
				row.is_unify_size = true;
				row.SetRowValues(i + 1, (IDictionary)rows[i]);
				scroll_component.AddElement(row);
			}
			scroll_component.UpdatecontentSize();
		});
	}
}
