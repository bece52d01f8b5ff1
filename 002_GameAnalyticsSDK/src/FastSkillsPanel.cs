/*
 * Shows up to three equipped quick-use skills from the player's preferences with their counts and
 * restock buttons, and buys more of one on request. SetSkillsData hides any slot that is empty,
 * unknown or out of stock. OnRestockClick checks the skill's crystal or gold price, records the
 * current counts and starts a purchase whose completion handler refreshes the slots without
 * touching the digits, then counts the changed slot's number up to its new value.
 */
using UnityEngine;

public class FastSkillsPanel : MonoBehaviour 
{
	public SkillPictureComponent[] skillPictureComponents;
	public GoldDigitsComponent[] skillsCountGoldComponents;
	public GameObject[] restockButtons;

	public bool isNeedExitFromGuardians = false;
	
	/// <summary>
	/// Counts taken before a purchase and compared with fresh counts when it completes.
	/// </summary>
	private int[] lastValues = new int[3];
	
	public void SetSkillsData(bool isNeedUpdateDigits = true)
	{
		for (int i = 0; i < PlayerData.preferences.activeSkills.Length; i++)
		{
			// A slot is shown only when its skill id is non-zero, known in skillsInfo and has at
			// least one item.
			if (PlayerData.preferences.activeSkills[i] != 0 &&
				 PlayerData.preferences.skillsInfo.ContainsKey(PlayerData.preferences.activeSkills[i]) && 
				 PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[i]].itemsCount > 0)
			{
				skillPictureComponents[i].gameObject.SetActive(true);
				skillPictureComponents[i].skillId = PlayerData.preferences.activeSkills[i];
				skillPictureComponents[i].InitSkill();
				
				skillsCountGoldComponents[i].gameObject.SetActive(true);
				// Passing false keeps the old number on screen so OnFifnishTradeOperation can
				// animate it.
				if (isNeedUpdateDigits == true)
				{
					skillsCountGoldComponents[i].number = PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[i]].itemsCount;
					skillsCountGoldComponents[i].Create();
				}
				
				// Restock stays available while the count is below MainCatalog.maxSkillsCount;
				// e.g. a maximum of 10 with 7 owned gives 3 and shows the button, while 10 owned
				// gives 0 and hides it.
				int maxForBuy = Mathf.Min((MainCatalog.maxSkillsCount - PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[i]].itemsCount), 5);
				if (maxForBuy > 0)
				{
					// Restock buttons are optional per slot, so each access is guarded.
					if (restockButtons != null && i < restockButtons.Length && restockButtons[i] != null) { restockButtons[i].SetActive(true); }
				}
				else
				{
					if (restockButtons != null && i < restockButtons.Length && restockButtons[i] != null) { restockButtons[i].SetActive(false); }
				}
			}
			else
			{
				skillPictureComponents[i].gameObject.SetActive(false);
				skillsCountGoldComponents[i].gameObject.SetActive(false);
				if (restockButtons != null && i < restockButtons.Length && restockButtons[i] != null) { restockButtons[i].SetActive(false); }
			}
		}
	}
	
	public void OnRestockClick(int skillIndex)
	{
		EquipmentData skillInfo = EquipmentData.DataForSkill(skillPictureComponents[skillIndex].skillId);
		// The price checks run first and open the matching not-enough dialog; buying happens only
		// when funds suffice and the count is still below the maximum.
		if (skillInfo.costType == EquipmentData.CostType.Crystals && PlayerData.preferences.crystallsCount < skillInfo.currentCost)
		{
			TradeOperation.ShowDialog_NotEnoughCrystals(skillInfo);
		}
		else if (skillInfo.costType == EquipmentData.CostType.Gold && PlayerData.preferences.goldCount < skillInfo.currentCost)
		{
			TradeOperation.ShowDialog_NotEnoughGold(skillInfo);
		}
		else if (PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[skillIndex]].itemsCount < MainCatalog.maxSkillsCount)
		{
			lastValues = GetCurrentSkillsCount();
			TradeOperation.RealizeBuyUpgrade(skillInfo, false, OnFifnishTradeOperation);
		}
	}
	
	public void OnFifnishTradeOperation()
	{
		SetSkillsData(false);
		
		int[] newValues = GetCurrentSkillsCount();
		// Only the first slot whose count changed is animated; the loop stops there.
		for (int i = 0; i < newValues.Length; i++)
		{
			if (lastValues[i] != newValues[i])
			{
				float startValue = lastValues[i];
				float endValue = newValues[i];
				int index = i;
				int lastUpdateValue = -1;
				
				// Duration is 0.2 s per item gained, e.g. 3 to 5 takes 0.4 s; the digits are
				// rebuilt only when the rounded value changes.
				Timer.Add(0.2f * (endValue - startValue), (animationTime) =>
				{
					if (skillsCountGoldComponents != null && skillsCountGoldComponents[index] != null)
					{
						int value = Mathf.RoundToInt(Mathf.Lerp(startValue, endValue, animationTime));
						
						if (lastUpdateValue != value)
						{
							lastUpdateValue = value;
							skillsCountGoldComponents[index].number = lastUpdateValue;
							skillsCountGoldComponents[index].Create();
						}
					}
				});
				break;
			}
		}
	}
	
	private int[] GetCurrentSkillsCount()
	{
		int[] result = new int[3];
		
		for (int i = 0; i < PlayerData.preferences.activeSkills.Length; i++)
		{
			if (PlayerData.preferences.activeSkills[i] != 0 &&
				 PlayerData.preferences.skillsInfo.ContainsKey(PlayerData.preferences.activeSkills[i]))
			{
				result[i] = PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[i]].itemsCount;
			}
			else
			{
				// Slots without a known skill read as 0.
				result[i] = 0;
			}
		}
		
		return result;
	}

	public void OpenSkillsMenuClick()
	{
		// In the guardians context the skill shop is requested by a message to the game activity
		// instead of being opened directly.
		if (isNeedExitFromGuardians)
		{
			GameActivity.SendMessageToGameActivity("on_exit_from_activity_layer", "go_to_skill_shop");
		}
		else
		{
			BaseMenu.Show<ShopSectionSkillsMenu>();
		}
	}
}
