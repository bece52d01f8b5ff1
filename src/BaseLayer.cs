using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen part. Each layer is made once from its prefab ("Prefabs/Layers/" + class name) under
/// the main canvas, registered by type, and Init runs on its first Show; every Show then runs
/// OnShow. Layers are ordered on the canvas by depth_level, the highest on top.
/// </summary>
public class BaseLayer : MonoBehaviour
{
	public static Dictionary<Type, BaseLayer> registered_layers = new Dictionary<Type, BaseLayer>();

	/// <summary>
	/// Called whenever the set of layers that handle the back action changes.
	/// </summary>
	public static Action back_handlers_changing_delegate;

	private static List<BaseLayer> back_handlers = new List<BaseLayer>();

	public int depth_level = 0;

	/// <summary>
	/// False while the layer still builds its content; BaseMenu.AsyncShowWithLoader keeps the
	/// loader up until every shown layer is loaded.
	/// </summary>
	public bool is_loaded = true;

	/// <summary>
	/// A hidable layer is hidden when a menu that does not show it opens.
	/// </summary>
	public bool is_hidable = true;

	private bool is_displayed = false;

	public static RectTransform mainCanvas
	{
		get { return MetaMenu.canvasRect; }
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnResize()
	{
	}

	protected virtual void OnFinishHiding()
	{
	}

	/// <summary>
	/// Answers the back action when this layer handles it (see HandleBackAction); false passes the
	/// back action on to the menu.
	/// </summary>
	public virtual bool OnBackActionApply()
	{
		return false;
	}

	public static T Show<T>() where T : BaseLayer
	{
		T layer = null;
		if (registered_layers.ContainsKey(typeof(T)) && registered_layers[typeof(T)] != null)
		{
			layer = (T)registered_layers[typeof(T)];
		}
		else
		{
			GameObject layerObject = Instantiate(Resources.Load<GameObject>("Prefabs/Layers/" + typeof(T).Name));
			layerObject.transform.SetParent(mainCanvas, false);
			layerObject.name = typeof(T).Name;
			layer = layerObject.GetComponent<T>();
			registered_layers[typeof(T)] = layer;
			layer.Init();
		}
		layer.ShowLayer();
		return layer;
	}

	private void ShowLayer()
	{
		is_displayed = true;
		gameObject.SetActive(true);
		// The layers above this one by depth stay above it.
		int index = 0;
		foreach (Transform sibling in transform.parent)
		{
			BaseLayer other = sibling.GetComponent<BaseLayer>();
			if (sibling != transform && (other == null || other.depth_level <= depth_level))
			{
				index++;
			}
		}
		transform.SetSiblingIndex(index);
		BaseMenu.OnLayerShown(this);
		OnShow();
		NotifyBackHandlers();
	}

	public void Hide()
	{
		if (!is_displayed)
		{
			return;
		}
		is_displayed = false;
		gameObject.SetActive(false);
		NotifyBackHandlers();
		OnFinishHiding();
	}

	private void NotifyBackHandlers()
	{
		if (back_handlers.Contains(this) && back_handlers_changing_delegate != null)
		{
			back_handlers_changing_delegate();
		}
	}

	public static bool IsDisplayed<T>() where T : BaseLayer
	{
		return registered_layers.ContainsKey(typeof(T)) && IsDisplayed(registered_layers[typeof(T)]);
	}

	public static bool IsDisplayed(BaseLayer layer)
	{
		return layer != null && layer.is_displayed;
	}

	/// <summary>
	/// Makes this layer take the back action whenever it is shown; the last one to ask takes it
	/// first.
	/// </summary>
	public void HandleBackAction()
	{
		back_handlers.Remove(this);
		back_handlers.Add(this);
		NotifyBackHandlers();
	}

	/// <summary>
	/// The shown layer that takes the back action: the highest by depth, then the last to ask.
	/// </summary>
	public static BaseLayer BackHandleLayer()
	{
		BaseLayer result = null;
		for (int i = 0; i < back_handlers.Count; i++)
		{
			if (IsDisplayed(back_handlers[i]) && (result == null || back_handlers[i].depth_level >= result.depth_level))
			{
				result = back_handlers[i];
			}
		}
		return result;
	}

	/// <summary>
	/// The value for this screen's aspect: at4x3 on a 4:3 screen, at16x9 on a 16:9 one, and in
	/// between for the aspects between.
	/// </summary>
	public static float GetValByAspect(float at4x3, float at16x9)
	{
		return Mathf.Lerp(at4x3, at16x9, (MetaMenu.aspect_ratio_k - 1f) / 0.25f);
	}

	public static void ResizeDisplayed()
	{
		foreach (BaseLayer layer in new List<BaseLayer>(registered_layers.Values))
		{
			if (IsDisplayed(layer))
			{
				layer.OnResize();
			}
		}
	}

	public void MakeLayerLoaded()
	{
		is_loaded = true;
	}

	/// <summary>
	/// Adds the component from its prefab ("Prefabs/Components/" + class name) to this layer.
	/// </summary>
	public T LoadComponent<T>() where T : BaseComponent
	{
		return AttachComponent<T>(transform, Resources.Load<GameObject>("Prefabs/Components/" + typeof(T).Name));
	}

	/// <summary>
	/// Loads the component's prefab ("Prefabs/Components/" + path) in the background, adds it under
	/// parent (this layer when null) and hands it to onLoaded.
	/// </summary>
	public void LoadComponentAsync<T>(Transform parent, string path, Action<T> onLoaded) where T : BaseComponent
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/Components/" + path);
		BaseMenu.instanceForCoroutine.StartCoroutine(WaitComponent(request, parent == null ? transform : parent, onLoaded));
	}

	private System.Collections.IEnumerator WaitComponent<T>(ResourceRequest request, Transform parent, Action<T> onLoaded) where T : BaseComponent
	{
		yield return request;
		T component = AttachComponent<T>(parent, (GameObject)request.asset);
		if (onLoaded != null)
		{
			onLoaded(component);
		}
	}

	private static T AttachComponent<T>(Transform parent, GameObject prefab) where T : BaseComponent
	{
		GameObject componentObject = Instantiate(prefab);
		componentObject.transform.SetParent(parent, false);
		return componentObject.GetComponent<T>();
	}
}
