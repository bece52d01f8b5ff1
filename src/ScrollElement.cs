using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One row or cell of a ScrollComponent. Its prefab is named after its class.
/// </summary>
public class ScrollElement : BaseComponent, IPointerDownHandler
{
	public RectTransform rtransform
	{
		get { return GetComponent<RectTransform>(); }
	}

	public Button button
	{
		get { return GetComponent<Button>(); }
	}

	/// <summary>
	/// Takes the scroll's row height instead of the element's own height.
	/// </summary>
	public bool is_unify_size = false;
	/// <summary>
	/// How many columns the element spans.
	/// </summary>
	public float unify_size_scaler = 1f;
	/// <summary>
	/// Below zero the element wraps with the columns; otherwise a larger row starts a new row.
	/// </summary>
	public int row = -1;
	public int virtual_idx = -1;
	public Vector2 current_size;

	public ScrollComponent owner;
	public Action<ScrollElement, PointerEventData> onPointerDown;

	public static ScrollElement Create(string prefabName)
	{
		GameObject element = Instantiate(Resources.Load<GameObject>("Prefabs/ScrollElements/" + prefabName));
		return element.GetComponent(Type.GetType(prefabName)) as ScrollElement;
	}

	public void SetSize(Vector2 size)
	{
		current_size = size;
		rtransform.sizeDelta = size;
		Resize();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPointerDown != null)
		{
			onPointerDown(this, eventData);
		}
	}
}
