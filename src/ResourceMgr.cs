using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads what the game names by path ("Prefabs/UI/...", "Json/GameData/...", "Fonts/..."), keeps it until released and
/// hands it out. Loads kept as static survive ReleaseAllRes (scene switches); folder bundles are kept by BundlePool.
/// </summary>
public class ResourceMgr
{
    static Dictionary<string, Object> s_ResDict = new Dictionary<string, Object>();
    static Dictionary<string, Object> s_StaticResDict = new Dictionary<string, Object>();
    // Text assets already read, until ResetTextDic (after an update brings newer json).
    static Dictionary<string, TextAsset> s_TextDict = new Dictionary<string, TextAsset>();
    static int s_LoadAssetCorNum = 0;

    public static IEnumerator LoadResBundle(string path, LoadAssetBundle_Callback callback = null)
    {
        return LoadResBundle(new List<string>() { path }, callback);
    }

    public static IEnumerator LoadResBundle(IEnumerable<string> paths, LoadAssetBundle_Callback callback = null)
    {
        return LoadRes(paths, s_ResDict, callback);
    }

    public static IEnumerator LoadStaticResBundle(string path, LoadAssetBundle_Callback callback = null)
    {
        return LoadStaticResBundle(new List<string>() { path }, callback);
    }

    public static IEnumerator LoadStaticResBundle(IEnumerable<string> paths, LoadAssetBundle_Callback callback = null)
    {
        return LoadRes(paths, s_StaticResDict, callback);
    }

    static IEnumerator LoadRes(IEnumerable<string> paths, Dictionary<string, Object> dict, LoadAssetBundle_Callback callback)
    {
        s_LoadAssetCorNum++;
        bool loaded = false;
        foreach (string path in paths)
        {
            if (!s_ResDict.ContainsKey(path) && !s_StaticResDict.ContainsKey(path))
            {
                Object res = Resources.Load(path);
                if (res == null)
                {
                    Debug.LogWarning("ResourceMgr load " + path + " failed.");
                    continue;
                }
                dict[path] = res;
                loaded = true;
            }
        }
        // Loading is asynchronous for the callers: the callback comes a frame later; what was all loaded before is
        // there at once (the town loads its players' models first, so that each is made before its spawner looks again)
        if (loaded)
            yield return null;
        s_LoadAssetCorNum--;
        if (callback != null)
        {
            callback();
        }
    }

    // Folder bundles ("Prefabs/Story/story01") go to BundlePool, which maps each "folder/file" to its bundle.
    public static IEnumerator LoadFolderResBundle(List<string> folders, LoadAssetBundle_Callback callback = null)
    {
        MonoBehaviour host = UIManager.GetCoroutineHost();
        yield return host.StartCoroutine(BundlePool.LoadBundles(host, folders));
        if (callback != null)
        {
            callback();
        }
    }

    // Reads the json folder bundle into the pool, so the tables are found by "Json/GameData/name".
    public static IEnumerator DealTextAsset(string folder)
    {
        MonoBehaviour host = UIManager.GetCoroutineHost();
        yield return host.StartCoroutine(BundlePool.LoadBundle(host, folder));
    }

    public static void ResetTextDic()
    {
        s_TextDict.Clear();
    }

    // What was loaded for path; with load, a path nobody loaded yet is loaded now and kept.
    public static T GetRes<T>(string path, bool load = false) where T : Object
    {
        if (typeof(T) == typeof(TextAsset) && s_TextDict.ContainsKey(path))
        {
            return s_TextDict[path] as T;
        }
        Object res = null;
        if (!s_ResDict.TryGetValue(path, out res) && !s_StaticResDict.TryGetValue(path, out res))
        {
            res = BundlePool.GetRes<T>(path);
            if (res == null && load)
            {
                res = Resources.Load(path);
                if (res != null)
                {
                    s_ResDict[path] = res;
                }
            }
        }
        T ret = res as T;
        if (ret is TextAsset)
        {
            s_TextDict[path] = ret as TextAsset;
        }
        return ret;
    }

    public static Font GetFont(string path)
    {
        return GetRes<Font>(path, true);
    }

    // An instance of the prefab at path, named as the prefab (no "(Clone)"). Under a parent it keeps the prefab's
    // local place, or with resetLocal sits at the parent's origin, or with keepWorld keeps its world place.
    // isAssetMgr false takes the prefab without keeping it here; release drops the kept prefab once instantiated.
    public static GameObject CreateGameObject(string path, Transform parent = null, bool resetLocal = false, bool keepWorld = false, bool isAssetMgr = true, bool release = false)
    {
        GameObject prefab = isAssetMgr ? GetRes<GameObject>(path, true) : (GetRes<GameObject>(path) ?? Resources.Load(path) as GameObject);
        if (prefab == null)
        {
            Debug.LogError("ResourceMgr.CreateGameObject " + path + " failed.");
            return null;
        }
        GameObject obj = Object.Instantiate(prefab) as GameObject;
        obj.name = path.Substring(path.LastIndexOf('/') + 1);
        if (parent != null)
        {
            obj.transform.parent = parent;
            if (resetLocal)
            {
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
            }
            else if (!keepWorld)
            {
                obj.transform.localPosition = prefab.transform.localPosition;
                obj.transform.localRotation = prefab.transform.localRotation;
                obj.transform.localScale = prefab.transform.localScale;
            }
        }
        if (release)
        {
            ReleaseRes(path);
        }
        return obj;
    }

    // Drops what was kept for path; unloadAll as the engine's AssetBundle.Unload(true) (objects in use are not touched here).
    public static void ReleaseRes(string path, bool unloadAll = false)
    {
        s_ResDict.Remove(path);
        s_TextDict.Remove(path);
    }

    public static void ReleaseRes(List<string> paths)
    {
        for (int i = 0; i < paths.Count; i++)
        {
            ReleaseRes(paths[i]);
        }
    }

    public static void ReleaseStaticRes(string path)
    {
        s_StaticResDict.Remove(path);
        s_TextDict.Remove(path);
    }

    // On a scene switch: everything but the static loads.
    public static void ReleaseAllRes()
    {
        s_ResDict.Clear();
        s_TextDict.Clear();
        Resources.UnloadUnusedAssets();
    }

    public static void ReleaseUnusedRes()
    {
        Resources.UnloadUnusedAssets();
    }

    public static void ResetLoadAssetCorNum()
    {
        s_LoadAssetCorNum = 0;
    }
}
