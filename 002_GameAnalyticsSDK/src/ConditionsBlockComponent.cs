/*
 * Renders quest condition rows from a dictionary: every row is hidden first, then each condition
 * fills a row with its localized description, a green or red state, a find button when unmet and
 * not a skill, and a progress bar. Non-skill conditions whose fill count is above the stored
 * animation state animate from that state and save the new count when the animation ends, so the
 * same gain is animated once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConditionsBlockComponent : MonoBehaviour
{
	public ProgressBar[] questProgressBars;
	public Text[] questDescriptions;
	public GameObject[] questCompleteImages;
	public GameObject[] questNotCompleteImages;
	public RectTransform[] questParentTransforms;
	public GameObject[] findButtons;
	
	public void UpdateConditionsListText(Dictionary<string, MapCatalog.Condition> conditions, bool isAllQuestsComplete)
	{
		if (conditions != null && conditions.Count > 0)
		{
			// Keys are copied to an array so each row can be paired with a key by position.
			string[] conditionsKeys = new string[conditions.Keys.Count];
			int i = 0;
			foreach (string conditionKey in conditions.Keys)
			{
				conditionsKeys[i] = conditionKey;
				i++;
			}
			i = 0;
			for (; i < questProgressBars.Length; i++)
			{
				questProgressBars[i].gameObject.SetActive(false);
				questProgressBars[i].effector_transform.gameObject.SetActive(false);
				questDescriptions[i].gameObject.SetActive(false);
				questCompleteImages[i].SetActive(false);
				questNotCompleteImages[i].SetActive(false);
				findButtons[i].SetActive(false);
			}
			for (int j = 0; j < conditions.Count && j < questDescriptions.Length; j++)
			{
				// A single condition is shifted to row 1, leaving row 0 hidden; this reads index
				// j+1, so the row arrays need at least two slots in that case.
				i = conditions.Count >= 2 ? j : j + 1;
				questDescriptions[i].gameObject.SetActive(true);
				questCompleteImages[i].SetActive(true);
				questNotCompleteImages[i].SetActive(true);
				// When all quests are complete the bars stay hidden, though their values are still
				// set below.
				if (!isAllQuestsComplete)
				{
					questProgressBars[i].gameObject.SetActive(true);
					questProgressBars[i].effector_transform.gameObject.SetActive(true);
				}

				string key = conditionsKeys[j];
				questDescriptions[i].text = conditions[key].ConditionLocalizedDescription();
				if (conditions[key].IsSatisfied(key))
				{
					questCompleteImages[i].SetActive(true);
					questNotCompleteImages[i].SetActive(false);
					questDescriptions[i].color = new Color(0.21568628f, 0.67058825f, 0.21568628f);
				}
				else
				{
					questCompleteImages[i].SetActive(false);
					questNotCompleteImages[i].SetActive(true);
					questDescriptions[i].color = Color.red;
					if (!conditions[key].id.StartsWith("Skill"))
					{
						findButtons[i].SetActive(true);
					}
				}
				
				float fillCount = conditions[key].GetFillCount();
				float needCount = conditions[key].GetNeedCount();

				if (!conditions[key].id.StartsWith("Skill"))
				{
					float animState = conditions[key].GetProgressAnimState();
					if (fillCount > animState)
					{
						// Example: stored state 2, fill 5, need 10 starts the bar at 0.2 and
						// animates to 0.5 over 1.5 seconds with label 5/10.
						questProgressBars[i].currentProgressValue = animState / needCount;
						questProgressBars[i].SetProgressValueWithAnimation(fillCount / needCount, 1.5f,
							fillCount + "/" + needCount, () =>
							{
								// The lambda captures this iteration's key and fillCount, so the
								// saved state belongs to this row's condition.
								PlayerData.preferences.mapProgressAnimationState[conditions[key].id] = (int)fillCount;
								PlayerData.preferences.MapProgressAnimationStateSave();
							});
					}
					else
					{
						questProgressBars[i].SetProgressValue(fillCount / needCount, fillCount + "/" + needCount);
					}
				}
				else
				{
					questProgressBars[i].SetProgressValue(fillCount / needCount, fillCount + "/" + needCount);
				}
			}
		}
	}
}
