using UnityEngine;

/// <summary>
/// The two fighters of the arena scene (index 0 the local player) and the animations of a round.
/// BattleManager fills the round's animation numbers and results before the round is played.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
	public static CharacterAnimation instance;

	public static int[] playersAttackIndex = new int[2];
	public static int[] playersBlockDamageIndex = new int[2];
	public static int[] playersReceiveDamageIndex = new int[2];
	/// <summary>
	/// Whether each player's strike of the round got through.
	/// </summary>
	public static bool[] isPlayerHitSuccess = new bool[2];
	/// <summary>
	/// Whether each player has won the battle with the round.
	/// </summary>
	public static bool[] isPlayerWin = new bool[2];

	public static bool isTurnAnimationStarted;
	/// <summary>
	/// Set from the end of a round until the camera is back behind the local player.
	/// </summary>
	public static bool isNeedReturnCamera;

	public GameObject[] characters = new GameObject[2];

	/// <summary>
	/// The animation each fighter plays, e.g. "attack_2"; "idle" between strikes.
	/// </summary>
	public string[] currentAnimations = new string[2] { "idle", "idle" };

	private const float animationTime = 0.8f;

	void Awake()
	{
		instance = this;
		for (int i = 0; i < characters.Length; i++)
		{
			if (characters[i] == null)
			{
				characters[i] = new GameObject("Character_" + i);
				characters[i].transform.SetParent(transform, false);
			}
			// The fighters face each other across the arena's middle.
			characters[i].transform.localPosition = new Vector3(i == 0 ? -1f : 1f, 0f, 0f);
			characters[i].transform.localEulerAngles = new Vector3(0f, i == 0 ? 90f : 270f, 0f);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Hides the fighters of the arena, when there is one.
	/// </summary>
	public static void HideCharacters()
	{
		if (instance != null)
		{
			for (int i = 0; i < instance.characters.Length; i++)
			{
				instance.characters[i].SetActive(false);
			}
		}
	}

	public static void PlayAttack(int playerIndex)
	{
		Play(playerIndex, "attack_" + playersAttackIndex[playerIndex]);
	}

	/// <summary>
	/// The struck fighter takes the blow, or blocks it.
	/// </summary>
	public static void PlayHitReaction(int playerIndex, bool isDamaged)
	{
		if (isDamaged)
		{
			Play(playerIndex, "receive_damage_" + playersReceiveDamageIndex[playerIndex]);
		}
		else
		{
			Play(playerIndex, "block_" + playersBlockDamageIndex[playerIndex]);
		}
	}

	private static void Play(int playerIndex, string animationName)
	{
		if (instance == null)
		{
			return;
		}
		instance.currentAnimations[playerIndex] = animationName;
		Timer.Add(animationTime, delegate {
			if (instance != null && instance.currentAnimations[playerIndex] == animationName)
			{
				instance.currentAnimations[playerIndex] = "idle";
			}
		});
	}
}
