/*
 * Caches loaded asset bundles together with an index from resource path to the bundle that holds
 * it. LoadBundle fetches "<path>.assetbundle" from the URL chosen by AssetBundleManage and stores
 * the WWW under the bundle path. It reads the bundle's main asset as a text list of file names and
 * indexes each one as "bundlePath/file". GetRes uses that index to load a named asset from its
 * bundle. UnloadBundles and Clear unload bundles and drop the matching index entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BundlePool
{
    //Key=Bundle名  Value=WWW
    static Dictionary<string, WWW> s_BundleDict = new Dictionary<string, WWW>();
    //Key=资源路径  Value=Bundle和资源名
    static Dictionary<string, Info> s_ResRefDict = new Dictionary<string, Info>();

    //清除缓冲池
    public static void Clear()
    {
        foreach (KeyValuePair<string, WWW> kv in s_BundleDict)
        {
            WWW www = kv.Value;
            // Unload(false) frees the bundle's data but leaves objects already loaded from it
            // alive.
            www.assetBundle.Unload(false);
            www.Dispose();
        }
        s_BundleDict.Clear();
        // The index is cleared here without calling ResourceMgr.ReleaseRes, which RemoveResRefs
        // does call.
        s_ResRefDict.Clear();
    }

    //删除资源引用
    private static void RemoveResRefs(WWW www)
    {
        // Keys are gathered first because a Dictionary cannot be changed while it is being
        // enumerated.
        List<string> removePathList = new List<string>();
        foreach (KeyValuePair<string, Info> kv in s_ResRefDict)
        {
            if (kv.Value.www == www)
            {
                removePathList.Add(kv.Key);
            }
        }
        foreach (string key in removePathList)
        {
            ResourceMgr.ReleaseRes(key, true);
            s_ResRefDict.Remove(key);
        }
    }

    //卸载多个Bundle包里的资源
    public static void UnloadBundles(List<string> bundlePaths)
    {
        for (int i = 0; i < bundlePaths.Count; i++)
        {
            UnloadBundle(bundlePaths[i]);
        }
        // Runs once after every listed bundle is unloaded, freeing objects nothing references any
        // more.
        Resources.UnloadUnusedAssets();
    }

    //删除bundle包
    private static void UnloadBundle(string bundlePath)
    {
        if (s_BundleDict.ContainsKey(bundlePath))
        {
            WWW www = s_BundleDict[bundlePath];
            RemoveResRefs(www);
            www.assetBundle.Unload(false);
            www.Dispose();
            s_BundleDict.Remove(bundlePath);
            Debug.Log("UnloadBundle " + bundlePath);
        }
    }

    //加载多个Bundle包，参数Bundle包路径
    public static IEnumerator LoadBundles(MonoBehaviour mono, List<string> bundlePaths)
    {
        for (int i = 0; i < bundlePaths.Count; i++)
        {
            // Bundles load one after another, and each waits for the previous one to finish.
            yield return mono.StartCoroutine(LoadBundle(mono, bundlePaths[i]));
        }
    }

    public static IEnumerator LoadBundle(MonoBehaviour mono, string bundlePath)
    {
        WWW www = new WWW(AssetBundleManage.GetAssetBundlePathUrl(bundlePath + ".assetbundle"));
        yield return www;
        // A failed download or a missing bundle leaves both dictionaries unchanged and reports
        // nothing.
        if (www != null && www.error == null && www.assetBundle != null)
        {
            Debug.Log("LoadBundle " + bundlePath);
            s_BundleDict[bundlePath] = www;

            //将bundle和资源的关系缓存下来
            TextAsset mainTxt = www.assetBundle.mainAsset as TextAsset;
            if (mainTxt != null)
            {
                // Text "a.prefab\r\nb.png" in bundle "ui" yields the keys "ui/a.prefab" and
                // "ui/b.png", and blank lines are dropped.
                string[] files = mainTxt.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < files.Length; j++)
                {
                    string resPath = bundlePath + "/" + files[j];
                    s_ResRefDict[resPath] = new Info(www, files[j]);
                }
            }
        }
    }

    public static T GetRes<T>(string resPath) where T : UnityEngine.Object
    {
        if (!s_ResRefDict.ContainsKey(resPath))
        {
            // Also null when the bundle's main asset was not a TextAsset, since none of its files
            // were indexed.
            return null;
        }
        Info info = s_ResRefDict[resPath];
        // The "as T" cast yields null when the stored asset is not of type T.
        return info.www.assetBundle.Load(info.path, typeof(T)) as T;
    }

    /// <summary>
    /// Pairs the owning WWW with the asset's name inside that bundle.
    /// </summary>
    class Info
    {
        public string path;
        public WWW www;
        public Info(WWW www, string path)
        {
            this.www = www;
            this.path = path;
        }
    }
}
