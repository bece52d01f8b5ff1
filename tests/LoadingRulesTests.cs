/*
 * Checks four loading rules on their own by setting the managers' static state directly instead of
 * playing the whole start. The rules are the preloader sort of the bundle list, the progress span
 * each download fills, which source wins when a localization file is loaded again, and the catalog
 * hashes sent on a later catalog load. The download test builds its own web and device folders and
 * points the engine at them through ENGINE_WEB_ROOT and EngineDriver.Reset. It clears that
 * variable in a finally block so the setting does not carry into later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the start rests on: the bundle list's order and the progress span of each bundle, the
/// order of the sources of a localization file, the catalog hash cache.
/// </summary>
public class LoadingRulesTests
{
	[Fact]
	public void PreloaderBundlesComeFirstInTheirOrder()
	{
		if (FreshGame.Run(this)) return;
		BundleManager.bundleRowsInManifest = new List<BundleRow>();
		// Each row has size 1. Five names move to the front in a fixed order that differs from
		// their input order, while the rest keep their relative order: a, b, then newui_girl.low,
		// which matches a front bundle's name up to its suffix only.
		foreach (string name in new[] { "a", "newui_titles.hd", "moovie_0", "newui_girl.hd", "b", "newui_karl.hd", "newui_itemicons_skills.hd", "newui_girl.low" })
		{
			BundleManager.bundleRowsInManifest.Add(new BundleRow(name, 1, 1, string.Empty));
		}

		AssetBundleLoaderLayer.SortBundlesForPreloader();

		Assert.Equal(new[] { "moovie_0", "newui_karl.hd", "newui_girl.hd", "newui_itemicons_skills.hd", "newui_titles.hd", "a", "b", "newui_girl.low" },
			BundleManager.bundleRowsInManifest.ConvertAll(row => row.bundleName).ToArray());
	}

	[Fact]
	public void EachDownloadFillsItsShareOfTheBar()
	{
		if (FreshGame.Run(this)) return;
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		// The served folder ends in the client's bundle version, the same version folder the
		// downloaded file is later looked for under on the device.
		string web = Path.Combine(folder, "web", "cdn.example", "GameOfSwordBundles", "Android", BundleManager.clientAssetBundlesVersion.ToString());
		Directory.CreateDirectory(web);
		Environment.SetEnvironmentVariable("ENGINE_WEB_ROOT", Path.Combine(folder, "web"));
		EngineDriver.Reset(Path.Combine(folder, "device"));
		BundleManager.bundleRowsInManifest = new List<BundleRow>();
		// Sizes 100, 300 and 600 sum to 1000, so the bundles' shares of the bar are 0.1, 0.3 and
		// 0.6. Each file's byte length equals its manifest size.
		foreach (KeyValuePair<string, int> bundle in new Dictionary<string, int> { { "a", 100 }, { "b", 300 }, { "c", 600 } })
		{
			File.WriteAllBytes(Path.Combine(web, bundle.Key), new byte[bundle.Value]);
			BundleManager.bundleRowsInManifest.Add(new BundleRow(bundle.Key, bundle.Value, 1, string.Empty));
		}

		try
		{
			// With a new, empty device folder the check must return false and count the whole 1000
			// bytes for download.
			Assert.False(BundleManager.CheckAssetBundles());
			Assert.Equal(1000L, BundleManager.size_to_download);
			List<string> spans = new List<string>();
			BundleManager.Instance.StartCoroutine(BundleManager.DownloadAndCache());
			// Frames are stepped by hand, at most 300, until the bundle system reports itself
			// initialized. Each distinct start-end span seen while a bundle is loading is recorded
			// once, in the order it appears.
			for (int i = 0; i < 300 && !BundleManager.isBundleSystemInitialized; i++)
			{
				string span = BundleManager.startProgress.ToString("0.0") + "-" + BundleManager.endProgress.ToString("0.0");
				if (BundleManager.isBundleLoadingNow && !spans.Contains(span))
				{
					spans.Add(span);
				}
				EngineDriver.Frame();
			}

			// The spans add up: a fills 0.0 to 0.1, b adds 0.3 to reach 0.4, and c adds 0.6 to
			// reach 1.0.
			Assert.Equal(new[] { "0.0-0.1", "0.1-0.4", "0.4-1.0" }, spans.ToArray());
			Assert.Equal(1000L, BundleManager.size_downloaded);
			// The last bundle must be stored full size, 600 bytes, under the version folder of the
			// device path.
			Assert.Equal(600L, new FileInfo(Path.Combine(BundleManager.GetDevicePath(), BundleManager.clientAssetBundlesVersion.ToString(), "c")).Length);
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_WEB_ROOT", null);
		}
	}

	[Fact]
	public void LocalizationFileComesFromTheCacheOnlyOverTheBuiltInCopy()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// Waits up to 30 seconds for the menus file to be marked as served, then keeps one served
		// string to compare against after the reloads.
		GameSession.RunUntil(() => Localizations.GetFileState("locMenus") == Localizations.LocaleFileState.FromServer, 30f);
		string served = Localizations.GetString("LordDescKarl");

		// A file from the server is not read again from the cache.
		Localizations.SetStringValue("LordDescKarl", "changed");
		// The empty Hashtable and the single file name limit the reload to locMenus.
		Localizations.LoadDataFiles(new Hashtable(), new[] { "locMenus" });
		Assert.Equal("changed", Localizations.GetString("LordDescKarl"));

		// Over the copy built into the client, the cached server copy wins.
		Localizations.SetFileState("locMenus", Localizations.LocaleFileState.FromResources);
		Localizations.LoadDataFiles(new Hashtable(), new[] { "locMenus" });
		Assert.Equal(served, Localizations.GetString("LordDescKarl"));
		Assert.Equal(Localizations.LocaleFileState.FromCache, Localizations.GetFileState("locMenus"));
	}

	[Fact]
	public void CatalogHashesAreSentBackSoKnownFilesAreNotAskedForAgain()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		string catalogs = File.ReadAllText(Path.Combine(GameSession.Replies, "get_catalogs.json")).TrimEnd();
		// The reply is extended by cutting off its final character and appending a hashcodes
		// object with its own closing brace. This works only while the trimmed file ends in the
		// JSON object's closing brace.
		GameSession.SetReply("get_catalogs", catalogs.Substring(0, catalogs.Length - 1) + ", \"hashcodes\": { \"levels\": \"h1\", \"map\": \"h2\" } }");
		GameSession.LogIn();
		// On the first login nothing is cached yet, so the request must send an empty object for
		// hashcodes.
		Assert.Equal("{}", GameServer.requests.Find(r => r.command == "get_catalogs").parameters["hashcodes"]);

		// The next load, with the hashes read back from the device's cache.
		Catalogs.hashcodes = null;
		// The nullable flag stays null until the callback runs, so RunUntil waits for the callback
		// whether it reports success or failure.
		bool? loaded = null;
		Catalogs.LoadFromServer(delegate (bool success) { loaded = success; });
		GameSession.RunUntil(() => loaded.HasValue, 5f);

		// The hashes travel as a JSON string in one parameter. Decoding the last such request must
		// give exactly the two entries served earlier.
		IDictionary sent = (IDictionary)MiniJSON_dortador.jsonDecode(GameServer.requests.FindLast(r => r.command == "get_catalogs").parameters["hashcodes"]);
		Assert.Equal(2, sent.Count);
		Assert.Equal("h1", sent["levels"]);
		Assert.Equal("h2", sent["map"]);
	}
}
