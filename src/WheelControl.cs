using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prize wheel of the random battle grid (its children Wheel, with one Prize_N per prize, and
/// Arm). Pulling the arm far enough spins the wheel, several turns, to stop on the prize asked.
/// </summary>
public class WheelControl : MonoBehaviour
{
	public AudioSource rotateSound;

	/// <summary>
	/// Set while the wheel spins; cleared, the spin stops where it is.
	/// </summary>
	public bool isNeedRotate;

	/// <summary>
	/// How far the arm is pulled, 0 to 1; a pull of spinArmPosition or more spins the wheel.
	/// </summary>
	public float armPosition;

	private const float spinArmPosition = 0.5f;
	private const float maxArmAngle = 60f;
	private const int spinTurns = 3;
	private const float spinTime = 4f;

	private List<RandomBattleGridLayer.AwardConstruct> awards = new List<RandomBattleGridLayer.AwardConstruct>();
	private Transform wheel;
	private Transform arm;

	void Awake()
	{
		wheel = transform.Find("Wheel");
		arm = transform.Find("Arm");
	}

	/// <summary>
	/// One segment per prize, the first at the top, going clockwise.
	/// </summary>
	public void CreateAwards(List<RandomBattleGridLayer.AwardConstruct> awardsData)
	{
		awards = new List<RandomBattleGridLayer.AwardConstruct>(awardsData);
		for (int i = 0; i < awards.Count; i++)
		{
			Transform prize = wheel.Find("Prize_" + i);
			prize.localEulerAngles = new Vector3(0f, 0f, -GetPrizeAngle(i));
			TextMesh countLabel = prize.GetComponent<TextMesh>();
			countLabel.text = awards[i].count.ToString();
		}
	}

	/// <summary>
	/// The wheel angle that puts the prize at the top.
	/// </summary>
	private float GetPrizeAngle(int prizeIndex)
	{
		return awards.Count == 0 ? 0f : 360f / awards.Count * prizeIndex;
	}

	public void SetWheelAngle(Vector3 angles)
	{
		if (!isNeedRotate)
		{
			wheel.localEulerAngles = angles;
		}
	}

	public void SetWheelToInitialPosition()
	{
		isNeedRotate = false;
		wheel.localEulerAngles = Vector3.zero;
	}

	public void SetToTargetPrize(int prizeIndex)
	{
		isNeedRotate = false;
		wheel.localEulerAngles = new Vector3(0f, 0f, GetPrizeAngle(prizeIndex));
	}

	public void SetArmPosition(float position)
	{
		armPosition = Mathf.Clamp01(position);
		arm.localEulerAngles = new Vector3(0f, 0f, -maxArmAngle * armPosition);
	}

	/// <summary>
	/// The arm is let go: a full enough pull spins the wheel onto the prize and onStop runs when it
	/// stops; else nothing spins. Either way the arm springs back. Returns whether it spins.
	/// </summary>
	public bool OnDragArm(int prizeIndex, Action onStop)
	{
		bool isSpin = armPosition >= spinArmPosition && !isNeedRotate;
		SetArmPosition(0f);
		if (!isSpin)
		{
			return false;
		}

		isNeedRotate = true;
		rotateSound.Play();
		float startAngle = wheel.localEulerAngles.z;
		float endAngle = GetPrizeAngle(prizeIndex) + 360f * spinTurns;
		if (endAngle - startAngle < 360f)
		{
			endAngle += 360f;
		}
		Timer.Add(spinTime, delegate (float animationTime) {
			if (this != null && isNeedRotate)
			{
				// Slows down toward the end: 1 - (1 - t)^2.
				float eased = 1f - (1f - animationTime) * (1f - animationTime);
				wheel.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(startAngle, endAngle, eased));
			}
		}, delegate {
			if (this == null)
			{
				return;
			}
			rotateSound.Stop();
			if (isNeedRotate)
			{
				wheel.localEulerAngles = new Vector3(0f, 0f, GetPrizeAngle(prizeIndex));
				isNeedRotate = false;
				if (onStop != null)
				{
					onStop();
				}
			}
		});
		return true;
	}
}
