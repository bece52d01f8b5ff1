using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the pointer events of its object to a handler set from code.
/// </summary>
public class ExtEvents : MonoBehaviour, IPointerDownHandler
{
	public Action<PointerEventData> onPointerDown;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPointerDown != null)
		{
			onPointerDown(eventData);
		}
	}
}
