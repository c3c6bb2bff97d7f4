/*
 * Fetches incremental asset updates over HTTP and tracks their progress. GetUpdateList reads the
 * local ver.txt and downloads the root list. For each newer version it compares every resource's
 * MD5 with the local file, filling m_UpdateDic and the pending size. GetResFromNet then deletes
 * marked files and runs doGetRes downloads in parallel, while RefreshLoadingUI reports speed and
 * progress and clears the shared m_NetFlag when nothing completes for a minute. UpdateEnd comes
 * last: it records the version and stops the progress loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public delegate void DownloadCallback(WWW www);

public class VersionUpdate
{
    
    /// <summary>
    /// capacity is the download size, or -1 to mark the file for deletion. folder is the version
    /// directory to fetch from. md5 is the expected hash passed to SaveAssetBundle.
    /// </summary>
    private class ResData
    {
        public int capacity;
        public string folder;
        public string md5;
    }

    /// <summary>
    /// resCap holds the file size as a float so RefreshLoadingUI can weight this request's partial
    /// progress.
    /// </summary>
    private class WWWData
    {
        public string name;
        public WWW www;
        public float resCap;
    }
	
    /// <summary>
    /// Counts the doGetRes coroutines in flight; GetResFromNet throttles on it and waits for it to
    /// reach 0.
    /// </summary>
    private int m_UpdateNum = 0;
    /// <summary>
    /// Set by GetResFromNet and cleared by UpdateEnd; RefreshLoadingUI loops while it is true.
    /// </summary>
    private static bool m_Updating = false;
    /// <summary>
    /// Pending size. GetUpdateList adds each queued file and subtracts any entry it replaces;
    /// doGetRes subtracts each saved file.
    /// </summary>
    private static int m_ResCapacity = 0;
    /// <summary>
    /// Snapshot of the pending size when downloading starts; it is the denominator of the progress
    /// fraction.
    /// </summary>
    private static int m_ResCapacityAll = 0;
    private List<WWWData> m_WWWlist = new List<WWWData>();
    /// <summary>
    /// While true, no progress UI is shown. GetUpdateList clears it when a newer version's root
    /// line has fewer than six fields, and nothing here sets it back.
    /// </summary>
    public static bool s_IsSilence = true;
    public static string RootFile = "Root.txt";
    public static string UpdateUrl = "http://update.example/Update/LQS/";
    private Dictionary<string, ResData> m_UpdateDic = new Dictionary<string, ResData>();
    private string m_UpdateVer = string.Empty;
    /// <summary>
    /// Recent speed samples, at most 11, averaged by averageSpeed.
    /// </summary>
    private List<int> speedList = new List<int>();

    public int UpdateDicCount { get { return m_UpdateDic.Count; } }
    public int UpdateResCapacity { get { return m_ResCapacity; } }
    public static int AllResCapacity { get { return m_ResCapacityAll; } }
    private float m_NextRes = 0;
    /// <summary>
    /// Shared by all downloads. True selects the 60-second stall check in doGetRes; false, set by
    /// RefreshLoadingUI, selects the 300-second cap. Any download that makes progress sets it back
    /// to true.
    /// </summary>
    private bool m_NetFlag = true;

    /// <summary>
    /// 资源下载完成
    /// </summary>
    public void UpdateEnd()
    {
        // GetUpdateList compares against the version written here, so calling this before
        // GetResFromNet finishes would record the version while files are still missing.
        writeUpdateVer();
        m_Updating = false;

        if (UIManager.UIExist<UI_ConfirmDialogModel2>())
        {
            UIManager.DestroyConfirmDialogModel2();
        }
    }

    /// <summary>
    /// 写入更新后的版本信息
    /// </summary>
    private void writeUpdateVer()
    {
        // Empty when GetUpdateList found no newer version, so ver.txt is left unchanged.
        if (m_UpdateVer.Equals(string.Empty))
        {
            return;
        }
        UICommon.CheckCreateFolder(AssetBundleManage.s_ABLocalPath, string.Empty);
        StreamWriter sw;
        FileInfo t = new FileInfo(AssetBundleManage.s_ABLocalPath + "ver.txt");
        // CreateText truncates an existing ver.txt, so the file holds only the new version line.
        sw = t.CreateText();

        sw.WriteLine(m_UpdateVer);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// 检查是否是大版本
    /// </summary>
    /// <param name="rootVer"></param>
    public static bool CheckBigVersion(string rootVer)
    {
        // VerCtrl.Version needs at least two dot-separated parts; with only one, verInfo[1]
        // throws.
        string[] verInfo = VerCtrl.Version.Split('.');
        int nowMajor, nowMinor;
        if (int.TryParse(verInfo[0], out nowMajor) && int.TryParse(verInfo[1], out nowMinor))
        {
            // Every "v" is dropped, the part before the first underscore is kept and carriage
            // returns are removed. With Version "1.05", "v1.04_120" gives major 1 and minor 4;
            // 1.05 is newer, so the update folder is reset and true is returned. Non-numeric parts
            // make int.Parse throw.
            string root = rootVer.Replace("v", string.Empty);
            root = root.Split('_')[0];

            root = root.Replace("\r", string.Empty);
            string[] rootInfo = root.Split('.');
            int rootMajor = int.Parse(rootInfo[0]);
            int rootMinor = rootInfo.Length > 1 ? int.Parse(rootInfo[1]) : 0;
            if (nowMajor > rootMajor || (nowMajor == rootMajor && nowMinor > rootMinor))
            {
                AssetBundleManage.ResetUpdateFolder();
                return true;
            }
        }
        return false;
    }

    private static IEnumerator DownloadFile(string url, int retryTimes, DownloadCallback callback)
    {
        // Real time is used so the 15-second limit ignores Time.timeScale.
        float startTime = Time.realtimeSinceStartup;
        bool timeOutFlag = false;
        UIManager.ShowWaiting(0);
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - startTime > 15)
            {
                timeOutFlag = true;
                break;
            }
            yield return null;
        }
        UIManager.HideWaiting();

        if (www.error != null || timeOutFlag)
        {
            Debug.Log("www.error: " + www.error);
            // Up to three automatic retries run one second apart, four attempts in all. After that
            // the player must confirm the error dialog and the count restarts at 0, so the
            // download repeats until it succeeds.
            if (retryTimes < 3)
            {
                yield return new WaitForSeconds(1.0f);
                // Yielding on the nested coroutine makes this one finish only after the retry
                // does; the callback runs from whichever attempt succeeds.
                yield return UIManager.GetCoroutineHost().StartCoroutine(DownloadFile(url, retryTimes + 1, callback));
            }
            else
            {
                bool isRetry = false;
                UI_ConfirmDialogModel2.NetError(() =>
                    {
                        isRetry = true;
                    });
                while (!isRetry)
                {
                    yield return null;
                }
                yield return UIManager.GetCoroutineHost().StartCoroutine(DownloadFile(url, 0, callback));
            }
        }
        else if (callback != null)
        {
            // The callback runs only on success, so callers polling for a non-null WWW wait
            // through every retry.
            callback.Invoke(www);
        }
    }

    /// <summary>
    /// 获取更新列表
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator GetUpdateList(UpdateAssetBundle_Callback callback = null, int retryTimes = 0)
    {
        string url = UpdateUrl;
        string localPath = AssetBundleManage.s_ABLocalPath;
        FileInfo t = new FileInfo(localPath + "ver.txt");
        string updateVer = string.Empty;

        string currentVer = string.Empty;
        // currentVer keeps the file's trailing newline; int.Parse below tolerates surrounding
        // whitespace.
        if (t.Exists)//本地有版本或已经进入下一阶段
        {
            StreamReader sr = t.OpenText();
            currentVer = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            if (currentVer != string.Empty)
            {
                // Resets the update folder when the app's version is newer than the one recorded
                // locally.
                CheckBigVersion(currentVer);
            }
        }

        WWW wwwRoot = null;
        UIManager.GetCoroutineHost().StartCoroutine(DownloadFile(url + RootFile, 0, (WWW www) =>
        {
            wwwRoot = www;
        }));
        while (wwwRoot == null)
        {
            yield return null;
        }
        string[] verArr = wwwRoot.text.Split('\n');

        if (verArr.Length < 1)
        {

        }
        else if (verArr.Length == 1)
        {
            //无需资源更新
        }
        else
        {
            for (int i = 1; i < verArr.Length - 1; ++i)
            {
                string[] verInfo = verArr[i].Split(',');
                string[] verTime = verInfo[0].Split('_');
                string[] curTime = currentVer.Split('_');

                // A line needs at least five comma fields; the first is the version id, and its
                // number after the last underscore is what gets compared.
                if (verInfo.Length < 5)
                {
                    continue;
                }

                // An empty local version processes every line. Otherwise "v1.04_121" against a
                // local "v1.04_120" compares 121 > 120 and is processed. The empty check
                // short-circuits before curTime is parsed.
                if (currentVer.Equals(string.Empty) ||
                    int.Parse(verTime[verTime.Length - 1]) > int.Parse(curTime[curTime.Length - 1]))
                {
                    if (verInfo.Length < 6)
                    {
                        s_IsSilence = false;
                    }

                    // Lines are read in order, so updateVer ends as the last newer version, and
                    // later versions overwrite earlier entries for the same resource.
                    updateVer = verInfo[0];
                    if (!updateVer.Equals(string.Empty))
                    {
                        WWW wwwVer = null;
                        UIManager.GetCoroutineHost().StartCoroutine(DownloadFile(url + updateVer + "/ver.txt", 0, (WWW www) =>
                        {
                            wwwVer = www;
                        }));
                        while (wwwVer == null)
                        {
                            yield return null;
                        }
                        string[] updateResArr = wwwVer.text.Split('\n');
                        // A version's ver.txt lists resources as name,size,md5 from its third line
                        // on, again ignoring the last split element.
                        for (int resIdx = 2; resIdx < updateResArr.Length - 1; ++resIdx)
                        {
                            string[] resInfo = updateResArr[resIdx].Split(',');
                            // Names whose path resolves outside localPath are logged and skipped,
                            // so they never enter m_UpdateDic.
                            if (!IsInsideLocalPath(localPath, resInfo[0]))
                            {
                                Debug.LogError("invalid res name: " + resInfo[0]);
                                continue;
                            }
                            // A name with no hash marks the file for deletion; any size queued for
                            // it earlier is taken back off the pending total.
                            if (resInfo.Length < 3)
                            {
                                ResData resData = new ResData();
                                resData.capacity = -1;
                                resData.folder = updateVer;

                                if (m_UpdateDic.ContainsKey(resInfo[0]) && m_UpdateDic[resInfo[0]].capacity > 0)
                                {
                                    m_ResCapacity -= m_UpdateDic[resInfo[0]].capacity;
                                }

                                m_UpdateDic[resInfo[0]] = resData;
                                continue;
                            }

                            // The listed hash loses spaces and carriage returns, and the local
                            // hash loses dashes and is lowercased, so both are compared as plain
                            // lowercase hex.
                            resInfo[2] = resInfo[2].Replace("\r", string.Empty);
                            resInfo[2] = resInfo[2].Replace(" ", string.Empty);
                            string md5Str = AssetBundleManage.GetMD5(localPath + resInfo[0]);
                            if (md5Str != null)
                            {
                                md5Str = md5Str.Replace("-", string.Empty);
                                md5Str = md5Str.ToLower();

                                // A matching local file is left alone, and m_UpdateDic is not
                                // touched.
                                if (!resInfo[2].Equals(md5Str))
                                {
                                    ResData resData = new ResData();
                                    resData.capacity = int.Parse(resInfo[1]);
                                    resData.folder = updateVer;
                                    resData.md5 = resInfo[2];

                                    if (m_UpdateDic.ContainsKey(resInfo[0]) && m_UpdateDic[resInfo[0]].capacity > 0)
                                    {
                                        m_ResCapacity -= m_UpdateDic[resInfo[0]].capacity;
                                    }

                                    m_UpdateDic[resInfo[0]] = resData;
                                    m_ResCapacity += resData.capacity;
                                }
                                continue;
                            }

                            {
                                // Reached only when GetMD5 returned null; the file is queued
                                // without a comparison.
                                ResData resData = new ResData();
                                resData.capacity = int.Parse(resInfo[1]);
                                resData.folder = updateVer;
                                resData.md5 = resInfo[2];

                                if (m_UpdateDic.ContainsKey(resInfo[0]) && m_UpdateDic[resInfo[0]].capacity > 0)
                                {
                                    m_ResCapacity -= m_UpdateDic[resInfo[0]].capacity;
                                }

                                m_UpdateDic[resInfo[0]] = resData;
                                m_ResCapacity += resData.capacity;
                            }
                        }
                    }
                }
            }

            // m_UpdateVer and the callback are reached only when the root list splits into more
            // than one line.
            m_UpdateVer = updateVer;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form and requires the file path to start with the root plus
    /// a separator. With root /data/ab/, the name "../x" resolves to /data/x and is rejected, and
    /// the added separator keeps /data/abc from matching. Any path exception also returns false.
    /// </summary>
    private static bool IsInsideLocalPath(string localPath, string name)
    {
        try
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(localPath) ? "." : localPath);
            root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(localPath + name);
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 从服务器获取资源
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetResFromNet()
    {
        // Taking the snapshot before any download starts gives RefreshLoadingUI a fixed
        // denominator.
        m_ResCapacityAll = m_ResCapacity;
        UI_Updating uiUpdate = UIManager.GetUpdating();
        uiUpdate.FadeFrameMax = 0;
        m_Updating = true;
        if (!s_IsSilence)
        {
            uiUpdate.SetDownloadSpeed(0, 0);
            UIManager.GetCoroutineHost().StartCoroutine(RefreshLoadingUI());
        }

        foreach (var item in m_UpdateDic)
        {
            if (item.Value.capacity == -1)
            {
                // Entries with capacity -1 are deleted locally and never downloaded.
                AssetBundleManage.DelAssetBundle(item.Key);
                continue;
            }

            string url = UpdateUrl;
            string folder = item.Value.folder;

            // doGetRes increments m_UpdateNum before its first yield, and StartCoroutine runs it
            // to that point at once, so the count is current here and at most nine downloads run
            // together.
            while (m_UpdateNum > 8)
            {
                yield return null;
            }

            UIManager.GetCoroutineHost().StartCoroutine(doGetRes(url, folder, item.Key, item.Value));
        }

        // A retry is started right after the failed attempt decrements the count and increments it
        // again at once, so this wait also covers retries.
        while (m_UpdateNum > 0)
        {
            yield return null;
        }
    }

    private IEnumerator doGetRes(string url, string folder, string key, ResData resData, int times = 0)
    {
        m_UpdateNum++;
        Debug.LogWarning("GetResFromNet :" + url + folder + "/Res/" + key);
        WWW www = new WWW(url + folder + "/Res/" + key);
        Debug.Log("item.Key: " + key);
        WWWData wwwData = new WWWData();
        wwwData.name = key;
        wwwData.www = www;
        wwwData.resCap = resData.capacity;
        // Registering the request lets RefreshLoadingUI count its partial progress; it is removed
        // when the request ends.
        m_WWWlist.Add(wwwData);

        float start = Time.realtimeSinceStartup;

        //wait for downloads
        float wwwStart = Time.realtimeSinceStartup;
        float progress = 0;
        bool reSend = false;
        // While m_NetFlag is true, the request restarts after 60 s without progress, and each gain
        // in progress resets that clock. While it is false, the clock resets every frame and only
        // the 300 s cap from the request's start applies.
        while (!www.isDone)
        {
            if (m_NetFlag)
            {
                if (Time.realtimeSinceStartup - start > 60.0f)
                {
                    reSend = true;
                    break;
                }

                if (progress < www.progress)
                {
                    progress = www.progress;
                    start = Time.realtimeSinceStartup;
                    m_NetFlag = true;
                }
            }
            else
            {
                if (progress < www.progress)
                {
                    m_NetFlag = true;
                }
                progress = www.progress;
                start = Time.realtimeSinceStartup;

                if (Time.realtimeSinceStartup - wwwStart > 300.0f)
                {
                    reSend = true;
                    break;
                }
            }

            yield return null;
        }
        m_WWWlist.Remove(wwwData);

        m_UpdateNum--;

        // A failed, stalled or hash-mismatched file is requested again from scratch, with no retry
        // limit.
        if ((www.error != null) || reSend)
        {
            Debug.LogError(www.error + " " + www.url);

            //断线重连
            UIManager.GetCoroutineHost().StartCoroutine(doGetRes(url, folder, key, resData));
        }
        else
        {
            // Only a successful save lowers the pending size, so progress tracks stored files.
            if (AssetBundleManage.SaveAssetBundle(key, www, resData.md5))
            {
                m_ResCapacity -= resData.capacity;
                Debug.Log("Capacity: " + m_ResCapacity);

            }
            else
            {
                Debug.LogError("md5 check failed: " + key);

                UIManager.GetCoroutineHost().StartCoroutine(doGetRes(url, folder, key, resData));
            }
        }
    }

    /// <summary>
    /// Integer mean of the samples; it is only called right after a sample is added, so the list is
    /// never empty here.
    /// </summary>
    private int averageSpeed()
    {
        int total = 0;
        for (int i = 0; i < speedList.Count; ++i)
        {
            total += speedList[i];
        }

        return total / speedList.Count;
    }

    private IEnumerator RefreshLoadingUI()
    {
        float startTime = Time.realtimeSinceStartup;
        float checkNetStTime = Time.realtimeSinceStartup;
        int resRemain = m_ResCapacityAll;
        int checkResRemain = resRemain;

        while (m_Updating)
        {
            if (UIManager.UIExist<UI_Updating>())
            {
                float now = Time.realtimeSinceStartup;
                float cost = now - startTime;

                // Removing one sample whenever the list exceeds 10, before adding, keeps at most
                // 11.
                if (speedList.Count > 10)
                {
                    speedList.RemoveAt(0);
                }
                // Bytes finished since the last tick, integer-divided by 1000, over the elapsed
                // seconds: 200000 finished in 1.0 s gives 200.
                speedList.Add((int)((resRemain - m_ResCapacity) / 1000 / cost));

                int speed = averageSpeed();
                speed = Mathf.Max(speed, 1);
                float resCapacity = m_ResCapacity;
                // Partially downloaded bytes also count. With 1000 in all, 600 pending and one
                // 200-size request at progress 0.5, the fraction is 1 - 500/1000 = 0.5.
                for (int wwwIdx = 0; wwwIdx < m_WWWlist.Count; ++wwwIdx)
                {
                    resCapacity -= m_WWWlist[wwwIdx].www.progress * m_WWWlist[wwwIdx].resCap;
                }

                UI_Updating uiUpdate = UIManager.GetUpdating();
                uiUpdate.SetDownloadSpeed(speed, 1 - resCapacity / m_ResCapacityAll);

                startTime = now;
                resRemain = m_ResCapacity;

                // Once a minute, if the pending size has not dropped since the previous check,
                // downloads switch to the 300-second mode and an error dialog is shown unless
                // progress is at least 0.95.
                if (Time.realtimeSinceStartup - checkNetStTime > 60.0f)
                {
                    checkNetStTime = Time.realtimeSinceStartup;
                    if (checkResRemain <= resRemain)
                    {
                        m_NetFlag = false;
                        if (uiUpdate.UpdateProc < 0.95f)
                        {
                            UI_ConfirmDialogModel2.NetError(null);
                        }
                    }

                    checkResRemain = resRemain;
                }
            }

            // The loop runs only while m_Updating is set, which UpdateEnd clears; without
            // UI_Updating present it just waits.
            yield return new WaitForSeconds(1);
        }
    }
}
