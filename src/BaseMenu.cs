using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu is one screen: the set of layers that its OnShow shows. Menus are kept on a stack; the
/// back action goes to the layer that handles it, else to the old menus' interface on top, else
/// back one menu. Opening a menu hides the shown hidable layers that it does not show itself.
/// </summary>
public class BaseMenu
{
	/// <summary>
	/// The image loaders that a menu opened with the loader waits for.
	/// </summary>
	public class LoadingPool
	{
		private List<ImageLoader> loaders = new List<ImageLoader>();

		public void AddImageLoadersFrom(GameObject root)
		{
			loaders.AddRange(root.GetComponentsInChildren<ImageLoader>());
		}

		public bool IsLoaded()
		{
			return loaders.TrueForAll((ImageLoader loader) => loader == null || loader.isLoaded);
		}
	}

	public static BaseMenu current_menu = null;

	private static List<BaseMenu> stack = new List<BaseMenu>();

	/// <summary>
	/// The layers shown while a menu opens; null between openings.
	/// </summary>
	private static List<BaseLayer> opening_layers = null;

	public LoadingPool loading_pool = null;

	public static MonoBehaviour instanceForCoroutine
	{
		get { return BaseComponentClass.instanceForCoroutine; }
	}

	/// <summary>
	/// Shows the menu's layers.
	/// </summary>
	protected virtual void OnShow()
	{
	}

	public static T Show<T>() where T : BaseMenu, new()
	{
		T menu = new T();
		stack.Add(menu);
		Open(menu);
		return menu;
	}

	/// <summary>
	/// Opens the menu as the first of a new stack, so there is no menu to go back to.
	/// </summary>
	public static T ShowGround<T>() where T : BaseMenu, new()
	{
		ClearStack();
		return Show<T>();
	}

	/// <summary>
	/// Shows the loader, then the menu, and keeps the loader over it until all its layers and the
	/// images in its loading pool are loaded; then onShowed runs.
	/// </summary>
	public static void AsyncShowWithLoader<T>(string loaderSceneName, Action onShowed = null) where T : BaseMenu, new()
	{
		ShowGround<LoadingMenuUI>();
		instanceForCoroutine.StartCoroutine(ShowAfterLoader<T>(onShowed));
	}

	private static IEnumerator ShowAfterLoader<T>(Action onShowed) where T : BaseMenu, new()
	{
		yield return null;
		T menu = new T();
		menu.loading_pool = new LoadingPool();
		ClearStack();
		stack.Add(menu);
		Open(menu);
		BaseLayer.Show<WaitAsyncOperationLayer>();
		while (!menu.loading_pool.IsLoaded() || !AreShownLayersLoaded())
		{
			yield return null;
		}
		menu.loading_pool = null;
		WaitAsyncOperationLayer.HideIfExist();
		if (onShowed != null)
		{
			onShowed();
		}
	}

	private static bool AreShownLayersLoaded()
	{
		foreach (BaseLayer layer in BaseLayer.registered_layers.Values)
		{
			if (BaseLayer.IsDisplayed(layer) && !layer.is_loaded)
			{
				return false;
			}
		}
		return true;
	}

	public static void ClearStack()
	{
		stack.Clear();
	}

	public static bool IsBackactionAvailable()
	{
		return BaseLayer.BackHandleLayer() != null || MenuProcessor.GetBackAction() != null || stack.Count > 1;
	}

	public static void BackActionApply()
	{
		BaseLayer layer = BaseLayer.BackHandleLayer();
		if (layer != null && layer.OnBackActionApply())
		{
			return;
		}
		MenuProcessor.CallBackDelegate onBack = MenuProcessor.GetBackAction();
		if (onBack != null)
		{
			onBack();
			return;
		}
		if (stack.Count > 1)
		{
			stack.RemoveAt(stack.Count - 1);
			Open(stack[stack.Count - 1]);
		}
	}

	public static void OnLayerShown(BaseLayer layer)
	{
		if (opening_layers != null)
		{
			opening_layers.Add(layer);
		}
	}

	private static void Open(BaseMenu menu)
	{
		List<BaseLayer> shown_before = new List<BaseLayer>();
		foreach (BaseLayer layer in BaseLayer.registered_layers.Values)
		{
			if (BaseLayer.IsDisplayed(layer) && layer.is_hidable)
			{
				shown_before.Add(layer);
			}
		}
		current_menu = menu;
		opening_layers = new List<BaseLayer>();
		menu.OnShow();
		List<BaseLayer> shown_now = opening_layers;
		opening_layers = null;
		foreach (BaseLayer layer in shown_before)
		{
			if (!shown_now.Contains(layer))
			{
				layer.Hide();
			}
		}
	}
}
