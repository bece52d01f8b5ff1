using UnityEngine;

/// <summary>
/// Each constructor fills a different subset of fields. Fields it skips stay null, and size and row
/// stay -1 unless the six-argument form sets them.
/// </summary>
public class ElementData
{
	public string img_big;
	public string img_small;
	public string icon;
	public string desc;
	public int cost;

	public int size = -1;
	public int row = -1;

	public ElementData(string _icon, string _desc, int _cost)
	{
		icon = _icon;
		desc = _desc;
		cost = _cost;
	}

	public ElementData(string _img_small, string _img_big, string _desc, int _cost)
	{
		img_small = _img_small;
		img_big = _img_big;
		desc = _desc;
		cost = _cost;
	}
	public ElementData(string _img, string _icon, string _desc, int _size, int _row, int _cost)
	{
		img_big = _img;
		icon = _icon;
		desc = _desc;
		size = _size;
		row = _row;
		cost = _cost;
	}
}
