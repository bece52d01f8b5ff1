using UnityEngine;

/// <summary>
/// Shows the lower part of its renderer's sprite, the share set by SetUVSlice (the refill of a map
/// point): the renderer's own material cuts the sprite at that height (shader value "_Slice").
/// </summary>
public class UVSlice : MonoBehaviour
{
	public float slice = 1f;

	public void SetUVSlice(float part)
	{
		slice = Mathf.Clamp01(part);
		GetComponent<Renderer>().material.SetFloat("_Slice", slice);
	}
}
