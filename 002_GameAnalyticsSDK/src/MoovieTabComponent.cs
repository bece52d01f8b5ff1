/*
 * Plays a cutscene by disabling the orthographic sprite camera and instantiating the "animation"
 * object from the "moovie_0" bundle, whose Subtitles finish callback triggers teardown. All state
 * is static, so only one movie can run, and StartMoovie must run first because FinishMoovie
 * re-enables the cached camera.
 */
using UnityEngine;
using System;

public class MoovieTabComponent: MonoBehaviour {
	/// <summary>
	/// Raised only after the movie is destroyed, the camera is back on and is_moovie_showing is
	/// false.
	/// </summary>
	public static Action onMoovieFinished;
	static GameObject moovie;
	static Camera cam;
	static Action aik;
	public static bool is_moovie_showing = false;
	public static void StartMoovie(){
		cam = SpriteCreator.orthoCamera;
		cam.enabled = false;
      BundleManager.ForceUnloadAssetBundle("moovie_0");
		Resources.UnloadUnusedAssets();
		moovie = (GameObject)GameObject.Instantiate(BundleObjects.GetObject("moovie_0","animation"));
      moovie.GetComponent<Subtitles>().onMoovieFinish = () => { FinishMoovie(); };
      BundleObjects.bundleObjectsInMemory.Remove("moovie_0");
		is_moovie_showing = true;
	}
	static void FinishMoovie(){
		GameObject.Destroy(moovie);
		moovie = null;
		Resources.UnloadUnusedAssets();
		cam.enabled = true;
		is_moovie_showing = false;
		if (onMoovieFinished != null)
			onMoovieFinished ();
	}
}
