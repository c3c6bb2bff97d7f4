/*
 * Plays a one-shot "level up" style popup for several features: equipment and hero enhancement,
 * recasting, badge level-up and gold results. Awake caches the child widgets, adds a gray shade
 * and moves the object under a shared "UI Curtain" root. A public entry method then sets the label
 * text and stores an optional callback. It then starts one of the CreateLvUpAnim variants, which
 * loads an animation bundle, plays the clip and schedules self-destruction through UIManager.
 * OnDestroy fires the stored callback and releases the prefab resource, so the callback runs only
 * once the popup is torn down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_EquipLvUpAim : MonoBehaviour {
    private UILabel m_uiLabelLvUpDes;
    private UILabel m_uiLabelLvUpCount;

    private Animation m_LvUpAnim;
    private UISprite m_Circle;

    private GameObject m_Tip;
    private GameObject m_uiDun;
    private GameObject m_uiCuizi;

    private GameObject m_ShadeObj;

    private EquipLvUpAim_Callback m_Callback;

    /// <summary>
    /// Runs before any public entry method, so every cached reference used by initData and the
    /// others is set here. The shade object is kept so GoldStone can hide it later.
    /// </summary>
    void Awake() {
        //此处遮罩要添加的Panel上 自动层级的
        m_ShadeObj = UIManager.GrayShade(-1, gameObject, 0.01f);

        m_uiLabelLvUpDes = transform.Find("cuizidonghua/tisheng/tisheng_wenzi").GetComponent<UILabel>();
        // Free resizing with a center pivot keeps localized texts of any length centered on the
        // effect.
        m_uiLabelLvUpDes.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelLvUpDes.alignment = NGUIText.Alignment.Center;
        m_uiLabelLvUpDes.pivot = UIWidget.Pivot.Center;

        m_Tip = transform.Find("cuizidonghua/tisheng").gameObject;
        m_uiDun = transform.Find("cuizidonghua/dun").gameObject;
        m_uiDun.SetActive(false);
        m_uiCuizi = transform.Find("cuizidonghua/cuizi").gameObject;
        m_uiCuizi.SetActive(false);

        UIAtlas atlas = UICommon.GetAssetFromDict("Icons/Equip/CircleAnim").GetComponent<UIAtlas>();

        // The flash sprite is given a fixed 200x200 size and the circle atlas. PlayCircleAim later
        // steps it through that atlas's frames by sprite name.
        m_Circle = transform.Find("cuizidonghua/shanguang").GetComponent<UISprite>();
        m_Circle.SetDimensions(200, 200);
        m_Circle.atlas = atlas;

        SetUILayer();
    }

    /// <summary>
    /// 设置层级到最顶层
    /// </summary>
    void SetUILayer() {
        GameObject go = null;
        if (GameObject.Find("UI Curtain") == null) {
            go = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            go.name = "UI Curtain";
        } else {
            go = GameObject.Find("UI Curtain");
        }

        transform.parent = go.transform;

        UICommon.SetLayerWithChild(gameObject, 10);
    }

    void Start() {//解决 Warning 层级循环依赖bug:Not renderereing Panel when checking if widget render target changed. Please at least add a script to it. cur = cur.parent (0x000A) Panel desc: UI Panel_0 (UI Script Utilities/UI Panel Content_0)
        m_Tip.AddComponent<UIPanel>();

        UIManager.SetDepth(m_Tip);
    }

    /// <summary>
    /// Waits 1 second, then shows sprites "1" through "18" at 0.017361112 s each. The 18 steps take
    /// about 0.31 s, so the flash ends near 1.31 s, before the 1.5 s DestroySelf started alongside
    /// it in CreateLvUpAnim.
    /// </summary>
    IEnumerator PlayCircleAim() {
        yield return new WaitForSeconds(1.0f);
        for(int index = 1; index < 19; index ++) {
            m_Circle.spriteName = index.ToString();
            yield return new WaitForSeconds(0.017361112f);
        }
    }

    #region 资源加载
    public static List<string> GetResName() {
        List<string> resList = new List<string>();
        resList.Add("Equipment/UI_EquipLvUpAim");
        return resList;
    }
    #endregion

    /// <summary>
    /// Every exit path ends here, so the callback passed to any init method runs on destruction and
    /// not when the animation finishes.
    /// </summary>
    void OnDestroy() {
        if(null != m_Callback) {
            m_Callback();
        }
        UIManager.RemoveDict<UI_EquipLvUpAim>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void CreateLvUpAnim() {
        List<string> resList = new List<string>();
        resList.Add("Prefabs/UI/Anim/equipLvUp");
        // The clip is attached and played only inside the load-complete delegate. The flash and
        // destroy timers start there as well, so both are measured from load completion.
        StartCoroutine(ResourceMgr.LoadResBundle(resList, delegate() {
            m_LvUpAnim = gameObject.AddComponent<Animation>();
            m_LvUpAnim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/equipLvUp", true);
            ResourceMgr.ReleaseRes("Prefabs/UI/Anim/equipLvUp", false);
            m_LvUpAnim.AddClip(m_LvUpAnim.clip, m_LvUpAnim.clip.name);
            m_LvUpAnim.playAutomatically = true;
            m_LvUpAnim.wrapMode = WrapMode.Once;
            m_LvUpAnim.Play();
            StartCoroutine(PlayCircleAim());
            StartCoroutine(DestroySelf());
        }));
    }

    void CreateLvUpAnim2() {
        List<string> resList = new List<string>();
        resList.Add("Prefabs/UI/Anim/equipLvUp2");
        StartCoroutine(ResourceMgr.LoadResBundle(resList, delegate() {
            m_LvUpAnim = gameObject.AddComponent<Animation>();
            m_LvUpAnim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/equipLvUp2", true);
            ResourceMgr.ReleaseRes("Prefabs/UI/Anim/equipLvUp2", false);
            m_LvUpAnim.AddClip(m_LvUpAnim.clip, m_LvUpAnim.clip.name);
            m_LvUpAnim.playAutomatically = true;
            m_LvUpAnim.wrapMode = WrapMode.Once;
            m_LvUpAnim.Play("equipLvUp2");
            StartCoroutine(DestroySelf());
        }));
    }

    /// <summary>
    /// Used by GoldStone. If an earlier call already added the Animation component, it is reused,
    /// and PlayQueued with PlayNow restarts the clip. Each call also starts its own 1.3 s
    /// DestroySelf2 timer.
    /// </summary>
    void CreateLvUpAnim3() {
        List<string> resList = new List<string>();
        resList.Add("Prefabs/UI/Anim/equipLvUp2");
        StartCoroutine(ResourceMgr.LoadResBundle(resList, delegate() {
            if (gameObject.GetComponent<Animation>() == null) {
                m_LvUpAnim = gameObject.AddComponent<Animation>();
                m_LvUpAnim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/equipLvUp2", true);
                ResourceMgr.ReleaseRes("Prefabs/UI/Anim/equipLvUp2", false);
                m_LvUpAnim.AddClip(m_LvUpAnim.clip, m_LvUpAnim.clip.name);
                m_LvUpAnim.playAutomatically = true;
                m_LvUpAnim.wrapMode = WrapMode.Once;
            }
            m_LvUpAnim.PlayQueued("equipLvUp2", QueueMode.PlayNow);
            StartCoroutine(DestroySelf2());
        }));
    }

    /// <summary>
    /// Unlike the delegate-based variants, this waits on the load coroutine itself and passes an
    /// empty callback. It then runs the flash and the destroy delay one after the other, about 1.31
    /// s plus 1.5 s, roughly 2.8 s in total.
    /// </summary>
    IEnumerator CreateLvUpAnim4() {
        List<string> resList = new List<string>();
        resList.Add("Prefabs/UI/Anim/equipLvUp");
        yield return StartCoroutine(ResourceMgr.LoadResBundle(resList, delegate() { }));
        m_LvUpAnim = gameObject.AddComponent<Animation>();
        m_LvUpAnim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/equipLvUp", true);
        ResourceMgr.ReleaseRes("Prefabs/UI/Anim/equipLvUp", false);
        m_LvUpAnim.AddClip(m_LvUpAnim.clip, m_LvUpAnim.clip.name);
        m_LvUpAnim.playAutomatically = true;
        m_LvUpAnim.wrapMode = WrapMode.Once;
        m_LvUpAnim.Play();
        yield return StartCoroutine(PlayCircleAim());
        yield return StartCoroutine(DestroySelf());
    }

    IEnumerator DestroySelf2() {
        yield return new WaitForSeconds(1.3f);
        UIManager.DestroyEquipLvUpAim();
    }

    IEnumerator DestroySelf() {
        yield return new WaitForSeconds(1.5f);
        UIManager.DestroyEquipLvUpAim();
    }

    void Update() {

    }

    /// <summary>
    /// For a count of 1 or less the label text is left untouched, so whatever text the prefab holds
    /// is shown. For 3 the localized format receives the 3 wrapped in NGUI color markup.
    /// </summary>
    public void initData(int LvUpCount, EquipLvUpAim_Callback callback = null) {
        m_Callback = callback;
        if(LvUpCount > 1) {
            // Sets the color (1, 132/255, 0), which is the same tint used by the recast, badge and
            // gold methods.
            m_uiLabelLvUpDes.color = new Color(1f, 132f / 255f, 0f);
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "luckLvUp"), "[ffff00]" + LvUpCount + "[-]");
        }
        init();
    }

    /// <summary>
    /// A recastType of 0 selects the "RecastAll" text, and any other value selects "RecastRare".
    /// This path plays through CreateLvUpAnim4 instead of CreateLvUpAnim.
    /// </summary>
    public void initRecastData(int recastType, EquipLvUpAim_Callback callback = null) {
        m_Callback = callback;
        m_uiLabelLvUpDes.color = new Color(1f, 132f / 255f, 0f);
        if(recastType == 0) {
            m_uiLabelLvUpDes.text = GameData.GetLocalText("UI_Recast", "RecastAll");
        } else {
            m_uiLabelLvUpDes.text = GameData.GetLocalText("UI_Recast", "RecastRare");
        }
        init2();
    }

    public void initOneKeyData(int critNum,int upLevel, EquipLvUpAim_Callback callback = null) {
        m_Callback = callback;
        // A critNum of 0 shows only the gained levels. Otherwise both the crit count and the
        // levels fill the format, for example critNum 2 and upLevel 5 gives arguments {0}=2 and
        // {1}=5.
        if (critNum == 0)
        {
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "lvNumUp"), upLevel);
        }
        else
        {
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "criAtkLvUp"), critNum, upLevel);
        }
        init();
    }

    public void initHeroOneKeyData(int critNum, EquipLvUpAim_Callback callback = null)
    {
        m_Callback = callback;
        if (critNum == 0)
        {
            m_uiLabelLvUpDes.text = GameData.GetLocalText("UI_EquipLvUpAim", "enhanceSuccess");
        }
        else
        {
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "criAtkTimes"), critNum );
        }
        // After init, the same find-or-create "UI Curtain" reparenting and layer setting from
        // SetUILayer is repeated here.
        init();
        //设置层级到最顶层
        GameObject go = null;
        if (GameObject.Find("UI Curtain") == null)
        {
            go = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            go.name = "UI Curtain";
        }
        else
        {
            go = GameObject.Find("UI Curtain");
        }
        transform.parent = go.transform;
        UICommon.SetLayerWithChild(gameObject, 10);
    }

    void init() {
        m_uiDun.SetActive(true);
        m_uiCuizi.SetActive(true);
        NGuiHelper.SetLabelFont(m_uiLabelLvUpDes, 2, Color.black, "FZHTJW");
        m_Tip.SetActive(false);

        // Zero scale keeps the popup from showing anything while the animation bundle is still
        // loading.
        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        CreateLvUpAnim();
    }

    void init2() {
        m_uiDun.SetActive(true);
        m_uiCuizi.SetActive(true);
        NGuiHelper.SetLabelFont(m_uiLabelLvUpDes, 2, Color.black, "FZHTJW");
        m_Tip.SetActive(false);

        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        StartCoroutine(CreateLvUpAnim4());
    }

    /// <summary>
    /// Unlike init, this does not activate the dun and cuizi children, so they keep the inactive
    /// state set in Awake.
    /// </summary>
    public void BadgeLevelUp(int LvUpCount)
    {
        m_uiLabelLvUpDes.color = new Color(1f, 132f / 255f, 0f);
        m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "enhanceLvUp"), LvUpCount.ToString());
        NGuiHelper.SetLabelFont(m_uiLabelLvUpDes, 2, Color.black, "FZHTJW");
        m_Tip.SetActive(false);

        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        CreateLvUpAnim2();
    }

    /// <summary>
    /// Hides the gray shade that Awake created, so this popup does not dim the screen behind it.
    /// </summary>
    public void GoldStone(int gold, int crit) {
        m_ShadeObj.SetActive(false);
        m_uiLabelLvUpDes.color = new Color(1f, 132f / 255f, 0f);
        // A crit of 1 shows the plain gold amount. Any other value shows the multiplier and the
        // product, for example gold 100 and crit 3 gives 3 and 300.
        if (crit == 1)
        {
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "getGoldCoin"), gold);
        }
        else
        {
            m_uiLabelLvUpDes.text = string.Format(GameData.GetLocalText("UI_EquipLvUpAim", "criAtkGetGoldCoin"), crit, (gold * crit));
        }
        NGuiHelper.SetLabelFont(m_uiLabelLvUpDes, 2, Color.black, "FZHTJW");
        m_Tip.SetActive(false);

        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        CreateLvUpAnim3();
    }
}
