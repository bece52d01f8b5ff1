using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pointer for the old sprite interface. clickInfo follows the pointer (the mouse or the first
/// touch) frame by frame: where it is, how far it has moved since it was pressed, and how fast it
/// moves. Buttons are objects with a collider and a handler in registeredButtons under the object's
/// name (MakeButton); the MouseInput component on a button hands the pointer's press and release
/// over it to the handler.
/// </summary>
public class MouseInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public enum MouseState
	{
		/// <summary>
		/// Released away from the button that was pressed.
		/// </summary>
		None,
		ButtonDown,
		/// <summary>
		/// Released over the button that was pressed: a click.
		/// </summary>
		ButtonUp
	}

	public delegate void ButtonClickDelegate(GameObject clickedObject, MouseState currentMouseState);

	public class ClickInfo
	{
		public float curentMousePositionX;
		public float curentMousePositionY;
		/// <summary>
		/// The pointer's move since it was pressed, in pixels.
		/// </summary>
		public float deltaClickMousePositionX;
		public float deltaClickMousePositionY;
		/// <summary>
		/// The pointer's recent move a frame, in pixels, smoothed over the last frames.
		/// </summary>
		public float averageDeltaX;
		public float averageDeltaY;

		public bool isPressed;
		public float clickPositionX;
		public float clickPositionY;

		public void Press(Vector2 position)
		{
			isPressed = true;
			clickPositionX = curentMousePositionX = position.x;
			clickPositionY = curentMousePositionY = position.y;
			deltaClickMousePositionX = deltaClickMousePositionY = 0f;
			averageDeltaX = averageDeltaY = 0f;
		}
	}

	private static Dictionary<string, ButtonClickDelegate> buttons = new Dictionary<string, ButtonClickDelegate>();
	private static ClickInfo[] pointers = new ClickInfo[] { new ClickInfo() };
	private static int updatedFrame = -1;

	/// <summary>
	/// The click handlers by the name of the button's object.
	/// </summary>
	public static Dictionary<string, ButtonClickDelegate> registeredButtons
	{
		get { return buttons; }
	}

	/// <summary>
	/// The pointer's state in this frame; [0] is the mouse or the first touch.
	/// </summary>
	public static ClickInfo[] clickInfo
	{
		get
		{
			if (updatedFrame != Time.frameCount)
			{
				updatedFrame = Time.frameCount;
				FollowPointer(pointers[0]);
			}
			return pointers;
		}
	}

	private static void FollowPointer(ClickInfo info)
	{
		Vector3 position = Input.mousePosition;
		bool pressed = Input.GetMouseButton(0);
		if (pressed && !info.isPressed)
		{
			info.Press(position);
			return;
		}
		info.isPressed = pressed;
		float dx = position.x - info.curentMousePositionX;
		float dy = position.y - info.curentMousePositionY;
		info.curentMousePositionX = position.x;
		info.curentMousePositionY = position.y;
		if (pressed)
		{
			info.deltaClickMousePositionX = position.x - info.clickPositionX;
			info.deltaClickMousePositionY = position.y - info.clickPositionY;
			info.averageDeltaX = Mathf.Lerp(info.averageDeltaX, dx, 0.5f);
			info.averageDeltaY = Mathf.Lerp(info.averageDeltaY, dy, 0.5f);
		}
	}

	/// <summary>
	/// Makes the object a button of that size (in its own units, about its position) whose
	/// presses and releases go to onClick.
	/// </summary>
	public static void MakeButton(GameObject buttonObject, float width, float height, ButtonClickDelegate onClick)
	{
		BoxCollider box = buttonObject.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = buttonObject.AddComponent<BoxCollider>();
		}
		box.size = new Vector3(width, height, 0.1f);
		registeredButtons[buttonObject.name] = onClick;
		if (buttonObject.GetComponent<MouseInput>() == null)
		{
			buttonObject.AddComponent<MouseInput>();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		clickInfo[0].Press(eventData.position);
		Send(MouseState.ButtonDown);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		ClickInfo info = clickInfo[0];
		info.isPressed = false;
		// The object the pointer is over when released; none known counts as this button.
		GameObject over = eventData.pointerEnter;
		bool isOverButton = over == null || over.transform.IsChildOf(transform);
		Send(isOverButton ? MouseState.ButtonUp : MouseState.None);
	}

	private void Send(MouseState state)
	{
		ButtonClickDelegate handler;
		Collider box = GetComponent<Collider>();
		if ((box == null || box.enabled) && registeredButtons.TryGetValue(gameObject.name, out handler) && handler != null)
		{
			handler(gameObject, state);
		}
	}
}
