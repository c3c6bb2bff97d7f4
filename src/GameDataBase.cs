/*
 * Loads static game tables from JSON text assets into per-type lists cached in StaticData, and
 * runs the start-up sequence that reads build text files, loads shared resources and preloads UI.
 * LoadData only registers a file name under the row type's name; GetData loads and concatenates
 * every registered file on its first request for that type and serves the cached list afterwards.
 * LoadCommonRes is a coroutine run on the UIManager host: it reads the bundle text files, loads
 * data, holds the logo screen for at least 2.5 seconds, closes it through CloseCompanyLogo, checks
 * device memory, runs the update check, preloads icons and tips, then invokes the callback and
 * initialises the SDK.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameDataBase
{
    protected static readonly string LOCAL_RES_PATH = "Json/GameData/";

    /// <summary>
    /// Returns the cached list when present; otherwise it loads every file registered for T and
    /// returns the result, or null when no file was registered or none could be read.
    /// </summary>
    public static List<T> GetData<T>()
    {
        System.Type tType = typeof(T);
        if (StaticData.s_GameDataBaseDicData.ContainsKey(tType))
        {
            return (List<T>)StaticData.s_GameDataBaseDicData[tType];
        }
        LoadDataFromDict<T>();
        if (StaticData.s_GameDataBaseDicData.ContainsKey(tType))
        {
            return (List<T>)StaticData.s_GameDataBaseDicData[tType];
        }
        return null;
    }

    /// <summary>
    /// Returns the same SortedDictionary on each call with a given T, creating it empty on first
    /// use; this method adds no entries.
    /// </summary>
    public static SortedDictionary<int, T> CreateGetFastData<T>()
    {//根据主键名创建快速查找字典
        System.Type tType = typeof(T);
        if (StaticData.s_GameDataBaseDicFastData.ContainsKey(tType) == false)
        {
            StaticData.s_GameDataBaseDicFastData[tType] = new SortedDictionary<int, T>();
        }

        return (SortedDictionary<int, T>)StaticData.s_GameDataBaseDicFastData[tType];
    }

    public static void LoadData<T>(string fileName) //给表名赋值的字符串，读取表
    {
        System.Type tType = typeof(T); //变量类型
        string tName = typeof(T).Name;
        // Files are keyed by the type's short Name while loaded rows are keyed by the Type itself,
        // so two row types with the same short name share one file list.
        if (StaticData.s_GameDataBaseTypeFileDict.ContainsKey(tName) == false)
        {
            StaticData.s_GameDataBaseTypeFileDict[tName] = new List<string>();
        }

        // Registering the same file twice adds it twice, and its rows would then be loaded twice.
        StaticData.s_GameDataBaseTypeFileDict[tName].Add(fileName);
    }

    //从字典中读数据
    public static void LoadDataFromDict<T>()
    {
        System.Type tType = typeof(T); //变量类型
        string tName = typeof(T).Name;
        if (StaticData.s_GameDataBaseTypeFileDict.ContainsKey(tName))
        {
            for (int i = 0; i < StaticData.s_GameDataBaseTypeFileDict[tName].Count; i++)
            {
                string s = StaticData.s_GameDataBaseTypeFileDict[tName][i]; //根据变量类名，读取这个类中的表的住文件名
                TextAsset txt = ResourceMgr.GetRes<TextAsset>(LOCAL_RES_PATH + s, true);
                if (txt != null)
                {
                    Debug.Log(s);
                    List<T> rows = GameJson.ToObject<List<T>>(txt.text);
                    // Rows from later files are appended to the list from earlier ones: for files
                    // A (3 rows) and B (2 rows) registered in that order, the type's list holds 5
                    // rows with A's first.
                    if (StaticData.s_GameDataBaseDicData.ContainsKey(tType))
                    {
                        List<T> loadedRows = (List<T>)StaticData.s_GameDataBaseDicData[tType];
                        for (int j = 0; j < rows.Count; j++)
                        {
                            loadedRows.Add(rows[j]);
                        }
                    }
                    else
                    {
                        StaticData.s_GameDataBaseDicData.Add(tType, rows); //Arcarda是List<T>类型
                    }
                }
                // The text asset is released after parsing whether or not it was found; only the
                // parsed rows are kept.
                ResourceMgr.ReleaseStaticRes(LOCAL_RES_PATH + s);
            }
        }
    }

    private static IEnumerator CloseCompanyLogo()
    {
        // Cleared either at once when the treaty has already been viewed, or by the treaty's Init
        // callback; the loop below polls it every frame.
        bool wait = true;

        if (UIManager.UIExist<UI_CompanyLogo>())
        {
            UIManager.DestroyCompanyLogo();
        }

        if (UIManager.UIExist<UI_CompanyLogoV>())
        {
            // These two logo variants fade out over 0.5 seconds before being destroyed, while the
            // first one is destroyed at once.
            yield return UIManager.GetCoroutineHost().StartCoroutine(UIManager.GetCompanyLogoV().FadeOut(0.5f));
            UIManager.DestroyCompanyLogoV();
        }

        if (UIManager.UIExist<UI_CompanyLogoGI>())
        {
            yield return UIManager.GetCoroutineHost().StartCoroutine(UIManager.GetCompanyLogoGI().FadeOut(0.5f));
            UIManager.DestroyCompanyLogoGI();
        }
        Debug.Log("UI_UserTreaty Looked: " + GameSetting.GetValueCommon("UI_UserTreaty", "Looked"));
        // A missing setting or a value of "0" means the treaty has not been viewed, so its UI is
        // loaded and the coroutine waits for it to finish.
        if (GameSetting.GetValueCommon("UI_UserTreaty", "Looked") == null || GameSetting.GetValueCommon("UI_UserTreaty", "Looked") == "0")
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UserTreaty.GetResName(), () =>
            {
                UIManager.GetUserTreaty().Init(() =>
                  {
                      wait = false;
                  });
            }));
        }
        else
        {
            wait = false;
        }

        while (wait)
        {
            yield return null;
        }
    }

    private static bool CheckDeviceSpec()
    {
        bool result = true;
        // systemMemorySize is in megabytes, so devices reporting under 650 MB are refused.
        if (SystemInfo.systemMemorySize < 650)
        {
            result = false;
            Debug.Log("SystemInfo.systemMemorySize: " + SystemInfo.systemMemorySize);
        }

        // The dialog loads asynchronously; the method still returns false at once, and the
        // dialog's confirm action quits the application.
        if (result == false)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), () =>
            {
                UIManager.GetConfirmDialogModel2().InitUI(" ", GameData.GetLocalText("UI_GameStart", "CannotOpenGame"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                  () =>
                  {
                      UnityEngine.Application.Quit();
                  }, 1, -1, null);
            }));
        }

        return result;
    }

    //加载游戏中的必要资源
    public static IEnumerator LoadCommonRes(System.Action callBack = null)
    {
        float start = Time.realtimeSinceStartup;

        #region
        string url = string.Empty;
        WWW www = null;

        // The zone server address is read from the bundle only when it has not been set already.
        if (HttpConfig.ZoneSvrUrl == null)
        {
            url = AssetBundleManage.GetAssetBundlePathUrl("url.txt");
            www = new WWW(url);
            yield return www;
            if (www != null && www.error == null)
            {
                HttpConfig.ZoneSvrUrl = www.text;
            }
            www.Dispose();
        }

        url = AssetBundleManage.GetAssetBundlePathUrl("setting.txt");
        www = new WWW(url);
        yield return www;
        if (www != null && www.error == null)
        {
            // The file is expected to hold the internal version on its first line and the
            // displayed version on its second.
            string[] arr = www.text.Split('\n');
            VerCtrl.Version = arr[0];
            VerCtrl.VersionShow = arr[1];
        }
        www.Dispose();

        url = AssetBundleManage.GetAssetBundlePathUrl("buildTime.txt");
        www = new WWW(url);
        yield return www;
        if (www != null && www.error == null)
        {
            VerCtrl.Date = www.text;
        }
        www.Dispose();

        url = AssetBundleManage.GetAssetBundlePathUrl("channel.txt");
        www = new WWW(url);
        yield return www;
        if (www != null && www.error == null)
        {
            PlayerData.SelfChannel = www.text;
            PlayerData.SelfChannel = "KAKAO";

            // For one channel, the numeric SelfChannel codes map to short app channel names, with
            // a fixed name as the default; the other listed channels put the channel name in front
            // of SelfChannel, so channel "gp" with SelfChannel "123" gives "gp123".
            if (PlayerData.Channel == "cymevel")
            {
                switch (PlayerData.SelfChannel)
                {
                    case "114800300":
                        PlayerData.AppChannel = "PP";
                        break;
                    case "114802400":
                        PlayerData.AppChannel = "TB";
                        break;
                    case "114802500":
                        PlayerData.AppChannel = "KY";
                        break;
                    case "114803600":
                        PlayerData.AppChannel = "XY";
                        break;//逍遥
                    case "114803100":
                        PlayerData.AppChannel = "I4";
                        break;//i4
                    default:
                        PlayerData.AppChannel = "Cymevel";
                        break;
                }
            }
            else if (PlayerData.Channel == "yn")
            {
                PlayerData.AppChannel = PlayerData.Channel + PlayerData.SelfChannel;
            }
            else if (PlayerData.Channel == "gp")
            {
                PlayerData.AppChannel = PlayerData.Channel + PlayerData.SelfChannel;
            }
            else if (PlayerData.Channel == "hg")
            {
                PlayerData.AppChannel = PlayerData.Channel + PlayerData.SelfChannel;
            }
            else if (PlayerData.Channel == "qh")
            {
                PlayerData.AppChannel = PlayerData.Channel + PlayerData.SelfChannel;
            }
        }
        www.Dispose();
        #endregion

        // The updating UI bundle, the game data text assets and the GameData initialisation load
        // in this order, each finishing before the next starts.
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadStaticResBundle(UI_Updating.GetResName()));

        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.DealTextAsset("Json/GameData"));

        yield return UIManager.GetCoroutineHost().StartCoroutine(GameData.InitAsyn());

        float cost = Time.realtimeSinceStartup - start;
        // Pads start-up to at least 2.5 seconds so the logo stays up: a cost of 1.8 s adds a 0.7 s
        // wait, and a cost of 3 s adds none.
        if (cost < 2.5f)
        {
            yield return new WaitForSeconds(2.5f - cost);
        }
        yield return UIManager.GetCoroutineHost().StartCoroutine(CloseCompanyLogo());

        // On a low-memory device the coroutine stops here, so the update check, preloading,
        // callback and SDK init never run.
        if (CheckDeviceSpec() == false)
        {
            yield break;
        }
        yield return UIManager.GetCoroutineHost().StartCoroutine(UIManager.GetUpdating().CheckUpdate(0.5f));

        // Preload paths from both sources are merged without duplicates, the "Icons/null" entry is
        // dropped so it is not loaded, and the four tips prefabs are then added.
        HashSet<string> iconPath = ResWrapper.GetPreloadResPath();
        iconPath.UnionWith(GameData.GetPreloadResPath());
        iconPath.Remove("Icons/null");
        List<string> resName = iconPath.ToList();
        resName.Add("Tips/UI_CommonTips");
        resName.Add("Tips/UI_PicTips");
        resName.Add("Tips/UI_UpTips");
        resName.Add("Tips/UI_Tips");

        yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIStaticRes(resName));

        // The caller's callback runs after all preloading has finished and before SDKScript.init.
        if (callBack != null)
        {
            callBack();
        }

        SDKScript.init();
    }
}
