// Stand-in for the game's main scene: the objects the scene file would hold, built as placeholder
// scene objects (see EngineDriver.CreatePlaceholder). Shared by the player and the tests.
//   Main Camera  the camera with MainInterface, the game's start; its camera and light links are
//                wired by the placeholder rule
//   MetaMenu     the root canvas that the layers go under (MetaMenu.canvasRect), drawn by
//   2DCamera     the interface camera (the canvas's worldCamera)
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        GameObject meta = EngineDriver.CreatePlaceholder("MetaMenu", true);
        // The interface camera sees the canvas's world as the screen: one unit a pixel, centred.
        GameObject interfaceCamera = EngineDriver.CreatePlaceholder("2DCamera");
        interfaceCamera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Camera camera2d = interfaceCamera.AddComponent<Camera>();
        camera2d.orthographicSize = Screen.height / 2f;
        meta.AddComponent<Canvas>().worldCamera = camera2d;
        RectTransform rect = (RectTransform)meta.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        meta.AddComponent<MetaMenu>();

        GameObject camera = EngineDriver.CreatePlaceholder("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MainInterface>();
    }
}
