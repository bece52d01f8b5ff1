using UnityEngine;

/// <summary>
/// Lets a bot that stands for a person in a random battle send smiles, as a person would: now and
/// then after a round, glad when its strike got through and the player's did not, cross in the
/// opposite case, and a yawn when the player lets the turn time run out. Between players of
/// opposite genders a won round may also get a kiss.
/// </summary>
public class BotSmileController
{
	/// <summary>
	/// Indices into the smile sets of SmileComponent.
	/// </summary>
	private static readonly int[] gladSmiles = new int[] { 0, 3 };
	private static readonly int[] crossSmiles = new int[] { 1, 2 };
	private const int yawnSmile = 4;
	private const int kissSmile = 5;

	private const float roundSmileChance = 0.35f;
	private const float minDelay = 0.5f;
	private const float maxDelay = 2f;

	private static Battle attachedBattle;
	private static int botGender;
	private static int playerGender;

	/// <summary>
	/// Attaches the bot to the running battle only; the genders are the bot's, then the player's.
	/// </summary>
	public static void Attach(int opponentGender, int localPlayerGender)
	{
		attachedBattle = Battle.currentBattle;
		botGender = opponentGender;
		playerGender = localPlayerGender;
	}

	private static bool IsActive
	{
		get
		{
			return attachedBattle != null && attachedBattle == Battle.currentBattle && !Battle.currentBattle.isBattleFinished && BattleLayer.instance != null && BattleLayer.instance.isNeedShowSmiles;
		}
	}

	public static void OnRoundComplete()
	{
		if (!IsActive || Random.value > roundSmileChance)
		{
			return;
		}

		bool isBotHit = CharacterAnimation.isPlayerHitSuccess[1];
		bool isPlayerHit = CharacterAnimation.isPlayerHitSuccess[0];
		if (isBotHit == isPlayerHit)
		{
			return;
		}

		int smileIndex;
		if (isBotHit)
		{
			smileIndex = gladSmiles[Random.Range(0, gladSmiles.Length)];
			if (botGender != playerGender && Random.value < 0.5f)
			{
				smileIndex = kissSmile;
			}
		}
		else
		{
			smileIndex = crossSmiles[Random.Range(0, crossSmiles.Length)];
		}
		SendSmile(smileIndex);
	}

	public static void OnPlayerMissTurn()
	{
		if (IsActive)
		{
			SendSmile(yawnSmile);
		}
	}

	private static void SendSmile(int smileIndex)
	{
		Timer.Add(Random.Range(minDelay, maxDelay), delegate {
			if (IsActive)
			{
				BattleLayer.instance.smileComponent.DrawBigSmile(false, smileIndex);
			}
		});
	}
}
