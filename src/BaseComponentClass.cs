using UnityEngine;

/// <summary>
/// The game's own object in the scene that runs coroutines for classes that are not components.
/// </summary>
public class BaseComponentClass : MonoBehaviour
{
	private static BaseComponentClass instance;

	public static bool isWeb
	{
		get { return MainInterface.isWeb; }
	}

	public static BaseComponentClass instanceForCoroutine
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("BaseComponentClass");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<BaseComponentClass>();
			}
			return instance;
		}
	}

	public void ToggleWebPlayerFullScreen(string message)
	{
		Screen.fullScreen = !Screen.fullScreen;
	}
}
