using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The old menu system: an interface is a game object built once and registered under its name
/// with its callbacks; attaching shows it in a slot (a layer: 0 at the back), where it replaces
/// the interface that was there; detaching hides it. An interface is shown in one slot at most.
/// </summary>
public class MenuProcessor
{
	public delegate void CallBackDelegate();

	/// <summary>
	/// The slots of the main screens, from the back.
	/// </summary>
	public enum MenuLayer
	{
		BG = 0,
		LevelSprites = 1
	}

	private class MenuInterface
	{
		public GameObject menuObject;
		public CallBackDelegate onShow;
		public CallBackDelegate onHide;
		public CallBackDelegate onBack;
	}

	/// <summary>
	/// The names of the attached interfaces by slot; an empty slot holds null.
	/// </summary>
	public static List<string> attachedInterfaces = new List<string>();

	private static Dictionary<string, MenuInterface> registeredInterfaces = new Dictionary<string, MenuInterface>();

	/// <summary>
	/// The interface registered under this name, or null.
	/// </summary>
	public static GameObject GetInterface(string interfaceName)
	{
		MenuInterface menuInterface;
		return registeredInterfaces.TryGetValue(interfaceName, out menuInterface) ? menuInterface.menuObject : null;
	}

	/// <summary>
	/// Registers the interface under its object's name: onShow runs each time it is attached,
	/// onHide each time it is detached, onBack is its back action, and onResize runs now and
	/// whenever the screen size changes.
	/// </summary>
	public static void RegisterInterface(GameObject menuObject, CallBackDelegate onShow, CallBackDelegate onHide, CallBackDelegate onBack, CallBackDelegate onResize = null)
	{
		MenuInterface menuInterface = new MenuInterface();
		menuInterface.menuObject = menuObject;
		menuInterface.onShow = onShow;
		menuInterface.onHide = onHide;
		menuInterface.onBack = onBack;
		registeredInterfaces[menuObject.name] = menuInterface;
		if (onResize != null)
		{
			OnResize.AddTrackedObject(menuObject.transform, delegate (Transform objectTransform)
			{
				onResize();
			});
		}
	}

	/// <summary>
	/// The back action of the interface attached on top, or null.
	/// </summary>
	public static CallBackDelegate GetBackAction()
	{
		MenuInterface menuInterface;
		if (attachedInterfaces.Count == 0 || !registeredInterfaces.TryGetValue(attachedInterfaces[attachedInterfaces.Count - 1], out menuInterface))
		{
			return null;
		}
		return menuInterface.onBack;
	}

	public static void UnregisterInterface(string interfaceName)
	{
		registeredInterfaces.Remove(interfaceName);
		int slot = attachedInterfaces.IndexOf(interfaceName);
		if (slot >= 0)
		{
			attachedInterfaces[slot] = null;
			TrimSlots();
		}
	}

	public static void AttachInterface(MenuLayer layer, string interfaceName, bool isNeedDetachOthers)
	{
		AttachInterface((int)layer, interfaceName, isNeedDetachOthers);
	}

	/// <summary>
	/// Shows the interface in that slot, detaching the one there; with isNeedDetachOthers every
	/// other attached interface is detached too. One already attached stays where it is.
	/// </summary>
	public static void AttachInterface(int slot, string interfaceName, bool isNeedDetachOthers = false)
	{
		MenuInterface menuInterface;
		if (!registeredInterfaces.TryGetValue(interfaceName, out menuInterface) || menuInterface.menuObject == null)
		{
			Debug.LogError("MenuProcessor: no interface " + interfaceName);
			return;
		}
		if (isNeedDetachOthers)
		{
			foreach (string other in attachedInterfaces.ToArray())
			{
				if (other != null && other != interfaceName)
				{
					DetachInterface(other);
				}
			}
		}
		if (attachedInterfaces.Contains(interfaceName))
		{
			return;
		}
		if (slot < attachedInterfaces.Count && attachedInterfaces[slot] != null)
		{
			DetachInterface(attachedInterfaces[slot]);
		}
		while (attachedInterfaces.Count <= slot)
		{
			attachedInterfaces.Add(null);
		}
		attachedInterfaces[slot] = interfaceName;
		menuInterface.menuObject.SetActive(true);
		if (menuInterface.onShow != null)
		{
			menuInterface.onShow();
		}
	}

	public static void DetachInterface(string interfaceName)
	{
		int slot = attachedInterfaces.IndexOf(interfaceName);
		if (slot < 0)
		{
			return;
		}
		attachedInterfaces[slot] = null;
		TrimSlots();
		MenuInterface menuInterface;
		if (registeredInterfaces.TryGetValue(interfaceName, out menuInterface))
		{
			if (menuInterface.menuObject != null)
			{
				menuInterface.menuObject.SetActive(false);
			}
			if (menuInterface.onHide != null)
			{
				menuInterface.onHide();
			}
		}
	}

	/// <summary>
	/// Empty slots at the top are dropped, so attaching at attachedInterfaces.Count puts an
	/// interface over all the others.
	/// </summary>
	private static void TrimSlots()
	{
		while (attachedInterfaces.Count > 0 && attachedInterfaces[attachedInterfaces.Count - 1] == null)
		{
			attachedInterfaces.RemoveAt(attachedInterfaces.Count - 1);
		}
	}
}
