using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's gold and crystals at the top of the menus. The numbers follow PlayerData; an award
/// counts up from the old value instead, and the panel's buttons open the money shop.
/// </summary>
public class MoneyPanelLayer : BaseLayer
{
	private const float countingTime = 1f;

	private static MoneyPanelLayer instance;

	public Text goldText;

	public Text crystalsText;

	public Button[] controlledButtons;

	private int shownGold = -1;

	private int shownCrystals = -1;

	private TimerUnit goldTimer;

	private TimerUnit crystalsTimer;

	protected override void Init()
	{
		instance = this;
		depth_level = 20;
	}

	protected override void OnShow()
	{
		SetButtonsEnabled(true);
		UpdateValues();
	}

	/// <summary>
	/// Counts the gold shown from fromValue up (or down) to toValue; without animation toValue is
	/// shown at once. Does nothing before the panel is first made: it then shows PlayerData.
	/// </summary>
	public static void SetGoldAnimated(int fromValue, bool isAnimated, int toValue)
	{
		if (instance == null)
		{
			return;
		}
		Timer.Stop(ref instance.goldTimer);
		if (!isAnimated)
		{
			instance.SetGold(toValue);
			return;
		}
		instance.goldTimer = Timer.Add(countingTime, delegate(float k)
		{
			instance.SetGold(Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, k)));
		}, delegate
		{
			instance.goldTimer = null;
		});
	}

	public static void SetCrystalsAnimated(int fromValue, bool isAnimated, int toValue)
	{
		if (instance == null)
		{
			return;
		}
		Timer.Stop(ref instance.crystalsTimer);
		if (!isAnimated)
		{
			instance.SetCrystals(toValue);
			return;
		}
		instance.crystalsTimer = Timer.Add(countingTime, delegate(float k)
		{
			instance.SetCrystals(Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, k)));
		}, delegate
		{
			instance.crystalsTimer = null;
		});
	}

	public static void SetButtonsEnabled(bool _enabled)
	{
		if (instance == null)
		{
			return;
		}
		for (int i = 0; i < instance.controlledButtons.Length; i++)
		{
			instance.controlledButtons[i].interactable = _enabled;
		}
	}

	public void OnButtonGold()
	{
		ShopSectionMoneyMenu.ShowGoldSection();
	}

	public void OnButtonCrystals()
	{
		ShopSectionMoneyMenu.ShowCrystalsSection();
	}

	private void SetGold(int value)
	{
		shownGold = value;
		goldText.text = value.ToString();
	}

	private void SetCrystals(int value)
	{
		shownCrystals = value;
		crystalsText.text = value.ToString();
	}

	/// <summary>
	/// A number still counting keeps its animation; the other shows the stored value.
	/// </summary>
	private void UpdateValues()
	{
		if (PlayerData.preferences == null)
		{
			return;
		}
		if (goldTimer == null && shownGold != PlayerData.preferences.goldCount)
		{
			SetGold(PlayerData.preferences.goldCount);
		}
		if (crystalsTimer == null && shownCrystals != PlayerData.preferences.crystallsCount)
		{
			SetCrystals(PlayerData.preferences.crystallsCount);
		}
	}

	private void Update()
	{
		UpdateValues();
	}
}
