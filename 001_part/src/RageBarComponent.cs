/*
 * Draws a horizontal row of UI cells that fill from left to right to show a clamped rage value.
 * CreateCells builds the cells and records the inner fill rectangle of each one. UpdateRage scales
 * those rectangles to match currentRageCount. SetRageValue clamps a new target and animates
 * currentRageCount toward it from a timer callback that calls UpdateRage. UpdateRage does nothing
 * until CreateCells has filled cellTransforms.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RageBarComponent : MonoBehaviour
{
	/// <summary>
	/// Displayed value read by UpdateRage; SetRageValue's animation moves it between the previous
	/// and new targets.
	/// </summary>
	public float currentRageCount;

	public GameObject[] cellObjects;

	public RectTransform[] cellTransforms;

	private float lastRageCount;

	/// <summary>
	/// Latest target of SetRageValue; lastRageCount holds the one before it.
	/// </summary>
	private float playerRageCount;

	/// <summary>
	/// UpdateRage loops over cellCount, so it must still match the arrays built by CreateCells.
	/// </summary>
	public int cellCount = 12;

	public float sizeMultiplier = 1f;

	/// <summary>
	/// CreateCells overwrites this with cellCount * 10, so afterwards each cell holds 10 rage.
	/// </summary>
	public float maxRageCount = 120f;

	public void CreateCells()
	{
		// Existing cells are destroyed first so that repeated calls don't stack rows.
		this.DeleteCells();
		this.cellObjects = new GameObject[this.cellCount];
		this.cellTransforms = new RectTransform[this.cellCount];
		this.maxRageCount = (float)(this.cellCount * 10);
		for (int i = 0; i < this.cellCount; i++)
		{
			this.cellObjects[i] = this.CreateCell();
			RectTransform rectTransform = (RectTransform)this.cellObjects[i].transform;
			rectTransform.SetParent(base.transform, false);
			// Cells are 20 wide and placed 23 apart, both times sizeMultiplier, which leaves a
			// 3-unit gap; at multiplier 1, cell 4 sits at x = 92.
			rectTransform.anchoredPosition = new Vector2(0f + 23f * this.sizeMultiplier * i, 0f);
			RectTransform[] componentsInChildren = this.cellObjects[i].GetComponentsInChildren<RectTransform>();
			// Index 0 is the cell's own RectTransform; index 1 is the Background child created
			// first in CreateCell, and that is the part UpdateRage scales.
			this.cellTransforms[i] = componentsInChildren[1];
		}
	}

	private GameObject CreateCell()
	{
		GameObject cellObject = new GameObject("RageCell");
		RectTransform cellRect = cellObject.AddComponent<RectTransform>();
		cellRect.sizeDelta = new Vector2(20f * this.sizeMultiplier, 35f * this.sizeMultiplier);
		GameObject backgroundObject = new GameObject("Background");
		RectTransform backgroundRect = backgroundObject.AddComponent<RectTransform>();
		backgroundRect.SetParent(cellObject.transform, false);
		// The left-edge pivot makes x-scaling shrink the fill toward the left, so a partial cell
		// fills from left to right.
		backgroundRect.pivot = new Vector2(0f, 0.5f);
		backgroundRect.anchorMin = new Vector2(0f, 0f);
		backgroundRect.anchorMax = new Vector2(1f, 1f);
		// With stretched anchors and the left pivot, sizeDelta -8 and x offset 4 inset the fill by
		// 4 units on every side.
		backgroundRect.sizeDelta = new Vector2(-8f, -8f);
		backgroundRect.anchoredPosition = new Vector2(4f, 0f);
		Image backgroundImage = backgroundObject.AddComponent<Image>();
		backgroundImage.color = new Color(0.64705884f, 0f, 0.74509805f);
		GameObject borderObject = new GameObject("Border");
		RectTransform borderRect = borderObject.AddComponent<RectTransform>();
		borderRect.SetParent(cellObject.transform, false);
		borderRect.anchorMin = new Vector2(0f, 0f);
		borderRect.anchorMax = new Vector2(1f, 1f);
		borderRect.sizeDelta = new Vector2(0f, 0f);
		borderRect.anchoredPosition = new Vector2(0f, 0f);
		Image borderImage = borderObject.AddComponent<Image>();
		borderImage.sprite = Resources.Load<Sprite>("Images/bg/button_border_thin");
		// Only the frame of the sliced sprite is drawn, so the fill stays visible inside it.
		borderImage.fillCenter = false;
		borderImage.type = Image.Type.Sliced;
		return cellObject;
	}

	public void DeleteCells()
	{
		if (this.cellObjects != null)
		{
			for (int i = 0; i < this.cellObjects.Length; i++)
			{
				UnityEngine.Object.DestroyImmediate(this.cellObjects[i]);
			}
		}
	}

	public void UpdateRage()
	{
		if (this.cellTransforms != null && this.cellTransforms.Length > 0)
		{
			// Example: max 120 over 12 cells gives 10 per cell, so a value of 35 fills cells 0–2,
			// half-fills cell 3 and leaves the rest at scale 0.
			float ragePerCell = this.maxRageCount / this.cellCount;
			for (int i = 0; i < this.cellCount; i++)
			{
				float cellFill = Mathf.Max(Mathf.Min((this.currentRageCount - ragePerCell * i) / ragePerCell, 1f), 0f);
				this.cellTransforms[i].localScale = new Vector3(cellFill, 1f, 1f);
			}
		}
	}

	public void SetRageValue(float newRageValue)
	{
		// Out-of-range input is clamped; with 12 cells, 200 becomes 120 and -5 becomes 0.
		newRageValue = Mathf.Max(Mathf.Min(newRageValue, this.maxRageCount), 0f);
		// The animation starts from the previous target, not from the value currently shown.
		this.lastRageCount = this.playerRageCount;
		this.playerRageCount = newRageValue;
		// Over 0.25 s the callback interpolates between the two targets and redraws; Lerp clamps
		// animationTime to [0, 1].
		Timer.Add(0.25f, delegate(float animationTime)
		{
			this.currentRageCount = Mathf.Lerp(this.lastRageCount, this.playerRageCount, animationTime);
			this.UpdateRage();
		}, null);
	}
}
