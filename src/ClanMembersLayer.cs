using UnityEngine;

/// <summary>
/// The members of a clan by their place in it. The clan's leader sees a kick button on the other
/// members' rows.
/// </summary>
public class ClanMembersLayer : BaseLayer
{
	public static ClanMembersLayer instance;

	public static ScrollComponent scroll_component;

	protected override void Init()
	{
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.row_height = 100f;
		scroll_component.SetModeAuto(false);
	}

	public void SetClan(Clan clan)
	{
		scroll_component.Clear(true);
		bool isCanKick = ClanLayer.IsPlayerLeader(clan);
		for (int i = 0; i < clan.members.Count; i++)
		{
			ClanMemberRowComponent row = ScrollElement.Create("ClanMemberRowComponent") as ClanMemberRowComponent;
			row.is_unify_size = true;
			row.SetRowValues(i + 1, clan.members[i], isCanKick);
			scroll_component.AddElement(row);
		}
		scroll_component.UpdatecontentSize();
	}
}
