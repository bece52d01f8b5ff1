// Stand-in for the game's main scene: the objects the scene file would hold, built as placeholder
// scene objects (see EngineDriver.CreatePlaceholder). Shared by the player and the tests.
//   Main Camera  the camera with MainInterface, the game's start; its camera and light links are
//                wired by the placeholder rule
//   MetaMenu     the root canvas that the layers go under (MetaMenu.canvasRect)
//   2DCamera     the camera that draws the interface (the skills guide hit-tests with it)
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        GameObject meta = EngineDriver.CreatePlaceholder("MetaMenu", true);
        meta.AddComponent<Canvas>();
        RectTransform rect = (RectTransform)meta.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        meta.AddComponent<MetaMenu>();

        EngineDriver.CreatePlaceholder("2DCamera").AddComponent<Camera>();

        GameObject camera = EngineDriver.CreatePlaceholder("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MainInterface>();
    }
}
