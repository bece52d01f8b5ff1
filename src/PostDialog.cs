using System;
using System.Collections.Generic;

/// <summary>
/// Publishing of the player's successes on the social networks: an Open Graph story on Facebook, a
/// media topic on Odnoklassniki. action_published runs once the posting has ended, whatever its
/// result.
/// </summary>
public class PostDialog
{
	public static Action action_published;

	/// <summary>
	/// From the main catalog: whether completing a quest point offers a post.
	/// </summary>
	public static bool is_need_social_post_on_quest_complete = false;

	/// <summary>
	/// The Open Graph object of each gained title, by title id; filled from the lords' posts as
	/// their titles are won.
	/// </summary>
	public static Dictionary<int, string> title_ogids = new Dictionary<int, string>();

	/// <summary>
	/// Publishes on Facebook. Without a Facebook session the post is kept for after the next login.
	/// </summary>
	public static void MakePost(string ogId, string caption, Action onPublished = null)
	{
		if (onPublished != null)
		{
			action_published = onPublished;
		}
		if (!LoginManager.isFacebookLogined)
		{
			FacebookDelayedLogic.SetPost(ogId, caption);
			FinishPost();
			return;
		}
		FacebookComponent.PublishAction(ogId, caption, delegate (FacebookComponent.TransactionResult result)
		{
			UnityEngine.Debug.Log("Facebook publish " + ogId + ": " + result);
			FinishPost();
		});
	}

	public static void PostOkMediaTopic(string ogId, string caption)
	{
		OKComponent.PostMediaTopic(ogId, caption, delegate (OKComponent.TransactionResult result)
		{
			UnityEngine.Debug.Log("OK media topic " + ogId + ": " + result);
			FinishPost();
		});
	}

	/// <summary>
	/// Runs action_published once.
	/// </summary>
	public static void FinishPost()
	{
		Action published = action_published;
		action_published = null;
		if (published != null)
		{
			published();
		}
	}

	/// <summary>
	/// Called with the progress of the point before the server's update and the new win count. A
	/// win that completes the point (reaches its wins_to_complete) offers its post; so does the
	/// first win over a lord, which gains his title.
	/// </summary>
	public static void OnQuestCompletion(MapInfo.Progress oldProgress, MapCatalog.MapPoint point, string pointId, int winCount)
	{
		if (!is_need_social_post_on_quest_complete || MapCatalog.fbPosts == null || !MapCatalog.fbPosts.ContainsKey(pointId))
		{
			return;
		}
		MapCatalog.FbPost post = MapCatalog.fbPosts[pointId];
		if (point.icon == MapCatalog.IconType.Lord)
		{
			if (oldProgress.winCount == 0 && winCount > 0)
			{
				// A lord gives the title after his own: titleNeeded + 1, as on his marker.
				int titleId = point.titleNeeded + 1;
				title_ogids[titleId] = post.ogId;
				DialogLayer.ShowForTitleGainedPublish(titleId, null);
			}
			return;
		}
		if (point.wins_to_complete <= 0 || oldProgress.winCount >= point.wins_to_complete || winCount < point.wins_to_complete)
		{
			return;
		}
		switch (point.icon)
		{
			case MapCatalog.IconType.Monster:
				DialogLayer.ShowForMonsterWinPublish(point, post, null);
				break;
			case MapCatalog.IconType.Knight:
				DialogLayer.ShowForKnightMissionPublish(point, post, null);
				break;
			case MapCatalog.IconType.Tournament:
			case MapCatalog.IconType.KnightTournament:
				DialogLayer.ShowForTournamentWinPublish(point, post, null);
				break;
		}
	}
}
