/*
 * Fills one chest reward entry: SetNumber pushes an amount into the digit display and rebuilds it,
 * while SetSkill and ShowSkill set up and toggle the optional skill picture and do nothing when it
 * is not assigned.
 */
using UnityEngine;

public class ChestAwardComponent : MonoBehaviour
{
	public GoldDigitsComponent digit;
	public RectTransform controlRect;
	public SkillPictureComponent skillPicture;
	
	public Vector3 endPosition = Vector3.zero;
	public bool isNeedShowOnFly = false;
	
	public void SetNumber(int number)
	{
		digit.number = number;
		digit.Create();
	}

	public void SetSkill(int skillId)
	{
		if (skillPicture != null)
		{
			skillPicture.skillId = skillId;
			skillPicture.InitSkill();
		}
	}

	public void ShowSkill(bool show = true)
	{
		if (skillPicture != null && show != skillPicture.gameObject.activeSelf)
		{
			skillPicture.gameObject.SetActive(show);
		}
	}
}
