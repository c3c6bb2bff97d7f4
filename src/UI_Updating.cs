/*
 * CheckUpdate is the only flow that moves the bar. It calls SetAllProc for fixed milestones and
 * SetDownloadSpeed for download progress, and both store fractions in m_AllProc and m_UpdateProc.
 * UpdateProcess then turns these into the label text, the bar width and the cursor position. Awake
 * caches every widget these calls touch, so it must run before CheckUpdate starts. Fading is
 * separate: the owner sets WaitEnd, LateUpdate counts fade frames, and IsEnd reports when they are
 * done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Startup screen: finds the zone server, checks the app and resource versions, optionally
/// downloads updates, then preloads data and bundles while driving the bar from 0 to 1.
/// </summary>
public class UI_Updating : MonoBehaviour {
    

    UISprite m_SprBg;
    UISprite m_SprBarFront;
    UISprite m_SprBarCur;
    UILabel m_LabelProcess;
    UILabel m_LabelTips;
    UILabel m_UpperLabelTips;
    /// <summary>
    /// Full width of the bar sprite, read once in Awake before any progress shrinks it. Every bar
    /// width is a share of this value.
    /// </summary>
    int m_BarWidthFull;

	private int m_Limit = 100;
    private int m_FadeFrameCur;
    private int m_FadeFrameMax = 5;		//渐变时间
    /// <summary>
    /// Fraction from 0 to 1 of the current download. It appears only in the label text, never in
    /// the bar width.
    /// </summary>
    private float m_UpdateProc;		//更新进度
    /// <summary>
    /// Fraction from 0 to 1 of the whole startup. AllProc turns it into the integer percent that
    /// sizes the bar.
    /// </summary>
    private float m_AllProc;		//全部进度
    private bool m_WaitEnd;

    /// <summary>
    /// speed goes into the localized Speed format in the upper tip. Example of the Max below: with
    /// m_AllProc at 0.02, a proc of 0.5 raises it to 0.5, and a later proc of 0.3 leaves it at 0.5.
    /// </summary>
    public void SetDownloadSpeed(int speed, float proc)
    {
        Debug.Log("UpdateProc "+proc);
        m_UpperLabelTips.text = string.Format(GameData.GetLocalText("UI_Loading", "Speed"), speed);
        m_UpdateProc = proc;
        // Overall progress never goes backwards while a download reports lower values.
        m_AllProc = Mathf.Max(m_AllProc, m_UpdateProc);
        UpdateProcess();
    }



    /// <summary>
    /// Unlike SetDownloadSpeed, this can move progress backwards. The label is assigned after
    /// UpdateProcess, because UpdateProcess rewrites it with the download text and would otherwise
    /// replace tips.
    /// </summary>
    public void SetAllProc(float proc, string tips)
    {
        m_AllProc = proc;
        UpdateProcess();
        m_LabelProcess.text = tips;
    }

    /// <summary>
    /// Awake reads LoadingBG_1_Atlas from this list through GetRes, so that atlas has to be loaded
    /// before this screen is created.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Prefabs/UI/Camera/UI_Curtain", "Prefabs/UI/Loading/UI_Loading", "Prefabs/UI/Loading/LoadingBG_1_Atlas", "Prefabs/Cutscenes/Echochrome/effect_echochrome_loading" };
    }

	public IEnumerator CheckUpdate(float delay)
    {
		// Each request below retries until it succeeds; a failed response leaves its flag false
		// and this coroutine waits forever.
		if (delay > 0)
			yield return new WaitForSeconds (delay);
		bool updateUrlOK = false;
        bool getAddrOk = false;
        SetAllProc(0, GameData.GetLocalText("UI_Updating", "Checking"));
        var cmd = HttpCmd.CmdGetAddr();
        // The callback stores the reply's ip in HttpConfig.ZoneSvrUrl before the update-info
        // request below is sent.
        yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                NTM_GetAddr obj = GameJson.ToObject<NTM_GetAddr>(strJson);
                HttpConfig.ZoneSvrUrl = obj.ip;
                getAddrOk = true;
            }
        }, 0, 6f));
        // Yields one frame per pass until the callback above sets the flag.
        while (getAddrOk == false)
        {
            yield return 0;
        }
        cmd = HttpCmd.CmdGetUpdateInfo();
        yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                NTM_UpdateInfo info = GameJson.ToObject<NTM_UpdateInfo>(strJson);
                //判断是否需要强制用户去重新下载整包
                string[] arr = VerCtrl.Version.Split('.');
                string[] svrArr = info.Version.Split('.');
                // Only svrMinor starts at 0, so a server version without a minor part, such as
                // "2", compares as 2.0. If any TryParse in the condition fails, the forced-update
                // check is skipped and the flow goes on.
                int major, minor, svrMajor, svrMinor = 0;
                if (int.TryParse(arr[0], out major) && int.TryParse(arr[1], out minor) && int.TryParse(svrArr[0], out svrMajor))
                {
                    if (svrArr.Length > 1)
                        int.TryParse(svrArr[1], out svrMinor);
                    // Example: local "1.2" against server "1.3" or "2.0" shows the full-package
                    // dialog, while server "1.2" or "1.1" does not.
                    if(svrMajor > major || (svrMajor == major && svrMinor > minor))
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () =>
                        {
                            // Confirming opens FullPackagePath and then quits, and cancelling
                            // quits at once, so the app cannot continue from here.
                            UIManager.GetConfirmDialogModel1().InitUI(
                                GameData.GetLocalText("GameData", "update3"),
                                GameData.GetLocalText("GameData", "update5"),
                                GameData.GetLocalText("GameData", "update7"),
                                () => { GameInfo.OpenUrl(info.FullPackagePath); Application.Quit();},
                                () => { Application.Quit(); }
                                );
                        }));
                        // Returning leaves updateUrlOK false, so the wait loop below holds the
                        // flow while the quit dialog is shown.
                        return;
                    }
                }

                // RootFile is set in every success case, even when the update URL is left empty.
                VersionUpdate.RootFile = info.UpdatePath.Rootfile;
                if (info.UpdatePath.Rootpath != string.Empty)
                {
                    // An empty root path means there is no update server and the update list is
                    // skipped.
                    VersionUpdate.UpdateUrl = info.UpdatePath.Rootpath + "/UpdateRes/";
                }
                else
                {
                    VersionUpdate.UpdateUrl = string.Empty;
                }
                updateUrlOK = true;
            }
        }, 0, 6f));
        while (updateUrlOK == false)
        {
            yield return 0;
        }

        SetAllProc(0.01f, GameData.GetLocalText("UI_Updating", "Checking"));
        // With an empty UpdateUrl, GetUpdateList is not run, so UpdateDicCount is read from a
        // VersionUpdate that fetched no list.
        VersionUpdate m_VersionUp = new VersionUpdate();
        if (VersionUpdate.UpdateUrl != string.Empty)
        {
            yield return UIManager.GetCoroutineHost().StartCoroutine(m_VersionUp.GetUpdateList());
        }
        Debug.Log("UpdateDicCount: " + m_VersionUp.UpdateDicCount);
        if (m_VersionUp.UpdateDicCount > 0)
        {
            SetAllProc(0.02f, GameData.GetLocalText("UI_Updating", "BeginUpdate"));
            bool isDownLoad = false;
            // When s_IsSilence is true, no dialog is shown and the download starts directly.
            if (!VersionUpdate.s_IsSilence)
            {
                // The capacity is divided by 1024 before it is shown, and a mobile-data warning is
                // added when the device is not on Wi-Fi.
                string strTip = string.Format(GameData.GetLocalText("GameData", "update1"), m_VersionUp.UpdateResCapacity / 1024);
                if (NetworkHelper.PluginIsWifi() == false)
                    strTip += GameData.GetLocalText("GameData", "update2");

                bool isComfirm = false;
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () =>
                {
                    UI_ConfirmDialogModel1 dialog = UIManager.GetConfirmDialogModel1();
                    dialog.InitUI(GameData.GetLocalText("GameData", "update3"), strTip, GameData.GetLocalText("GameData", "update4"),
                        () => { isComfirm = true; isDownLoad = true; }, () => { Application.Quit(); });
                }));
                // Declining quits the app, so this loop only ends if the player accepts.
                while (isComfirm == false)
                {
                    yield return 0;
                }

            }
            else
            {
                isDownLoad = true;
            }
            if (isDownLoad)
            {   //获取资源列表和下载资源列表
                yield return UIManager.GetCoroutineHost().StartCoroutine(m_VersionUp.GetResFromNet());
                //下载完成
                SetDownloadSpeed(0, 1);
                m_VersionUp.UpdateEnd();
                // The text cache is reset and GameData reloaded so downloaded json replaces the
                // older cached data.
                ResourceMgr.ResetTextDic();
                //自动加载一次json数据
                yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.DealTextAsset("Json/GameData"));
                yield return UIManager.GetCoroutineHost().StartCoroutine(GameData.InitAsyn());
            }
        }
        else
        {
            SetAllProc(0.02f, GameData.GetLocalText("UI_Updating", "UpdateDone"));
        }
        yield return new WaitForSeconds(0.1f);
        string strLoadLocal = GameData.GetLocalText("UI_Updating", "Loading");
        // Sets overall progress back to 0.02, even after a download took it to 1, so the bar
        // restarts for the local loading stage.
        SetAllProc(0.02f, strLoadLocal);
        yield return null;


        // Data is converted one table per frame, with a yield between each, so the bar can redraw
        // between steps.
        GameData.HeroListToDict();
        // Milestones step through 0.2, 0.3, 0.4, 0.6 and 0.8. Each one follows the table
        // conversion it reports.
        SetAllProc(0.2f, strLoadLocal);
        yield return null;
        GameData.EquipListToDict();
        SetAllProc(0.3f, strLoadLocal);
        yield return null;
        GameData.FoodListToDict();
        SetAllProc(0.4f, strLoadLocal);
        yield return null;
        GameData.SkillListToDict();
        SetAllProc(0.6f, strLoadLocal);
        yield return null;
        GameData.EffectListToDict();
        SetAllProc(0.8f, strLoadLocal);
        yield return null;

        // Common UI and scene resources, plus the level arrow's own list, are loaded as static
        // bundles before the 0.9 milestone.
        List<string> commonResName = new List<string>() { "Prefabs/UI/Loading/UI_Waiting", "Prefabs/UI/Icons/Common/UI_CommonResource_Atlas", "Prefabs/UI/Icons/Bg/gray", "Prefabs/Scenes/Common/BlackHand", "Prefabs/Scenes/Common/TextureAlpha" };
        commonResName.AddRange(UI_GameLvArrow.GetResName());
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadStaticResBundle(commonResName));

        SetAllProc(0.9f, strLoadLocal);

        List<string> staticBundles = new List<string>() { "Json/Story", "Prefabs/UI/Anim", "Prefabs/Sounds/SE", "Prefabs/Effects", "Prefabs/Effects/UI", "Prefabs/Effects/Suit", "Prefabs/Effects/Boss", "Prefabs/Maps"};
        // Devices with limited memory skip the battle skill and effect bundles here.
        if (GameSetting.IsLimitMemory() == false)
        {
            staticBundles.AddRange(new List<string>() { "Json/Skills/Run", "Json/Skills/Attack", "Json/Skills/Service", "Prefabs/Effects/Battle" });
        }
        // The coroutine host is passed in as well as used to start the load, so BundlePool has a
        // host that outlives this object.
        yield return UIManager.GetCoroutineHost().StartCoroutine(BundlePool.LoadBundles(UIManager.GetCoroutineHost(), staticBundles));

        // Reaching 1.0 ends the coroutine. Fading is left to whoever sets WaitEnd.
        SetAllProc(1.0f, strLoadLocal);
        yield return null;

	}
    /// <summary>
    /// Caches the widgets, moves the bar parts under the background, adds the touch-blocking
    /// collider and sets the fixed background index 1. It then draws the bar at 0%.
    /// </summary>
    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("upperTip").GetComponent<UIAnchor>() }, gameObject);
        // Example: a 4:3 screen (1.33) gets the 25-pixel shift, while 16:9 (1.78) does not.
        if ((float)Screen.width / Screen.height < 1.5f)
        {
            transform.Find("upperTip").GetComponent<UIAnchor>().pixelOffset += new Vector2(-25, 0);
        }
        // bg1 is counter-scaled at the end of Awake, so its final scale is 1.1 times this object's
        // parent scale, whatever this object's own scale is.
        transform.localScale = transform.localScale * 1.002f;
        m_LabelTips = transform.Find("Tips").GetComponent<UILabel>();
        m_LabelTips.overflowMethod = UILabel.Overflow.ResizeFreely;

        // This is the label that SetDownloadSpeed writes the speed text into.
        m_UpperLabelTips = transform.Find("upperTip/Tips1").GetComponent<UILabel>();
        m_LabelProcess = transform.Find("bar_fonts").GetComponent<UILabel>();
        m_SprBarFront = transform.Find("bar_pp").GetComponent<UISprite>();
        m_SprBarFront.pivot = UIWidget.Pivot.Left;
        m_BarWidthFull = m_SprBarFront.width;
        m_SprBarCur = transform.Find("guangbiao").GetComponent<UISprite>();

        //加载背景大图
        m_SprBg = transform.Find("bg").GetComponent<UISprite>();
        
        transform.Find("bg_di_FBarH").gameObject.SetActive(false);

        // The tip text set later in Awake stays hidden, because this label is deactivated here.
        m_LabelTips.gameObject.SetActive(false);
        transform.Find("bar_pp").parent = m_SprBg.transform;
        transform.Find("bar_bg").parent = m_SprBg.transform;
        transform.Find("bar_fonts").parent = m_SprBg.transform;
        transform.Find("Tips").parent = m_SprBg.transform;
        transform.Find("bg_di_FBarH").parent = m_SprBg.transform;
        transform.Find("guangbiao").parent = m_SprBg.transform;


        // Example: a 960x540 screen gives 640/540*960+10, about 1148, by 650 in UI units.
        if (Screen.height < 640)
            gameObject.AddComponent<BoxCollider>().size = new Vector3(640.0f / Screen.height * Screen.width + 10, 650f, 1f);
        else
            gameObject.AddComponent<BoxCollider>().size = new Vector3(Screen.width,Screen.height, 1f);

        m_LabelTips.text = GameData.GetLocalText("UI_Loading", "Tips1");
		
		m_SprBg.atlas = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Loading/LoadingBG_1_Atlas",true).GetComponent<UIAtlas>();
		m_SprBg.spriteName = "bg@sprite";

        var goBg1 = transform.Find("bg1").gameObject;
        goBg1.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1f / transform.localScale.z);
        goBg1.transform.localScale *= 1.1f;

        // m_AllProc is still 0 here, so the bar starts at zero width.
        UpdateProcess();
    }

    void Start()
    {
        // A depth of -1 keeps this panel below other panels, such as the confirm dialogs.
        GetComponent<UIPanel>().depth = -1;
    }

    void UpdateProcess(bool changeText = true)
    {
        if (changeText)
        {
            // Text shows the total download size divided by 1024 and this download's percentage to
            // two decimals, for example 0.4567 shown as 45.67%.
            m_LabelProcess.text = string.Format(GameData.GetLocalText("UI_Loading", "Update"), VersionUpdate.AllResCapacity / 1024, (m_UpdateProc * 100).ToString("F2") + "%");
        }
        // AllProc is an integer from 0 to 100, so the bar moves in whole-percent steps.
        m_SprBarFront.SetDimensions(m_BarWidthFull * AllProc / 100, m_SprBarFront.height);
        
        m_SprBarCur.transform.localPosition = m_SprBarFront.transform.localPosition + new Vector3(m_BarWidthFull * AllProc / 100, 0, 0);
    }


    /// <summary>
    /// The fade goes to the sprite while it is enabled, otherwise to the UITexture on the same
    /// object.
    /// </summary>
    void SetAlpha(float alpha)
    {
        if (m_SprBg.enabled == true)
        {
            Color clr = m_SprBg.color;
            clr.a = alpha;
            m_SprBg.color = clr;
        }
        else
        {
            Color clr = m_SprBg.GetComponent<UITexture>().color;
            clr.a = alpha;
            m_SprBg.GetComponent<UITexture>().color = clr;
        }
    }

    void Update()
    {
        // Runs every frame, so the empty back-key handler stays registered while this screen
        // exists.
        UIManager.SetEscapeCallback<UI_Updating>(() => { });
    }
    

    /// <summary>
    /// Unlike UI_Loading, fading starts as soon as WaitEnd is set, whatever the progress. Example:
    /// with 5 frames, alpha goes 0.8, 0.6, 0.4, 0.2, 0 and then stays 0.
    /// </summary>
    void LateUpdate()
    {
        if (m_WaitEnd)
        {
            if (m_FadeFrameMax > 0)
            {
                m_FadeFrameCur = Mathf.Min(m_FadeFrameCur + 1, m_FadeFrameMax);
                SetAlpha(1 - (float)m_FadeFrameCur / m_FadeFrameMax);
            }
        }
    }

    public bool WaitEnd
    {
        set { m_WaitEnd = value; }
    }

    /// <summary>
    /// With FadeFrameMax set to 0 this is true at once, since 0 &gt;= 0 and LateUpdate never fades.
    /// </summary>
    public bool IsEnd
    {
        // Unlike UI_Loading, the end state depends only on the fade, because progress is driven
        // from outside.
        get { return m_FadeFrameCur >= m_FadeFrameMax; }
    }

    public int FadeFrameMax
    {
        get { return m_FadeFrameMax; }
        set { m_FadeFrameMax = value; }
    }

    /// <summary>
    /// Setting this does not redraw anything. The new value shows on the next UpdateProcess call.
    /// </summary>
    public float UpdateProc
    {
        get { return m_UpdateProc; }
        set { m_UpdateProc = value; }
    }

    /// <summary>
    /// Truncates and clamps. Example: 0.999 gives 99, 1.3 gives 100 and -0.1 gives 0.
    /// </summary>
    private int AllProc
    {
        get
        {
            return Mathf.Clamp((int)(m_AllProc*100),0,100);
        }
    }

}
