/*
 * Keeps asset bundles on disk, with a separate folder per app version, and loads them. It fetches
 * a shared common bundle before each requested bundle. A request first tries the cached files
 * under the persistent data path. A bundle that loads and has a scene is reported to the caller's
 * callback with true. Otherwise the file is removed, and a coroutine downloads from the version's
 * server folder, saves the bytes and reports false. A sync dialog under the active scene's canvas
 * shows progress, and every download loop polls a shared stop flag.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour {

    /// <summary>
    /// Base of the remote folder; Awake appends the version number and a platform segment to it to
    /// build bundleURL.
    /// </summary>
    private string serverRoot = "http://cdn.example/assets/test";

    /// <summary>
    /// File name of the shared bundle, used both on the server and on disk; it is fetched before
    /// any other bundle.
    /// </summary>
    private string commonRes = "_commonres";

    /// <summary>
    /// Set in Awake to the local cache folder, persistentDataPath/version; bundle and common-bundle
    /// file names are appended to it.
    /// </summary>
    private string localUrl;
    private string bundleURL;

    /// <summary>
    /// resAssetBundle keeps the common bundle for the whole session, while assetBundle holds only
    /// the latest scene bundle and is unloaded when another replaces it.
    /// </summary>
    private AssetBundle resAssetBundle;
    private AssetBundle assetBundle;

	/// <summary>
	/// Integer form of Application.version from CommonFunc; it separates both caches by version and
	/// is shown in error hints.
	/// </summary>
	private int numVersion;

    /// <summary>
    /// Shared cancel flag: set by StopDownload or by a failed request, cleared when a new request
    /// starts, and checked by every waiting loop.
    /// </summary>
    private bool bStop;
    /// <summary>
    /// Reused between progress polls so each 0.1 s wait doesn't allocate a new object.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(0.1f);
    private AssetBundleSyncDlg syncDlg;

    private static AssetBundleLoader instance = null;
    public delegate void AfterDownloadAction(bool bFromDisk);
    /// <summary>
    /// Callback for the current request; it is set to null right after being invoked, so later
    /// steps of the same request don't call it again.
    /// </summary>
    private AfterDownloadAction _afterDownloadAction;

    /// <summary>
    /// Activated when DownloadAssetBundleList gets through every bundle without the stop flag being
    /// set.
    /// </summary>
    private GameObject goMatch;

    /// <summary>
    /// Returns the copy registered in Awake; nothing here creates one, so it stays null until some
    /// loader has woken.
    /// </summary>
    public static AssetBundleLoader Instance()
    {
        return instance;
    }

    //Awake is always called before any Start functions
    void Awake()
    {
        // The first loader becomes the persistent singleton; any later copy destroys its object
        // and skips the path setup.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // platform stays empty, so bundleURL ends in the version folder followed by a trailing
        // slash.
        string platform = string.Empty;

		numVersion = CommonFunc.GetVersionNumWithString(Application.version);
        localUrl = string.Format("{0}/{1}", Application.persistentDataPath, numVersion);
        bundleURL = string.Format("{0}/{1}/{2}", serverRoot, numVersion,platform);
    }

    /// <summary>
    /// Only raises the flag; running download loops notice it on their next poll, dispose their
    /// request and end.
    /// </summary>
    public void StopDownload()
    {
        bStop = true;
    }

    /// <summary>
    /// 下载ab包，bundlename均用小写
    /// </summary>
    public void DownloadAssetBundle(string bundleName, AfterDownloadAction act)
    {
        // Clears any earlier cancel and stores the callback before any branch below can invoke it.
        bStop = false;
        _afterDownloadAction = act;
        string commonresPath = string.Format("{0}/{1}", localUrl, commonRes);
        string path = string.Format("{0}/{1}", localUrl, bundleName);

        // Loads the common bundle from disk once per session; a file that fails to load is deleted
        // together with the requested bundle, so both are downloaded again.
        if (resAssetBundle == null && File.Exists(commonresPath))
        {
            resAssetBundle = AssetBundle.LoadFromFile(commonresPath);
            if (resAssetBundle == null)
            {
                File.Delete(commonresPath);
                File.Delete(path);
            }
        }

        if (File.Exists(path))
        {
            // A loaded bundle whose first scene already matches bundleName is kept; any other is
            // unloaded with its assets before the file is opened again.
            if (assetBundle == null)
            {
                assetBundle = AssetBundle.LoadFromFile(path);
            }
            else
            {
                bool checkSuccess = false;
                string[] scenePathNames = assetBundle.GetAllScenePaths();
                if (scenePathNames.Length > 0)
                {
                    string assetBundleName = Path.GetFileNameWithoutExtension(scenePathNames[0]);
                    // The scene file name is lower-cased and compared with bundleName as given, so
                    // callers pass lower-case names; a scene Assets/Foo.unity matches only foo.
                    if (!string.IsNullOrEmpty(assetBundleName) && assetBundleName.ToLower() == bundleName)
                    {
                        checkSuccess = true;
                        Debug.Log("Same asset bundle");
                    }
                }

                if (!checkSuccess)
                {
                    assetBundle.Unload(true);
                    assetBundle = AssetBundle.LoadFromFile(path);
                }
            }

            // A bundle counts as valid when its first scene path yields a non-empty file name;
            // then the callback gets true and nothing is downloaded.
            if (assetBundle != null)
            {
                string[] scenePathNames = assetBundle.GetAllScenePaths();
                if (scenePathNames.Length > 0)
                {
                    string assetBundleName = Path.GetFileNameWithoutExtension(scenePathNames[0]);
                    if (!string.IsNullOrEmpty(assetBundleName))
                    {
                        if (_afterDownloadAction != null)
                        {
                            _afterDownloadAction(true);
                        }
                        _afterDownloadAction = null;
                        return;
                    }
                }
            }
            // Reaching here means the file failed to load or held no scene: the reference is
            // dropped, the file deleted and a fresh download started.
            assetBundle = null;
            File.Delete(path);
            ShowSyncDlg(bundleName);
        }
        else
        {
            Debug.Log("File do not Exist on Disk, begin to download");
            ShowSyncDlg(bundleName);
        }


    }

    /// <summary>
    /// Chooses the dialog's parent path from the active scene name; for scenes not listed the path
    /// is left empty.
    /// </summary>
    void InitSyncDlg()
    {
        string scenePath = string.Empty;
        switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
        {
            case "Login":
                scenePath = "/Canvas/UIRoot/ReUseUI";
                break;
            case "Hall":
                scenePath = "/Canvas";
                break;
            case "Shop":
                scenePath = "/Canvas";
                break;
        }
        Transform tsm = GetSyncDlg(scenePath);
        syncDlg = tsm != null ? tsm.GetComponent<AssetBundleSyncDlg>() : null;
    }

    /// <summary>
    /// A download starts only when a dialog was found; StopAllCoroutines first ends any earlier
    /// download chain on this object.
    /// </summary>
    void ShowSyncDlg(string bundleName)
    {
        InitSyncDlg();
        if (syncDlg != null)
        {
            Debug.Log("ShowSyncDlg");
            StopAllCoroutines();
            StartCoroutine(StartDownload(bundleName));
        }
    }

    /// <summary>
    /// Reuses and reactivates a child named AssetBundleSync under the parent, or instantiates the
    /// Resources prefab there; the large sibling index moves it to the end of the sibling order,
    /// above earlier siblings.
    /// </summary>
    Transform GetSyncDlg(string strParentName)
    {
        GameObject go = GameObject.Find(strParentName);
        if (go == null)
        {
            return null;
        }
        string strName = "AssetBundleSync";
        Transform trans = go.transform.Find(strName);
        if (trans == null)
        {
            GameObject prefabObj = Resources.Load("Prefabs/UI/AssetBundleSync") as GameObject;
            GameObject instanceObj = GameObject.Instantiate(prefabObj);
            instanceObj.transform.SetParent(go.transform, false);
            instanceObj.transform.SetSiblingIndex(6000);
            instanceObj.name = strName;
            instanceObj.SetActive(true);
            trans = instanceObj.transform;
        }
        else
        {
            trans.gameObject.SetActive(true);
        }

        return trans;
    }

    /// <summary>
    /// Reads the AssetBundleManifest asset from assetBundle and only logs the hash it records for
    /// bundleName.
    /// </summary>
    void CheckHash(string bundleName)
    {
        AssetBundleManifest bundleInfo = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        Hash128 hash = bundleInfo.GetAssetBundleHash(bundleName);
        Debug.Log("hash : " + hash);
    }

    /// <summary>
    /// 下载ab包协程，bundlename均小写
    /// </summary>
    IEnumerator StartDownload(string bundleName, bool bCloseSyncDlg = true)
    {
        // Runs strictly in sequence, waiting on each nested coroutine: first the common bundle,
        // then the requested one. A stop or failure in the first step prevents the second, and
        // bCloseSyncDlg decides whether the dialog hides after success.
        string path = string.Format("{0}/{1}", bundleURL, commonRes);
        //自定义方法下载资源
        yield return StartCoroutine(DownloadCommonRes(path, commonRes));
        if (bStop)
        {
            yield break;
        }

        path = string.Format("{0}/{1}", bundleURL, bundleName);
        yield return StartCoroutine(DownLoadAssetAndScene(path, bundleName, bCloseSyncDlg));
    }

    IEnumerator DownloadCommonRes(string path, string bundleName)
    {
        // Does nothing when the common bundle is already loaded, so a chain of downloads requests
        // it only until it succeeds.
        if (resAssetBundle == null)
        {
            string chineseName = GetGameChineseNameByLowercase(bundleName);
            WWW www_asset = new WWW(path);
            while (!www_asset.isDone)
            {
                if (bStop)
                {
                    www_asset.Dispose();
                    yield break;
                }
                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("下载 {0}...", chineseName), www_asset.progress);
                }
                yield return wait;
            }
            if (string.IsNullOrEmpty(www_asset.error))
            {
                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("{0}下载完成...", chineseName), 1.0f);
                }
                // The bytes are saved only when they form a loadable bundle, so a response that
                // isn't a bundle is never cached.
                resAssetBundle = www_asset.assetBundle;
                if (resAssetBundle != null)
                {
                    SaveAsset2LocalFile(localUrl, bundleName, www_asset.bytes, www_asset.bytes.Length);
                }
            }
            else
            {
                // On a network error the dialog shows the error and the version number at zero
                // progress. The stop flag is set, which ends StartDownload and any list loop.
                if (syncDlg != null)
                {
                    syncDlg.RefreshProgress(string.Format("{0}: {1}", www_asset.error, numVersion), 0.0f);
                }
                bStop = true;
            }
            www_asset.Dispose();
        }

    }

    IEnumerator DownLoadAssetAndScene(string path, string bundleName, bool bCloseSyncDlg)
    {
        string chineseName = GetGameChineseNameByLowercase(bundleName);
        WWW www_asset = new WWW(path);
        while (!www_asset.isDone)
        {
            if (bStop)
            {
                www_asset.Dispose();
                yield break;
            }
            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("下载 {0}...", chineseName), www_asset.progress);
            }
            yield return wait;
        }
        if (string.IsNullOrEmpty(www_asset.error))
        {
            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("{0}下载完成...", chineseName), 1.0f);
            }
            // The previous scene bundle is unloaded together with its loaded assets before the new
            // one is taken from the response.
            if (assetBundle != null)
            {
                assetBundle.Unload(true);
            }
            assetBundle = www_asset.assetBundle;

            if (assetBundle != null)
            {
                SaveAsset2LocalFile(localUrl, bundleName, www_asset.bytes, www_asset.bytes.Length);
                string[] scenePathNames = assetBundle.GetAllScenePaths();
                if (scenePathNames.Length > 0)
                {
                    string assetBundleName = Path.GetFileNameWithoutExtension(scenePathNames[0]);
                    if (!string.IsNullOrEmpty(assetBundleName))
                    {
                        // Success is reported with false, marking the bundle as freshly downloaded
                        // rather than read from disk.
                        if (_afterDownloadAction != null)
                        {
                            _afterDownloadAction(false);
                        }
                        _afterDownloadAction = null;

                        // During a list download the dialog stays open between entries and hides
                        // only after the last one.
                        if (syncDlg != null && bCloseSyncDlg)
                        {
                            syncDlg.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            if (syncDlg != null)
            {
                syncDlg.RefreshProgress(string.Format("{0}: {1}", www_asset.error, numVersion), 0.0f);
            }
            bStop = true;
        }
        www_asset.Dispose();
    }

    /// <summary>
    /// Creates the folder on first use and replaces any existing file, writing the first length
    /// bytes; both callers pass the whole array.
    /// </summary>
    void SaveAsset2LocalFile(string path, string fileName, byte[] info, int length)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        Stream stream = null;

        FileInfo file = new FileInfo(path + "/" + fileName);
        if (file.Exists)
        {
            file.Delete();
        }

        stream = file.Create();
        stream.Write(info, 0, length);
        stream.Flush();
        stream.Close();
        stream.Dispose();
    }

    #region 获取下载任务
    /// <summary>
    /// Maps a lower-case bundle name to a display name. commonRes has a fixed label; other names
    /// are compared with each lower-cased GameType between the loop's two named bounds, the upper
    /// bound excluded. No match gives an empty string.
    /// </summary>
    public string GetGameChineseNameByLowercase(string lowercaseName)
    {
        if (lowercaseName == commonRes)
        {
            return "公共资源";
        }
        for (GameType gameType = GameType.Carcassonne; gameType < GameType.ToyBlast; gameType++)
        {
            if (gameType.ToString().ToLower() == lowercaseName)
            {
                return CommonFunc.GetGameChineseName((int)gameType);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取需要下载的ab资源列表
    /// </summary>
    public void GetNeedDownload(List<string> sceneNameList, ref List<string> emptyList)
    {
        // Appends to emptyList each listed name whose file is missing from the version folder;
        // files that do exist are not opened or checked.
        string commonresPath = string.Format("{0}/{1}", localUrl, commonRes);
        if (resAssetBundle == null && File.Exists(commonresPath))
        {
            resAssetBundle = AssetBundle.LoadFromFile(commonresPath);
            // A cached common bundle that fails to load is deleted along with every listed bundle
            // file, and all names are reported as needed.
            if (resAssetBundle == null)
            {
                File.Delete(commonresPath);
                for (int i = 0; i < sceneNameList.Count; i++)
                {
                    emptyList.Add(sceneNameList[i]);
                    string path = string.Format("{0}/{1}", localUrl, sceneNameList[i]);
                    File.Delete(path);
                }
                return;
            }
        }

        for (int i = 0; i < sceneNameList.Count; i++)
        {
            string path = string.Format("{0}/{1}", localUrl, sceneNameList[i]);
            if (!File.Exists(path))
            {
                emptyList.Add(sceneNameList[i]);
            }
        }
    }
    #endregion

    /// <param name="match">游戏匹配</param>
    public void DownloadAssetBundleList(List<string> sceneNameList, GameObject match)
    {
        // Starts one coroutine that downloads every name in order; as with ShowSyncDlg, nothing
        // runs if no dialog is found.
        bStop = false;
        goMatch = match;
        InitSyncDlg();
        if (syncDlg != null)
        {
            Debug.Log("ShowSyncDlg");
            StopAllCoroutines();
            StartCoroutine(DownloadListInLoop(sceneNameList));
        }
    }

    IEnumerator DownloadListInLoop(List<string> bundleNameList)
    {
        // Only the last index closes the dialog: with three names, entries 0 and 1 leave it open
        // and entry 2 closes it. An empty list goes straight to activating the match object.
        for (int i = 0; i < bundleNameList.Count; i++)
        {
            yield return StartCoroutine(StartDownload(bundleNameList[i], i == bundleNameList.Count - 1));
            if (bStop)
            {
                yield break;
            }
        }

        if (goMatch != null)
        {
            goMatch.SetActive(true);
        }
    }

}
