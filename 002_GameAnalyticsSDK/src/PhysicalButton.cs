/*
 * Makes a UI object clickable through a 2D box collider and raises onPointerClick when a pointer
 * clicks it. The collider is added in Start and follows the RectTransform's size each frame only
 * while isSizeSet is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class PhysicalButton : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onPointerClick;

    private BoxCollider2D b_cl;
    private RectTransform rt;
    public bool isSizeSet;
    
	void Start()
	{
        // Added at runtime, so the object must not already carry a BoxCollider2D from the prefab.
        b_cl = gameObject.AddComponent<BoxCollider2D>();
        rt = gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        if (isSizeSet)
        {
            // Follows size changes only. While isSizeSet is false, the collider keeps its default
            // size.
            b_cl.size = rt.rect.size;
        }
    }

    public void OnButtonClick()
    {
        Debug.Log("Clicked Button");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("pointer click");
        if (onPointerClick != null)
        {
            onPointerClick.Invoke();
        }
    }

    public void Event()
    {
        Debug.Log("event called");
    }
    
}
