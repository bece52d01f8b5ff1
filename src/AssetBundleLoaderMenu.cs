using System.Collections;
using UnityEngine;

/// <summary>
/// The first screen: shows the bundle loader, reads the bundle manifest, downloads the bundles that
/// are missing or changed while the layer shows the progress, and, once the bundles are in and the
/// localizations preloaded, starts the game (MainInterface.InitGame).
/// </summary>
public class AssetBundleLoaderMenu : BaseMenu
{
	protected override void OnShow()
	{
		// The layer hooks the manifest order and the finished bundles in its Init, and preloads the
		// localizations when shown, so it comes first.
		BaseLayer.Show<AssetBundleLoaderLayer>();
		BundleManager.currentBundleLoadingDelegate = AssetBundleLoaderLayer.LoadingProgress;
		BundleManager.onFinishDownloadProcess = OnFinishDownloadProcess;
		BundleManager.isLowRamDevice = BaseFunctions.IsLowRAMDevice();

		BundleManager.ReadAssetBundleManifest();
		// Only a real download gets the intro (the layer waits for StartBundleLoadingProcess); with
		// every bundle in place the download process just finishes.
		if (!BundleManager.CheckAssetBundles())
		{
			AssetBundleLoaderLayer.StartBundleLoadingProcess();
		}
		BundleManager.Instance.StartCoroutine(BundleManager.DownloadAndCache());
	}

	private static void OnFinishDownloadProcess(bool result)
	{
		instanceForCoroutine.StartCoroutine(InitGameWhenLocalizationsLoaded());
	}

	private static IEnumerator InitGameWhenLocalizationsLoaded()
	{
		while (!AssetBundleLoaderLayer.isLocalizationsLoaded)
		{
			yield return null;
		}
		MainInterface.isBundlesLoaded = true;
		MainInterface.InitGame();
	}
}
