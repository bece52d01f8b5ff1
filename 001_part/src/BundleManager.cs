/*
 * Keeps a device cache of asset bundles in step with a manifest stored in Resources, and loads
 * bundles from that cache on demand. The manifest must be read first: ReadAssetBundleManifest
 * fills the manifest rows, and CheckAssetBundles compares them with files in the current version
 * folder and queues any that are missing or the wrong size. The DownloadAndCache coroutine then
 * works through that queue, copying each bundle from an older version folder or downloading it,
 * and reports progress through static delegates. Loaded bundles live in the shared loadedBundles
 * dictionary, and async loads run one at a time through loadingQueue. UpdateBundlesLiveTime
 * unloads bundles whose countdown runs out unless they are frozen, and the sprite helpers copy
 * sprites from loaded bundles into BundleSprite's atlas tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Component that hosts the coroutines; nearly all state is static, so it is shared by the whole
/// app whichever instance exists.
/// </summary>
public class BundleManager : MonoBehaviour
{
    /// <summary>
    /// Only Android is referenced here, through GetPlatformName; the platform name selects both the
    /// manifest resource and the server subfolder.
    /// </summary>
    public enum BuildPlatforms
    {
        Android,
        iOS,
        WEB,
        WebGL,
        Standalone,
        WSA,
        WP8
    }

    /// <summary>
    /// Invoked after a manifest read succeeds, so subscribers can reorder bundleRowsInManifest
    /// before the cache check builds the download list.
    /// </summary>
    public static Action changeLoadOrder;

    /// <summary>
    /// Raised with the bundle file name whenever a bundle is available in the cache: already
    /// present, copied from an older version folder, or freshly downloaded and written.
    /// </summary>
    public static Action<string> bundleLoaded;

    /// <summary>
    /// Receives progress values in the 0..1 range through UpdateProgressBar.
    /// </summary>
    public static BundleLoadingProgress currentBundleLoadingDelegate;

    /// <summary>
    /// Called with true once DownloadAndCache has processed the whole download list; it is not
    /// reached when the coroutine stops on a full disk.
    /// </summary>
    public static DownloadProcessResult onFinishDownloadProcess;

    /// <summary>
    /// The argument is isAppUpdated: true when the run updates existing cached data rather than
    /// downloading for the first time.
    /// </summary>
    public static Action<bool> onBundleLoadStarted;

    public static Action<bool> onBundleLoadFinished;

    /// <summary>
    /// Used as the cache subfolder name and in the server path, and as the starting point for the
    /// older version folders that are searched and deleted.
    /// </summary>
    public static int clientAssetBundlesVersion = 9;

    /// <summary>
    /// Keyed by the resolved bundle name (lower-cased by the lookup methods, plus a .low or .hd
    /// suffix when the manifest lists one); an entry exists while its load is pending (isLoaded
    /// false) and after it finishes.
    /// </summary>
    public static Dictionary<string, BundleData> loadedBundles = new Dictionary<string, BundleData>();

    /// <summary>
    /// Holds the manifest rows after filtering: low-RAM devices drop the .hd variants and all other
    /// devices drop the .low variants.
    /// </summary>
    public static List<BundleRow> bundleRowsInManifest = new List<BundleRow>();

    /// <summary>
    /// Filled by CheckAssetBundles and worked through in order by DownloadAndCache.
    /// </summary>
    public static List<BundleRow> bundlesForDownload = new List<BundleRow>();

    /// <summary>
    /// Total byte size of the queued bundles, summed by CheckAssetBundles; it is the denominator
    /// for each bundle's progress range.
    /// </summary>
    public static long size_to_download = 0L;

    /// <summary>
    /// Bytes already handled during DownloadAndCache, including files copied from older version
    /// folders.
    /// </summary>
    public static long size_downloaded = 0L;

    /// <summary>
    /// startProgress and endProgress bound the share of the total download covered by the bundle
    /// now downloading; GetRealProgress interpolates between them.
    /// </summary>
    public static float startProgress = 0f;

    public static float endProgress = 0f;

    /// <summary>
    /// True while a WWW request for a bundle is in flight; Update animates progress only while it
    /// is set.
    /// </summary>
    public static bool isBundleLoadingNow = false;

    /// <summary>
    /// Set when any manifest bundle is already in the cache or in an older version folder, which
    /// marks the run as an update.
    /// </summary>
    public static bool isAppUpdated = false;

    /// <summary>
    /// Set by OnDiskIsFull when a downloaded bundle cannot be written for lack of space;
    /// DownloadAndCache then stops.
    /// </summary>
    public static bool isDiskFull = false;

    /// <summary>
    /// Stops the disk-full alert from being shown again until the user dismisses it.
    /// </summary>
    private static bool isDiskFullAlertShowed = false;

    /// <summary>
    /// Filled by OnDiskIsFull with a message in the system language.
    /// </summary>
    private static string diskIsFullLocalizedMessage = string.Empty;

    /// <summary>
    /// Selects the .low bundle variants and drops the .hd rows; it also forces garbage collection
    /// after synchronous loads and lowers the unload threshold.
    /// </summary>
    public static bool isLowRamDevice = false;

    /// <summary>
    /// The current WWW request, read by Update and GetRealProgress for progress; it is set to null
    /// after each download is disposed.
    /// </summary>
    public static WWW download;

    /// <summary>
    /// Notified only when the state changes: true on the first failed download and false on the
    /// next success.
    /// </summary>
    public static BundleManager.ConnectionProblem onConncetionProblem;

    public static bool isConnectionProblem = false;

    /// <summary>
    /// When set, the file checks report nothing present and CheckAssetBundles returns false without
    /// queuing any downloads.
    /// </summary>
    public static bool isWeb = false;

    /// <summary>
    /// Makes AsyncLoadBundle fetch bundles from the server instead of the local cache.
    /// </summary>
    public static bool isWebNotEditor = false;

    /// <summary>
    /// Selects a plain WWW request over the version-cached download, and on Windows points local
    /// loads at the WebGL bundle folder under the data path.
    /// </summary>
    public static bool isWebGL = false;

    /// <summary>
    /// Set at the end of DownloadAndCache.
    /// </summary>
    public static bool isBundleSystemInitialized = false;

    /// <summary>
    /// When true, Update shows an eased progress curve that runs ahead of the real download;
    /// otherwise it shows the real value.
    /// </summary>
    public static bool is_fake_progress = true;

    /// <summary>
    /// Seconds added up by Update while a download runs with fake progress; it drives the first
    /// phase of the curve.
    /// </summary>
    public static float fake_progress_timer = 0f;

    private static float fake_progress;

    /// <summary>
    /// Time in seconds over which the first phase climbs from 0.1 toward 0.5.
    /// </summary>
    private static float fake_half_load_time = 30f;

    private static float real_progress = 0f;

    /// <summary>
    /// Starting point of the second phase of the curve; it is set to 0.5 whenever the first phase
    /// runs and stays 0 if the first phase never has.
    /// </summary>
    private static float real_moment = 0f;

    /// <summary>
    /// Progress value shown when DownloadAndCache begins.
    /// </summary>
    private static float startProgressValue = 0.1f;

    /// <summary>
    /// Becomes true once the bundle named moovie_0 is in the cache; until then Update's progress
    /// animation is off and only that bundle's download reports raw progress.
    /// </summary>
    private static bool is_moovie_loaded = false;

    public static Action onStartMoovieDownload;

    /// <summary>
    /// Names waiting for AsyncLoadBundle, with the head being the one now loading; a new coroutine
    /// starts only when the queue goes from empty to one entry, and each finished load starts the
    /// next.
    /// </summary>
    public static List<string> loadingQueue = new List<string>();

    /// <summary>
    /// While true, UpdateBundlesLiveTime returns at once, so no bundle expires during an async load
    /// chain.
    /// </summary>
    public static bool isNeedLockUnloadProcess = false;

    public static string currentLoadingBundleName = string.Empty;

    /// <summary>
    /// Counts unloads since the last Resources.UnloadUnusedAssets call; more than 10, or more than
    /// 3 on low-RAM devices, triggers that sweep.
    /// </summary>
    public static int unloadedCount = 0;

    /// <summary>
    /// Reused buffer that holds the keys UpdateBundlesLiveTime has to remove.
    /// </summary>
    public static string[] idForDelete = new string[20];

    /// <summary>
    /// Countdown in seconds to the next expiry pass.
    /// </summary>
    public static float updateInterval = 1f;

    public static List<BundleManager.WaitStruct> waitAsyncLoad = new List<BundleManager.WaitStruct>();

    /// <summary>
    /// True while SpritesFromAssetAsync is loading sprites.
    /// </summary>
    public static bool isLoadingInProcess = false;

    private static BundleManager instance;

    /// <summary>
    /// Resolved names whose atlas CheckAtlasFill is filling; it stops a second fill from starting
    /// for the same bundle.
    /// </summary>
    public static List<string> bundlesLoadingToFull = new List<string>();

    private static Dictionary<string, int> gv;

    /// <summary>
    /// Finds an existing BundleManager in the scene the first time it is needed, or creates a
    /// persistent GameObject with one, so static code can start coroutines.
    /// </summary>
    public static BundleManager Instance
    {
        get
        {
            if (instance == null)
            {
                BundleManager bundleManager = UnityEngine.Object.FindObjectOfType<BundleManager>();
                if (bundleManager == null)
                {
                    GameObject gameObject = new GameObject("BundleManager");
                    instance = gameObject.AddComponent<BundleManager>();
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                }
                else
                {
                    instance = bundleManager;
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Rebuilds bundleRowsInManifest from a text asset named after the platform, one BundleRow per
    /// line. Returns false and logs if the asset is missing or a line fails to parse; rows parsed
    /// before the failure stay in the list.
    /// </summary>
    public static bool ReadAssetBundleManifest()
    {
        // Cleared first so that a repeat call does not duplicate rows.
        bundleRowsInManifest.Clear();
        try
        {
            // If the resource is absent, the as-cast yields null and reading .bytes throws, which
            // lands in the catch block.
            byte[] s = (Resources.Load("PluginParams/AssetBundleManifest" + BundleManager.GetPlatformName(), typeof(TextAsset)) as TextAsset).bytes;
            Stream stream = new MemoryStream(s);
            StreamReader streamReader = new StreamReader(stream);
            while (!streamReader.EndOfStream)
            {
                BundleRow bundleRow = new BundleRow(streamReader.ReadLine());
                // Example: on a low-RAM device a row named ui.hd is skipped while ui.low and plain
                // ui are kept; on other devices ui.low is skipped instead.
                if (isLowRamDevice)
                {
                    if (!bundleRow.bundleName.EndsWith(".hd"))
                    {
                        bundleRowsInManifest.Add(bundleRow);
                    }
                }
                else if (!bundleRow.bundleName.EndsWith(".low"))
                {
                    bundleRowsInManifest.Add(bundleRow);
                }
            }
            stream.Dispose();
            if (changeLoadOrder != null)
            {
                changeLoadOrder();
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Error when read AssetBundleManifest: " + e.Message);
            Debug.Log(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Compares each manifest row with its file in the current version folder and returns true only
    /// when every file exists with the manifest size. Missing or wrong-size files go to
    /// bundlesForDownload and their sizes to size_to_download; matching files are reported through
    /// bundleLoaded.
    /// </summary>
    public static bool CheckAssetBundles()
    {
        isDiskFull = false;
        bool result = true;
        // Web builds have no local cache, so this reports not ready without queuing anything.
        if (isWeb)
        {
            return false;
        }
        for (int i = 0; i < bundleRowsInManifest.Count; i++)
        {
            // Example: version 9 and bundle ui.low give the device path followed by /9/ui.low.
            string path = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleRowsInManifest[i].bundleName;
            if (!IsFileExist(path))
            {
                result = false;
                size_to_download += bundleRowsInManifest[i].bundleSyzeInBytes;
                bundlesForDownload.Add(bundleRowsInManifest[i]);
            }
            else if (GetFileLength(path) != bundleRowsInManifest[i].bundleSyzeInBytes)
            {
                // A file of the wrong size shows that an earlier cache exists, so the run counts
                // as an update.
                isAppUpdated = true;
                result = false;
                size_to_download += bundleRowsInManifest[i].bundleSyzeInBytes;
                bundlesForDownload.Add(bundleRowsInManifest[i]);
            }
            else
            {
                isAppUpdated = true;
                CheckMoovieBundleState(bundleRowsInManifest[i].bundleName);
                if (bundleLoaded != null)
                {
                    bundleLoaded(bundleRowsInManifest[i].bundleName);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Coroutine that fills the current version folder with every queued bundle, one at a time.
    /// Each bundle is first copied from an older version folder when a same-size file exists there;
    /// otherwise it is downloaded and written, and size_downloaded advances. A failed download
    /// retries the same index on the next pass, and a full disk shows an alert and ends the
    /// coroutine. On completion the older folders are deleted and the finish callbacks fire.
    /// </summary>
    public static IEnumerator DownloadAndCache()
    {
        BaseFunctions.AcquireWakeLock();
        string destinationDirectory = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString();
        if (!Directory.Exists(destinationDirectory))
        {
            CreateDirectory(destinationDirectory);
            BaseFunctions.SetNoBackupFlagToFile(destinationDirectory);
        }
        size_downloaded = 0L;
        // The analytics timing label and the start callback both tell an update apart from a first
        // download.
        if (isAppUpdated)
        {
            GoogleAnalytics.StartTimingEvent("bundles", "update");
            if (onBundleLoadStarted != null)
            {
                onBundleLoadStarted(true);
            }
        }
        else
        {
            if (onBundleLoadStarted != null)
            {
                onBundleLoadStarted(false);
            }
            GoogleAnalytics.StartTimingEvent("bundles", "download");
        }
        fake_progress = startProgressValue;
        UpdateProgressBar(startProgressValue);
        for (int i = 0; i < bundlesForDownload.Count; i++)
        {
            string destinationFileName = destinationDirectory + "/" + bundlesForDownload[i].bundleName;
            bool _isFinded = false;
            
            // With version 9 this checks folders 8, 7, 6 and 5; a copy is used only when its
            // length equals the manifest size.
            for (int version = clientAssetBundlesVersion - 1; version > clientAssetBundlesVersion - 5; version--)
            {
                string sourceDirectory = GetDevicePath() + "/" + version.ToString();
                string sourceFileName = sourceDirectory + "/" + bundlesForDownload[i].bundleName;
                if (IsDirectoryExist(sourceDirectory) && IsFileExist(sourceFileName) && GetFileLength(sourceFileName) == bundlesForDownload[i].bundleSyzeInBytes)
                {
                    isAppUpdated = true;
                    // Overwrites any wrong-size file already in the destination.
                    File.Copy(sourceFileName, destinationFileName, true);
                    size_downloaded += bundlesForDownload[i].bundleSyzeInBytes;
                    _isFinded = true;
                    break;
                }
            }
            if (_isFinded)
            {
                CheckMoovieBundleState(bundlesForDownload[i].bundleName);
                if (bundleLoaded != null)
                {
                    bundleLoaded(bundlesForDownload[i].bundleName);
                }
            }
            else
            {
                isBundleLoadingNow = true;
                // Example: with 100 MB in total, 40 MB done and a 20 MB bundle, this download's
                // progress range is 0.4 to 0.6.
                startProgress = (float)size_downloaded / (float)size_to_download;
                endProgress = (float)(size_downloaded + bundlesForDownload[i].bundleSyzeInBytes) / (float)size_to_download;
                Debug.Log("LOAD " + GetServerLink() + bundlesForDownload[i].bundleName);
                download = new WWW(GetServerLink() + bundlesForDownload[i].bundleName);
                bool is_loading_moovie = false;
                if (!is_moovie_loaded)
                {
                    // Only a download of moovie_0 made before is_moovie_loaded is set gets its own
                    // raw progress reporting.
                    is_loading_moovie = (bundlesForDownload[i].bundleName == "moovie_0");
                    if (is_loading_moovie && onStartMoovieDownload != null)
                    {
                        onStartMoovieDownload();
                    }
                }
                // Polls once per frame until the request finishes or reports an error string.
                while (!download.isDone && string.IsNullOrEmpty(download.error))
                {
                    if (is_loading_moovie)
                    {
                        UpdateMoovieLoadProgress();
                    }
                    yield return null;
                }

                isBundleLoadingNow = false;
                // An empty body also counts as a failure. The loop index is stepped back so the
                // same bundle is requested again, and the connection callback fires only on the
                // first failure in a row.
                if (download.error != null || download.bytes.Length == 0)
                {
                    Debug.Log("Load error " + download.error + "; link: " + bundlesForDownload[i].bundleName);
                    if (!isConnectionProblem)
                    {
                        isConnectionProblem = true;
                        if (onConncetionProblem != null)
                        {
                            onConncetionProblem(isConnectionProblem);
                        }
                    }
                    download.Dispose();
                    download = null;
                    i--;
                    continue;
                }
                // Marks moovie_0 as loaded before the write, which lets Update's progress
                // animation run for the bundles that follow.
                CheckMoovieBundleState(bundlesForDownload[i].bundleName);
                {
                    // A success after failures clears the problem flag and notifies listeners
                    // once.
                    if (isConnectionProblem)
                    {
                        isConnectionProblem = false;
                        if (onConncetionProblem != null)
                        {
                            onConncetionProblem(isConnectionProblem);
                        }
                    }
                    var bytes = download.bytes;
                    try
                    {
                        // FileMode.Create truncates any existing file of the wrong size.
                        FileStream file = new FileStream(destinationFileName, FileMode.Create);
                        BinaryWriter binary = new BinaryWriter(file);
                        binary.Write(bytes);
                        binary.Close();
                        file.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // Only errors recognised by CheckIsDiskFull set isDiskFull.
                        CheckIsDiskFull(ex);
                    }
                    bytes = null;
                    download.Dispose();
                    download = null;
                    // Ends the whole coroutine; the alert's button quits the application, and
                    // onFinishDownloadProcess is not raised.
                    if (isDiskFull)
                    {
                        Debug.LogError("Disk is Full!");
                        if (!isDiskFullAlertShowed)
                        {
                            isDiskFullAlertShowed = true;
                            BaseFunctions.ShowAlert("Sword vs Sword", diskIsFullLocalizedMessage, "OK", delegate (BaseFunctions.DialogResult res)
                            {
                                isDiskFullAlertShowed = false;
                                Application.Quit();
                            });
                        }
                        yield break;
                    }
                    size_downloaded += bundlesForDownload[i].bundleSyzeInBytes;
                    if (bundleLoaded != null)
                    {
                        bundleLoaded(bundlesForDownload[i].bundleName);
                    }
                }
            }
        }
        // Older version folders are removed only after every bundle is in place, since they are
        // the copy sources used above.
        DeleteUnusedAssetBundleFolder();
        if (isAppUpdated)
        {
            GoogleAnalytics.EndTimingEvent("bundles", "update", string.Empty);
            if (onBundleLoadFinished != null)
            {
                onBundleLoadFinished(true);
            }
        }
        else
        {
            GoogleAnalytics.EndTimingEvent("bundles", "download", string.Empty);
            if (onBundleLoadFinished != null)
            {
                onBundleLoadFinished(false);
            }
        }
        isBundleSystemInitialized = true;
        if (onFinishDownloadProcess != null)
        {
            onFinishDownloadProcess(true);
        }
    }

    /// <summary>
    /// Passes a 0..1 value to the progress delegate if one is set.
    /// </summary>
    public static void UpdateProgressBar(float newValue)
    {
        if (currentBundleLoadingDelegate != null)
        {
            currentBundleLoadingDelegate(newValue);
        }
    }

    /// <summary>
    /// Web builds always get false here, so the cache is treated as empty.
    /// </summary>
    public static bool IsDirectoryExist(string directoryPath)
    {
        if (isWeb)
        {
            return false;
        }
        return Directory.Exists(directoryPath);
    }

    /// <summary>
    /// On iOS, "/Documents" is removed from persistentDataPath and Library/Application
    /// Support/Caches is appended to give the cache root; other platforms use persistentDataPath as
    /// it is.
    /// </summary>
    public static string GetDevicePath()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Application.persistentDataPath.Replace("/Documents", string.Empty) + "/Library/Application Support/Caches";
        }
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Web builds always get false here, so every bundle counts as missing.
    /// </summary>
    public static bool IsFileExist(string filePath)
    {
        if (isWeb)
        {
            return false;
        }
        return File.Exists(filePath);
    }

    /// <summary>
    /// Builds the base address, then the platform name and the version, each followed by a slash
    /// (for example Android/9/); callers append the bundle name.
    /// </summary>
    public static string GetServerLink()
    {
        string serverLink = "https://cdn.example/GameOfSwordBundles/";
        if (PluginParameters.pluginParameters.isDebugBuild)
        {
            serverLink = "https://debug.example/GameOfSwordBundles/";
        }
        serverLink = serverLink + GetPlatformName() + "/";
        return serverLink + clientAssetBundlesVersion.ToString() + "/";
    }

    /// <summary>
    /// Recursively deletes each numbered folder from version minus one down to 1, for example 8
    /// through 1 for version 9; the current folder is kept.
    /// </summary>
    public static void DeleteUnusedAssetBundleFolder()
    {
        for (int i = clientAssetBundlesVersion - 1; i > 0; i--)
        {
            if (IsDirectoryExist(GetDevicePath() + "/" + i.ToString()))
            {
                Directory.Delete(GetDevicePath() + "/" + i.ToString(), true);
            }
        }
    }

    /// <summary>
    /// Synchronous load: a cached bundle is returned and its lifetime reset to 10, otherwise the
    /// whole file is read into memory and the bundle is created from the bytes. The new bundle is
    /// registered only when no entry exists or the entry is null; an existing pending entry is left
    /// as it is.
    /// </summary>
    public static AssetBundle GetAssetBundle(string bundleName)
    {
        bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].isLoaded)
        {
            loadedBundles[bundleName].timeToUnload = 10f;
            return loadedBundles[bundleName].loadedBundle;
        }
        AssetBundle assetBundle = null;
        string path = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;
        // File.ReadAllBytes throws if the file is absent.
        var bytes = File.ReadAllBytes(path);
        assetBundle = AssetBundle.LoadFromMemory(bytes);
        bytes = null;
        if (!loadedBundles.ContainsKey(bundleName))
        {
            BundleData bundleData = new BundleData();
            bundleData.loadedBundle = assetBundle;
            bundleData.isLoaded = true;
            bundleData.timeToUnload = 10f;
            loadedBundles.Add(bundleName, bundleData);
        }
        else if (loadedBundles[bundleName] == null)
        {
            loadedBundles[bundleName] = new BundleData();
            loadedBundles[bundleName].loadedBundle = assetBundle;
            loadedBundles[bundleName].isLoaded = true;
            loadedBundles[bundleName].timeToUnload = 10f;
        }
        if (isLowRamDevice)
        {
            GC.Collect();
        }
        return assetBundle;
    }

    /// <summary>
    /// Calls the delegate at once if the bundle is loaded, or attaches it to the entry's finish
    /// event if a load is pending. Otherwise it creates a pending entry, queues the name and starts
    /// AsyncLoadBundle only if the queue was empty, because a running chain picks up queued names
    /// itself.
    /// </summary>
    public static void GetAssetBundleAsync(string bundleName, OnFinishLoad onLoadDelegate)
    {
        bundleName = bundleName.ToLower();
        bundleName = BundleManager.GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName))
        {
            if (loadedBundles[bundleName].isLoaded)
            {
                loadedBundles[bundleName].timeToUnload = 10f;
                onLoadDelegate();
            }
            else
            {
                loadedBundles[bundleName].finishLoadEvent += onLoadDelegate;
            }
        }
        else
        {
            BundleData bundleData = new BundleData();
            bundleData.isLoaded = false;
            bundleData.finishLoadEvent += onLoadDelegate;
            loadedBundles.Add(bundleName, bundleData);
            loadingQueue.Add(bundleName);
            if (loadingQueue.Count == 1)
            {
                Instance.StartCoroutine(AsyncLoadBundle(bundleName));
            }
        }
    }

    /// <summary>
    /// Loads one queued bundle, marks its entry as loaded and raises its finish event, then starts
    /// itself for the next queue head, so loads run strictly one after another. Web builds outside
    /// the editor fetch from the server, and the rest load from the local version folder with
    /// Windows-specific paths. The entry for bundleName must already exist in loadedBundles.
    /// </summary>
    public static IEnumerator AsyncLoadBundle(string bundleName)
    {
        bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);
        // A name that is already loading is skipped, so the same bundle is not loaded twice.
        if (bundleName != currentLoadingBundleName)
        {
            isNeedLockUnloadProcess = true;
            isBundleLoadingNow = true;
            currentLoadingBundleName = bundleName;
            AssetBundle createdBundle;
            if (isWebNotEditor)
            {
                WWW newDownload = null;
                if (!isWebGL)
                {
                    // Non-WebGL web builds use the WWW version cache keyed by the manifest
                    // version, so a bundle whose version is unchanged can come from that cache.
                    newDownload = WWW.LoadFromCacheOrDownload(GetServerLink() + bundleName, GetBundleVersion(bundleName));
                }
                else
                {
                    newDownload = new WWW(GetServerLink() + bundleName);
                }
                download = newDownload;
                while (!newDownload.isDone && string.IsNullOrEmpty(newDownload.error))
                {
                    yield return null;
                }
                createdBundle = newDownload.assetBundle;
            }
            else
            {
                string path = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;
                // Windows players use backslash paths, either under persistentDataPath or, when
                // isWebGL is set, in the AssetBundles/WebGL/<version> folder under the data path.
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    if (isWebGL)
                    {
                        path = Application.dataPath.Replace("/", "\\") + "\\AssetBundles\\WebGL\\" + clientAssetBundlesVersion.ToString() + "\\" + bundleName;
                    }
                    else
                    {
                        path = Application.persistentDataPath.Replace("/", "\\") + "\\" + clientAssetBundlesVersion.ToString() + "\\" + bundleName;
                    }
                }
                if (Application.platform == RuntimePlatform.WindowsEditor && isWebGL)
                {
                    path = Application.dataPath + "/AssetBundles/WebGL/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;
                }
                // If the entry is already marked loaded, its bundle is reused instead of loading
                // the file again.
                if (!loadedBundles[bundleName].isLoaded)
                {
                    AssetBundleCreateRequest assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(path);
                    yield return assetBundleCreateRequest;
                    createdBundle = assetBundleCreateRequest.assetBundle;
                    assetBundleCreateRequest = null;
                }
                else
                {
                    createdBundle = loadedBundles[bundleName].loadedBundle;
                }
            }
            isBundleLoadingNow = false;
            loadedBundles[bundleName].isLoaded = true;
            loadedBundles[bundleName].loadedBundle = createdBundle;
            loadedBundles[bundleName].timeToUnload = 10f;
            // On web builds each loaded bundle gets one freeze, which keeps it out of timed and
            // forced unloads.
            if (isWeb)
            {
                FreezeAssetBundle(bundleName);
            }
            // The queue head is removed and the current name cleared before the finish event is
            // raised.
            loadingQueue.Remove(bundleName);
            currentLoadingBundleName = string.Empty;
            loadedBundles[bundleName].RaiseEvent();
            if (loadingQueue.Count > 0)
            {
                Instance.StartCoroutine(AsyncLoadBundle(loadingQueue[0]));
            }
            else
            {
                // The unload lock lifts only once the whole queue has drained.
                isNeedLockUnloadProcess = false;
            }
        }
    }

    /// <summary>
    /// Linear search of the manifest; returns 0 when the name is not listed.
    /// </summary>
    public static int GetBundleVersion(string bundleName)
    {
        for (int i = 0; i < bundleRowsInManifest.Count; i++)
        {
            if (bundleRowsInManifest[i].bundleName == bundleName)
            {
                return bundleRowsInManifest[i].bundleVersion;
            }
        }
        return 0;
    }

    /// <summary>
    /// Removes a delegate from a pending load so it is not called when the bundle finishes.
    /// </summary>
    public static void ReleaseEvent(string bundleName, OnFinishLoad onLoadDelegate)
    {
        bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName))
        {
            loadedBundles[bundleName].finishLoadEvent -= onLoadDelegate;
        }
    }

    public static bool IsBundleAlreadyLoaded(string bundleName)
    {
        bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].isLoaded)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each freeze blocks timed and forced unloads until an UnFreeze matches it, and it also resets
    /// the lifetime to 10.
    /// </summary>
    public static void FreezeAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName))
        {
            loadedBundles[bundleName].freezeCount++;
            loadedBundles[bundleName].timeToUnload = 10f;
        }
    }

    /// <summary>
    /// The count never goes below zero.
    /// </summary>
    public static void UnFreezeAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].freezeCount > 0)
        {
            loadedBundles[bundleName].freezeCount--;
        }
    }

    /// <summary>
    /// Unloads at once unless the bundle is frozen; Unload(false) leaves assets already taken from
    /// the bundle alive, and the entry is removed from the dictionary.
    /// </summary>
    public static void ForceUnloadAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);
        if (loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].loadedBundle != null && loadedBundles[bundleName].freezeCount == 0)
        {
            loadedBundles[bundleName].loadedBundle.Unload(false);
            loadedBundles.Remove(bundleName);
            unloadedCount++;
        }
    }

    /// <summary>
    /// On low-RAM devices only, this tries to unload every loaded, unfrozen bundle, then releases
    /// unreferenced assets and resets unloadedCount.
    /// </summary>
    public static void ForceUnloadAllBundlesForLow()
    {
        if (isLowRamDevice)
        {
            string[] keys = new string[loadedBundles.Keys.Count];
            // Keys are copied first because ForceUnloadAssetBundle removes dictionary entries.
            loadedBundles.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (loadedBundles[keys[i]].isLoaded && loadedBundles[keys[i]].freezeCount == 0 && loadedBundles[keys[i]].loadedBundle != null)
                {
                    ForceUnloadAssetBundle(loadedBundles[keys[i]].loadedBundle.name);
                }
            }
            Resources.UnloadUnusedAssets();
            unloadedCount = 0;
        }
    }

    /// <summary>
    /// Each call subtracts the frame time from the countdown, and about once per second each
    /// loaded, unfrozen bundle's lifetime drops by one. A bundle left untouched for ten passes is
    /// unloaded and removed, and the whole method is skipped while an async load chain holds the
    /// lock.
    /// </summary>
    public static void UpdateBundlesLiveTime()
    {
        if (isNeedLockUnloadProcess)
        {
            return;
        }
        updateInterval -= Time.deltaTime;
        if (updateInterval > 0f)
        {
            return;
        }
        updateInterval = 1f;
        int expiredCount = 0;
        
        // Expired keys are gathered and removed after the loop because the dictionary cannot
        // change during foreach. idForDelete grows when more keys expire in one pass.
        foreach (KeyValuePair<string, BundleData> current in loadedBundles)
        {
            if (current.Value.isLoaded && current.Value.freezeCount == 0)
            {
                current.Value.timeToUnload -= 1f;
                if (current.Value.timeToUnload <= 0f)
                {
                    if (current.Value.loadedBundle != null)
                    {
                        current.Value.loadedBundle.Unload(false);
                    }
                    if (expiredCount == idForDelete.Length)
                    {
                        // Example: with 20 slots, a 21st expiry grows the buffer to 40.
                        Array.Resize(ref idForDelete, expiredCount * 2);
                    }
                    idForDelete[expiredCount] = current.Key;
                    expiredCount++;
                }
            }
        }
        for (int i = 0; i < expiredCount; i++)
        {
            loadedBundles.Remove(idForDelete[i]);
            unloadedCount++;
        }
        // Example: on a low-RAM device the fourth unload since the last sweep triggers
        // Resources.UnloadUnusedAssets.
        if (unloadedCount > 10 || (isLowRamDevice && unloadedCount > 3))
        {
            Resources.UnloadUnusedAssets();
            unloadedCount = 0;
        }
    }

    /// <summary>
    /// Loads sprites from an already-loaded bundle into BundleSprite's per-bundle list and
    /// name-to-index table, skipping names already present; it does nothing if the bundle is not
    /// loaded. The bundle stays frozen across the yields so it cannot expire, and afterwards the
    /// callback runs and CheckAtlasFill may load the remaining sprites.
    /// </summary>
    public IEnumerator SpritesFromAssetAsync(string bundle_name, string[] assetsNames, Action act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name);
        if (loadedBundles.ContainsKey(changedBundleName) && loadedBundles[changedBundleName].isLoaded)
        {
            isLoadingInProcess = true;
            FreezeAssetBundle(bundle_name);
            string[] allAssetNames = loadedBundles[changedBundleName].loadedBundle.GetAllAssetNames();
            for (int j = 0; j < allAssetNames.Length; j++)
            {
                int slashIndex = allAssetNames[j].LastIndexOf("/");
                // Strips the folder and the last four characters, so assets/ui/icon.png becomes
                // icon.
                allAssetNames[j] = allAssetNames[j].Substring(slashIndex + 1, allAssetNames[j].Length - 4 - slashIndex - 1);
            }
            // A null or empty request loads every asset in the bundle.
            if (assetsNames == null || (assetsNames != null && assetsNames.Length == 0))
            {
                assetsNames = allAssetNames;
            }
            
            for (int i = 0; i < assetsNames.Length; i++)
            {
                // Null slots are skipped, since CheckAtlasFill passes arrays padded with nulls.
                if (assetsNames[i] == null || (BundleSprite.spriteNamesInAtlases.ContainsKey(bundle_name) && BundleSprite.spriteNamesInAtlases[bundle_name].ContainsKey(assetsNames[i])))
                {
                    continue;
                }
                AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(assetsNames[i]);
                yield return assetRequest;

                if (assetRequest.asset == null)
                {
                    Debug.Log("FAILED GET " + assetsNames[i]);
                }

                Sprite currentSprite = assetRequest.asset as Sprite;
                // The tables for this bundle are created on the first request, even when the
                // sprite failed to load.
                if (!BundleSprite.IsAtlasLoaded(bundle_name))
                {
                    BundleSprite.loadedAtlases[bundle_name] = new List<Sprite>();
                    BundleSprite.spriteNamesInAtlases[bundle_name] = new Dictionary<string, int>();
                }
                if (currentSprite == null)
                {
                    continue;
                }
                string name = currentSprite.name;
                if (!BundleSprite.spriteNamesInAtlases[bundle_name].ContainsKey(name))
                {
                    BundleSprite.loadedAtlases[bundle_name].Add(currentSprite);
                    // The value is the sprite's index in the loadedAtlases list, so the third
                    // sprite added gets 2.
                    BundleSprite.spriteNamesInAtlases[bundle_name].Add(name, BundleSprite.spriteNamesInAtlases[bundle_name].Count);
                }
            }
            UnFreezeAssetBundle(bundle_name);
            act();
            isLoadingInProcess = false;
            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Loads one sprite by its lower-cased name and passes it, or null, to the callback, with the
    /// bundle frozen across the yield; it does nothing if the bundle is not loaded.
    /// </summary>
    public IEnumerator SpriteFromAssetAsync(string bundle_name, string asset_name, Action<Sprite> act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name).ToLower();
        if (loadedBundles.ContainsKey(changedBundleName) && loadedBundles[changedBundleName].isLoaded)
        {
            FreezeAssetBundle(bundle_name);
            AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(asset_name.ToLower());
            yield return assetRequest;
            act(assetRequest.asset as Sprite);
            UnFreezeAssetBundle(bundle_name);
            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Loads each named asset in turn and passes all assets of that request to the callback, so the
    /// callback runs once per name.
    /// </summary>
    public IEnumerator SpritesBundleFromAssetAsync(string bundle_name, string[] assetsNames, Action<UnityEngine.Object[]> act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name).ToLower();
        if (loadedBundles.ContainsKey(changedBundleName) && loadedBundles[changedBundleName].isLoaded)
        {
            FreezeAssetBundle(bundle_name);
            for (int i = 0; i < assetsNames.Length; i++)
            {
                AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(assetsNames[i].ToLower());
                yield return assetRequest;
                act(assetRequest.allAssets);
            }
            UnFreezeAssetBundle(bundle_name);
            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Fills the bundle's sprite table toward every asset: if fewer names are cached than the
    /// bundle holds, it starts SpritesFromAssetAsync for only the missing names and marks the atlas
    /// full when that finishes. Guards stop a second fill while one runs or after one has
    /// completed. An entry for bundle_name must already exist in spriteNamesInAtlases, because the
    /// indexer throws otherwise.
    /// </summary>
    public void CheckAtlasFill(string bundle_name)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name);
        if (!loadedBundles.ContainsKey(changedBundleName) || bundlesLoadingToFull.Contains(changedBundleName) || BundleSprite.atlasLoadedToFull.Contains(bundle_name))
        {
            return;
        }
        bundlesLoadingToFull.Add(changedBundleName);
        string[] allAssetNames = loadedBundles[changedBundleName].loadedBundle.GetAllAssetNames();
        Dictionary<string, int> cachedSpriteNames = BundleSprite.spriteNamesInAtlases[bundle_name];
        // Example: 3 cached names against 5 assets starts a fill, while 5 against 5 just clears
        // the in-progress mark.
        if (cachedSpriteNames.Count < allAssetNames.Length)
        {
            for (int i = 0; i < allAssetNames.Length; i++)
            {
                int slashIndex = allAssetNames[i].LastIndexOf("/");
                allAssetNames[i] = allAssetNames[i].Substring(slashIndex + 1, allAssetNames[i].Length - 4 - slashIndex - 1);
            }
            // Sized for all assets; slots after missingCount stay null and are skipped by
            // SpritesFromAssetAsync.
            string[] missingNames = new string[allAssetNames.Length];
            int missingCount = 0;
            for (int j = 0; j < allAssetNames.Length; j++)
            {
                if (!cachedSpriteNames.ContainsKey(allAssetNames[j]))
                {
                    missingNames[missingCount] = allAssetNames[j];
                    missingCount++;
                }
            }
            StartCoroutine(SpritesFromAssetAsync(bundle_name, missingNames, delegate
            {
                bundlesLoadingToFull.Remove(changedBundleName);
                BundleSprite.atlasLoadedToFull.Add(bundle_name);
            }));
        }
        else
        {
            bundlesLoadingToFull.Remove(changedBundleName);
        }
    }

    /// <summary>
    /// While a bundle downloads after moovie_0 is cached, this publishes a progress value each
    /// frame. With fake progress on, the first phase eases from 0.1 toward 0.5 over
    /// fake_half_load_time seconds while real progress is under 0.5, the second maps real progress
    /// 0 to 0.85 onto real_moment to 0.99, and beyond that it holds 0.99. The real value wins
    /// whenever it is higher.
    /// </summary>
    private void Update()
    {
        if (is_moovie_loaded && !isConnectionProblem && !isWeb && isBundleLoadingNow && download != null)
        {
            real_progress = GetRealProgress();
            if (is_fake_progress)
            {
                fake_progress_timer += Time.deltaTime;
                if (fake_progress_timer <= fake_half_load_time && real_progress < 0.5f)
                {
                    real_moment = ((real_progress <= 0.5f) ? 0.5f : real_progress);
                    // Example: after 15 seconds with real progress 0.2, Lerp(0.1, 0.5, 0.5) gives
                    // 0.3.
                    fake_progress = Mathf.Lerp(0.1f, real_moment, fake_progress_timer / fake_half_load_time);
                }
                else if (real_progress <= 0.85f)
                {
                    // Reached once the timer passes the half time or real progress reaches 0.5;
                    // for example real progress 0.6 with real_moment 0.5 gives about 0.85.
                    fake_progress = Mathf.Lerp(real_moment, 0.99f, real_progress / 0.85f);
                }
                else
                {
                    fake_progress = 0.99f;
                }
                if (real_progress > fake_progress)
                {
                    fake_progress = real_progress;
                }
            }
            else
            {
                fake_progress = real_progress;
            }
            BundleManager.UpdateProgressBar(fake_progress);
        }
    }

    /// <summary>
    /// Maps the request's 0..1 progress into this bundle's share of the total, so halfway through a
    /// 0.4 to 0.6 share gives 0.5.
    /// </summary>
    private static float GetRealProgress()
    {
        return Mathf.Lerp(startProgress, endProgress, download.progress);
    }

    /// <summary>
    /// Always returns Android; this name selects the manifest resource and the server folder.
    /// </summary>
    public static string GetPlatformName()
    {
        return BuildPlatforms.Android.ToString();
    }

    /// <summary>
    /// Throws if the file does not exist, so the callers here check that it exists first.
    /// </summary>
    public static long GetFileLength(string filePath)
    {
        FileInfo fileInfo = new FileInfo(filePath);
        return fileInfo.Length;
    }

    /// <summary>
    /// Takes the low 16 bits of the exception's HRESULT and compares them with two error codes; a
    /// match marks the disk as full.
    /// </summary>
    private static void CheckIsDiskFull(Exception ex)
    {
        int errorCode = Marshal.GetHRForException(ex) & 65535;
        if (errorCode == 39 || errorCode == 112)
        {
            OnDiskIsFull();
        }
    }

    /// <summary>
    /// Sets the flag and picks the alert text: Russian when the system language is ru, English
    /// otherwise.
    /// </summary>
    public static void OnDiskIsFull()
    {
        isDiskFull = true;
        string systemLanguageInString = BaseFunctions.GetSystemLanguageInString();
        if (systemLanguageInString != null)
        {
            if (systemLanguageInString == "ru")
            {
                diskIsFullLocalizedMessage = "Ошибка загрузки файла. Недостаточно места.";
                return;
            }
        }
        diskIsFullLocalizedMessage = "Error downloading file. Insufficient storage available.";
    }

    /// <summary>
    /// Returns the name with a .low or .hd suffix, chosen by isLowRamDevice, when the manifest
    /// lists that variant; otherwise the name is returned unchanged. Example: ui becomes ui.low on
    /// a low-RAM device if ui.low is in the manifest, and the match is case-sensitive.
    /// </summary>
    public static string GetBundleNameByDeviceRam(string _bundleName)
    {
        string tempName = _bundleName + (isLowRamDevice ? ".low" : ".hd");
        if (bundleRowsInManifest.Exists((BundleRow row) => row.bundleName == tempName))
        {
            return tempName;
        }
        return _bundleName;
    }

    private static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Sets is_moovie_loaded the first time moovie_0 is reported; nothing here resets it.
    /// </summary>
    private static void CheckMoovieBundleState(string name)
    {
        if (!is_moovie_loaded && name == "moovie_0")
        {
            is_moovie_loaded = true;
        }
    }

    /// <summary>
    /// Reports the raw request progress with a floor of 0.1, so 0.05 shows as 0.1.
    /// </summary>
    private static void UpdateMoovieLoadProgress()
    {
        float progress = 0.1f;
        if (download.progress > 0.1f)
        {
            progress = download.progress;
        }
        BundleManager.UpdateProgressBar(progress);
    }

    public class WaitStruct
    {
        public string bundleName;

        public string[] assetName;

        public Action<Sprite[]> action;

        public WaitStruct(string bundle_name, string[] asset_name, Action<Sprite[]> _action)
        {
            bundleName = bundle_name;
            assetName = asset_name;
            action = _action;
        }
    }

    /// <summary>
    /// Signature of onConncetionProblem; true means downloads are failing.
    /// </summary>
    public delegate void ConnectionProblem(bool isProblemExist);
}
