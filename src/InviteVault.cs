using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The last battle invite sent to each player, by server id, with the status text to show while
/// it is current. An invite is current for inviteLifeTime seconds; until then no new one is sent.
/// </summary>
public class InviteVault
{
	private const float inviteLifeTime = 60;

	private class InviteStatus
	{
		public float sendTime;
		public string label;
		/// <summary>
		/// Set once a caller has been told that the invite went old.
		/// </summary>
		public bool isChecked;
	}

	private static Dictionary<int, InviteStatus> invites = new Dictionary<int, InviteStatus>();

	public static void AddInviteStatus(int serverId, string label)
	{
		InviteStatus status = new InviteStatus();
		status.sendTime = Time.time;
		status.label = label;
		invites[serverId] = status;
	}

	/// <summary>
	/// True when no invite was sent to the player or the last one has gone old.
	/// </summary>
	public static bool IsLastInviteOld(int serverId)
	{
		InviteStatus status;
		if (!invites.TryGetValue(serverId, out status))
		{
			return true;
		}
		return status.sendTime + inviteLifeTime <= Time.time;
	}

	public static string GetInviteStatus(int serverId)
	{
		InviteStatus status;
		if (!invites.TryGetValue(serverId, out status))
		{
			return string.Empty;
		}
		return status.label;
	}

	/// <summary>
	/// True while an invite waits to be seen going old. The first call after it went old answers
	/// true once more and marks it seen, so the caller refreshes once.
	/// </summary>
	public static bool IsNeedCheckStatus(int serverId)
	{
		InviteStatus status;
		if (!invites.TryGetValue(serverId, out status) || status.isChecked)
		{
			return false;
		}
		if (IsLastInviteOld(serverId))
		{
			status.isChecked = true;
		}
		return true;
	}

	/// <summary>
	/// Sends a battle invite unless one is still current. Returns whether the fight button should
	/// stay shown: false while an invite is current or on its way; onStatusChange runs once the
	/// server has answered. Without lives or a subscription the no-lives dialog opens instead.
	/// </summary>
	public static bool TrySendInvite(int serverId, Action onStatusChange)
	{
		if (!IsLastInviteOld(serverId))
		{
			return false;
		}

		if (PlayerData.preferences.LivesCount <= 0 && PlayerData.preferences.healthSubscription <= 0)
		{
			NotEnoughBattlesDialogLayer.ShowDialog(null);
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 6);
			return true;
		}

		ServerOperations.SendBattleInviteNotification(serverId.ToString(), (string response) =>
		{
			// Only the first '#'-separated field is the result. An offline player gets no
			// invite, so the fight button comes back.
			string result = response.Split('#')[0];
			if (result == "InviteSuccess")
			{
				AddInviteStatus(serverId, Localizations.GetString(LocalizationEnum.LaterYouReceive_InviteLabel));
			}
			else if (result == "PlayerBusy")
			{
				AddInviteStatus(serverId, Localizations.GetString(LocalizationEnum.LaterYouReceive_BusyLabel));
			}
			if (onStatusChange != null)
			{
				onStatusChange();
			}
		});
		return false;
	}
}
