using UnityEngine;

/// <summary>
/// Shows its objects one at a time, each for swap_time seconds, in turn (a button that shows its
/// price, then its caption, and so on).
/// </summary>
public class ObjectsTimeSwap : MonoBehaviour
{
	public GameObject[] objects;
	public float swap_time = 2f;
	public bool is_playing = false;

	private bool is_loop = false;
	private int current_index = 0;
	private float tm = 0f;

	/// <summary>
	/// Shows the object at startIndex and swaps on from there; without loop it stops at the last
	/// object.
	/// </summary>
	public void Play(bool loop, int startIndex)
	{
		is_loop = loop;
		tm = 0f;
		is_playing = objects.Length > 0;
		if (is_playing)
		{
			ShowObject(Mathf.Clamp(startIndex, 0, objects.Length - 1));
		}
	}

	private void Update()
	{
		if (!is_playing)
		{
			return;
		}
		tm += Time.deltaTime;
		if (tm < swap_time)
		{
			return;
		}
		tm -= swap_time;
		if (current_index + 1 < objects.Length)
		{
			ShowObject(current_index + 1);
		}
		else if (is_loop)
		{
			ShowObject(0);
		}
		else
		{
			is_playing = false;
		}
	}

	private void ShowObject(int index)
	{
		current_index = index;
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(i == index);
		}
	}
}
