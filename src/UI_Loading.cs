/*
 * Drives a loading screen whose progress bar advances by random steps each frame toward a limit,
 * shared through the static s_ProcCount. StartSwitchScene sets a limit of 30–39 and starts the
 * SceneMgr scene switch once the bar reaches it. StartLoadModule runs to 100 and queues
 * UIManager.WaitDestroyLoading behind an interval. After the limit is reached and WaitEnd is set,
 * LateUpdate fades the background over FadeFrameMax frames. IsEnd reports when both the bar and
 * the fade are done. StartLoadModuleWith3DObj loads an effect bundle and shows its camera through
 * a RenderTexture in place of the background sprite.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_Loading : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can read it and it outlives this instance. Init resets it to 1, and
    /// Update clamps it to m_Limit.
    /// </summary>
    public static float s_ProcCount;
    private int m_Limit = 100;
    public bool Is3DLoading;

    private GameObject m_LoadingObj;
    private RenderTexture m_RenderTexture;

    private UISprite m_SprBg;
    private UISprite m_SprBarFront;
    private UISprite m_SprBarCur;
    private UILabel m_LabelProcess;
    private UILabel m_LabelTips;
    private int m_BarWidthFull;

    private bool m_LoadSceneFlag;
    private int m_FadeFrameCur;
    /// <summary>
    /// StartSwitchScene sets this to 0. That disables the fade in LateUpdate and makes IsEnd depend
    /// only on progress, since m_FadeFrameCur 0 &gt;= 0.
    /// </summary>
    private int m_FadeFrameMax = 5;
    private bool m_WaitEnd;

    public static List<string> GetResName()
    {
        return new List<string>() { "Prefabs/UI/Camera/UI_Curtain", "Prefabs/UI/Loading/UI_Loading", "Prefabs/Cutscenes/Echochrome/effect_echochrome_loading" };
    }

    void OnDestroy()
    {
        // Frees the effect instance and render texture that only StartLoadModuleWith3DObj creates.
        if (m_LoadingObj != null)
        {
            GameObject.Destroy(m_LoadingObj);
            m_LoadingObj = null;
        }
        if (m_RenderTexture != null)
        {
            m_RenderTexture.Release();
            GameObject.Destroy(m_RenderTexture);
            m_RenderTexture = null;
        }
    }

    public void StartSwitchScene()
    {
        m_LoadSceneFlag = true;
        // The integer Random.Range excludes its maximum, so the bar stops somewhere from 30 to 39.
        m_Limit = UnityEngine.Random.Range(30,40);
        m_FadeFrameMax = 0;
        Init(0, -1);
    }



	public void StartLoadModule(float time = 99, int tipsMinIndex = 2, int tipsMaxIndex = -1)
    {
        m_LoadSceneFlag = false;
        m_Limit = 100;
        Init(tipsMinIndex, tipsMaxIndex);
        // Queues an ActionInterval of length time followed by a callback that starts
        // WaitDestroyLoading on this object.
        iAction.AddAction(gameObject, new ActionSequence(new ActionInterval(time), new ActionCallback(() =>
        {
            StartCoroutine(UIManager.WaitDestroyLoading(true));
        })));
    }

    public void StartLoadModuleWith3DObj(float time = 99)
    {
        List<string> paths = new List<string>();
        paths.Add("Prefabs/Cutscenes/Echochrome/effect_echochrome_loading");
        
        // All setup runs in the completion callback, so progress is not reset and the timer not
        // queued until the bundle has loaded.
        StartCoroutine(ResourceMgr.LoadResBundle(paths, () =>
        {
            StartLoadModule(time);

            // The sprite is disabled and a UITexture is added to the same GameObject. SetAlpha
            // checks m_SprBg.enabled to choose which of the two to fade.
            m_SprBg.enabled = false;
            m_LoadingObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Echochrome/effect_echochrome_loading");
            Camera cmCutScene = m_LoadingObj.transform.Find("CutSceneCam").GetComponent<Camera>();
            UITexture uiTexEcho = m_SprBg.gameObject.AddComponent<UITexture>();
            m_SprBg.width = Screen.width;
            m_SprBg.height = Screen.height;
            // This cancels this object's scale and then divides by Screen.height/640. At 1280×720
            // with unit scale the divisor is 1.125, giving a widget of roughly 1138 by 640. The
            // scale is then reset to one.
            m_SprBg.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1);
            Debug.Log("localScale: " + m_SprBg.transform.localScale.x + "," + m_SprBg.transform.localScale.y);
            Debug.Log("Screen.height: " + Screen.height);
            m_SprBg.transform.localScale = new Vector3(m_SprBg.transform.localScale.x / (Screen.height / 640f), m_SprBg.transform.localScale.y / (Screen.height / 640f), 1);
            Debug.Log("localScale: " + m_SprBg.transform.localScale.x + "," + m_SprBg.transform.localScale.y);
            m_SprBg.width = Mathf.CeilToInt(m_SprBg.width * m_SprBg.transform.localScale.x);
            m_SprBg.height = Mathf.CeilToInt(m_SprBg.height * m_SprBg.transform.localScale.y);
            m_SprBg.transform.localScale = Vector3.one;
            uiTexEcho.width = m_SprBg.width;
            uiTexEcho.height = m_SprBg.height;
            // A screen-sized RGB565 texture with a 32-bit depth buffer. The cutscene camera
            // renders into it and the UITexture displays it, and OnDestroy releases it.
            RenderTexture texture = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.RGB565);
            m_RenderTexture = texture;
            cmCutScene.targetTexture = texture;
            uiTexEcho.mainTexture = texture;
            Is3DLoading = true;
        }));
    }

    public bool WaitEnd
    {
        set { m_WaitEnd = value; }
    }

    public bool IsEnd
    {
        // With FadeFrameMax 5, this needs progress at the limit and five faded frames. With
        // FadeFrameMax 0, only progress matters.
        get { return s_ProcCount >= m_Limit && m_FadeFrameCur>=m_FadeFrameMax ; }
    }

    public int FadeFrameMax
    {
        set { m_FadeFrameMax = value; }
    }

    private static string s_Tips = string.Empty;
    public static int s_BgIndex=1;

    private void Init(int tipsMinIndex = 0, int tipsMaxIndex = -1)
    {
        s_Tips = GameData.GetRandomGameTip(tipsMinIndex, tipsMaxIndex);

        // Progress restarts at 1, not 0, so the bar shows 1% straight away.
        s_ProcCount = 1;
        InitUI();
    }


    void InitUI()
    {

        m_LabelTips.text = s_Tips;

		// The atlas path is built from the static s_BgIndex, so a value set before creation picks
		// the background.
		m_SprBg.atlas = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Loading/LoadingBG_" + s_BgIndex + "_Atlas",true).GetComponent<UIAtlas>();
		m_SprBg.spriteName = "bg@sprite";

        UpdateProc();
    }

    void Awake()
    {
        UIManager.GetCoroutineHost();
        UICommon.SetGameObjToCurtain(gameObject);
        // s_Tips is static, so a tip chosen by an earlier instance is kept here. A new tip is
        // picked only the first time.
        if (s_Tips == string.Empty)
        {
            s_Tips = GameData.GetRandomGameTip();
        }
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("upperTip").GetComponent<UIAnchor>() }, gameObject);
        // Narrower than 3:2, for example 4:3 at 1.33, moves the upperTip anchor 25 pixels left.
        if ((float)Screen.width / Screen.height < 1.5f)
        {
            transform.Find("upperTip").GetComponent<UIAnchor>().pixelOffset += new Vector2(-25, 0);
        }
        transform.localScale = transform.localScale * 1.002f;
        m_LabelTips = transform.Find("Tips").GetComponent<UILabel>();
        m_LabelTips.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_LabelProcess = transform.Find("bar_fonts").GetComponent<UILabel>();
        m_SprBarFront = transform.Find("bar_pp").GetComponent<UISprite>();
        m_SprBarFront.pivot = UIWidget.Pivot.Left;
        m_BarWidthFull = m_SprBarFront.width;
        m_SprBarCur = transform.Find("guangbiao").GetComponent<UISprite>();

        //加载背景大图
        m_SprBg = transform.Find("bg").GetComponent<UISprite>();

        transform.Find("bg_di_FBarH").gameObject.SetActive(false);

        m_LabelTips.gameObject.SetActive(false);
        // Reparenting under bg makes these widgets follow the background's transform.
        transform.Find("bar_pp").parent = m_SprBg.transform;
        transform.Find("bar_bg").parent = m_SprBg.transform;
        transform.Find("bar_fonts").parent = m_SprBg.transform;
        transform.Find("Tips").parent = m_SprBg.transform;
        transform.Find("bg_di_FBarH").parent = m_SprBg.transform;
        transform.Find("guangbiao").parent = m_SprBg.transform;


        // On short screens the collider is sized in 640-high units. For 1280×576 it is
        // 640/576×1280+10 ≈ 1432 wide and 650 high.
        if (Screen.height < 640)
            gameObject.AddComponent<BoxCollider>().size = new Vector3(640.0f / Screen.height * Screen.width + 10, 650f, 1f);
        else
            gameObject.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1f);

        var goBg1 = transform.Find("bg1").gameObject;
        // This cancels the parent's scale, which already includes the 1.002 factor, and then
        // enlarges bg1 by 10%.
        goBg1.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1f / transform.localScale.z);
        goBg1.transform.localScale *= 1.1f;

        InitUI();

    }

	void Start()
	{
		UIManager.SetDepth (gameObject);
		// This adds 999 to whatever depth SetDepth assigned.
		GetComponent<UIPanel> ().depth += 999;
	}

    void UpdateProc()
    {
        // The bar pivot was set to Left in Awake, so with a full width of 400 and progress 37 the
        // bar is 148 px wide. The cursor sits the same 148 px from the bar's origin, at its right
        // edge.
        m_LabelProcess.text = ((int)s_ProcCount).ToString() + "%";

        m_SprBarFront.SetDimensions((int)(m_BarWidthFull * s_ProcCount / 100), m_SprBarFront.height);

        m_SprBarCur.transform.localPosition = m_SprBarFront.transform.localPosition + new Vector3((int)(m_BarWidthFull * s_ProcCount / 100), 0, 0);
    }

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
        UIManager.SetEscapeCallback<UI_Loading>(() => { });
        // Steps are 5–9 per frame when WaitEnd is set and 1–2 otherwise. Going from 1 to 100 at
        // 1–2 a frame takes roughly 66 frames.
        int step = m_WaitEnd?UnityEngine.Random.Range(5, 10):UnityEngine.Random.Range(1,3);
        if (s_ProcCount < m_Limit)
        {
            //加载进度条
            s_ProcCount = Mathf.Min(s_ProcCount + step, m_Limit);
            // LoadScene is started once, because the flag is cleared as soon as the limit is
            // reached.
            if (s_ProcCount >= m_Limit && m_LoadSceneFlag)
            {
                m_LoadSceneFlag = false;
                StartCoroutine(LoadScene());
            }

            UpdateProc();
        }
    }

    void LateUpdate()
    {
        if (s_ProcCount < m_Limit)
        {
            if (m_LoadSceneFlag == false)
            {
            }
        }
        else
        {
            // The FadeFrameMax > 0 check also avoids dividing by zero. With 5 frames, alpha goes
            // 0.8, 0.6, 0.4, 0.2 and then stays at 0.
            if (m_FadeFrameMax > 0 && m_WaitEnd)
            {
                m_FadeFrameCur = Mathf.Min(m_FadeFrameCur + 1, m_FadeFrameMax);
                SetAlpha(1 - (float)m_FadeFrameCur / m_FadeFrameMax);
            }
        }
    }

    IEnumerator LoadScene()
    {
        // The switch runs on UIManager's coroutine host, not on this object, after
        // SceneMgr.s_SwitchSceneFlag is cleared.
        SceneMgr.s_SwitchSceneFlag=false;
        Debug.Log("s_SwitchSceneFlag false");
        yield return UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitchSync());

    }
}
