// Stand-in for the game's main scene: the objects the scene file would hold, built as placeholder
// scene objects (see EngineDriver.CreatePlaceholder). Shared by the player and the tests.
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        GameObject camera = EngineDriver.CreatePlaceholder("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // MAIN INTERFACE: once MainInterface compiles, add it here:
        // camera.AddComponent<MainInterface>();

        GameObject canvas = EngineDriver.CreatePlaceholder("Canvas", true);
        canvas.AddComponent<Canvas>();
        RectTransform rect = (RectTransform)canvas.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
    }
}
