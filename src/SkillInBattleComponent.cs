using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skill button of the battle's skills bar (ActiveSkillsComponent): the card's picture and how
/// many are left, greyed out while the card cannot be played, and enlarged while it is played.
/// </summary>
public class SkillInBattleComponent : MonoBehaviour
{
	public int skillId;
	public SkillPictureComponent skillPicture;
	public Text countText;
	public Button button;

	private const float increasedScale = 1.2f;
	private const float resizeTime = 0.2f;
	private static readonly Color lockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private TimerUnit resizeTimer;

	public void UpdateImages()
	{
		skillPicture.skillId = skillId;
		skillPicture.InitSkill();
		if (countText != null)
		{
			countText.text = GetSkill() != null ? GetSkill().skillsCount.ToString() : string.Empty;
		}
	}

	public void ResetSkillsSize()
	{
		Timer.Stop(ref resizeTimer);
		transform.localScale = Vector3.one;
	}

	public void SetAccesStatus(bool isAccessible, int slotIndex)
	{
		if (button != null)
		{
			button.interactable = isAccessible;
		}
		if (skillPicture.skillImage != null)
		{
			skillPicture.skillImage.SetImageColor(isAccessible ? Color.white : lockedColor);
		}
	}

	/// <summary>
	/// The card is played: the button grows.
	/// </summary>
	public void IncreaseSkill()
	{
		Resize(increasedScale);
	}

	/// <summary>
	/// The card is taken back: the button shrinks to its size.
	/// </summary>
	public void DecreaseSkill()
	{
		Resize(1f);
		UpdateImages();
	}

	private void Resize(float targetScale)
	{
		Timer.Stop(ref resizeTimer);
		float startScale = transform.localScale.x;
		resizeTimer = Timer.Add(resizeTime, delegate (float animationTime) {
			if (this != null)
			{
				transform.localScale = Vector3.one * Mathf.SmoothStep(startScale, targetScale, animationTime);
			}
		}, delegate {
			resizeTimer = null;
		});
	}

	private BaseSkill GetSkill()
	{
		if (Battle.currentBattle == null)
		{
			return null;
		}
		foreach (BaseSkill skill in Battle.currentBattle.player.activeSkills)
		{
			if ((int)skill.skillId == skillId)
			{
				return skill;
			}
		}
		return null;
	}
}
