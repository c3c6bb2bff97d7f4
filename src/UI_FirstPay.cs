/*
 * Runs a first-purchase panel that puts a configured hero in a fogged 3D scene beside the list of
 * rewards it grants. Awake saves the global RenderSettings fog and ambient light and then
 * overrides them, and OnDestroy puts them back, so the two must always run as a pair. Awake also
 * builds the reward icons through Init, then loads the hero and weapon bundles. When they arrive,
 * it places the model under the scene camera and starts playModelParticle's 20-second animation
 * loop. Update refreshes the countdown label each frame, and touches or buttons open the hero
 * preview or recharge panels before this panel is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 首冲条.
/// </summary>
public partial class UI_FirstPay : MonoBehaviour
{
    /// <summary>
    /// Scene lighting values saved in Awake before any override, so OnDestroy can restore exactly
    /// what was there.
    /// </summary>
    private Color m_OldCol1;
    private Color m_OldCol2;
    private float m_Density;
    private float m_FogStart;
    private float m_FogEnd;
    private FogMode m_FogMode;
    private bool m_Fog;
    private Camera m_3DCam;
    private GameObject m_3DModel;
    /// <summary>
    /// Config row read once in Awake; IconPress, freshTime and the coroutines all index into it.
    /// </summary>
    private tbl_FirstPay m_firstPay;
    private bool m_AnimEnd = true;
    /// <summary>
    /// Null until the first CreateUI3DEffect callback stores the effect's parent; it is then handed
    /// back on later CreateEffect calls.
    /// </summary>
    private GameObject m_ModelParent = null;
    /// <summary>
    /// The hero slot's "star" object handed to SetGameObjToCurtain; OnDestroy destroys it
    /// explicitly.
    /// </summary>
    private GameObject m_CurtainItem = null;
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Lists the panel prefab plus every EffectPrefab entry so they can be loaded up front; Awake
    /// and CreateEffect read EffectPrefab by index 0, 1 and 2, so the row needs at least three.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> strList = new List<string>();
        strList.Add("MainUI/UI_FirstPay");
        tbl_FirstPay tbl = GameData.GetFirstPay();
        for (int i = 0; i < tbl.EffectPrefab.Length; i++)
        {
            strList.Add(tbl.EffectPrefab[i]);
        }
        return strList;
    }

    void Awake()
    {
        m_firstPay = GameData.GetFirstPay();
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("fanhui").GetComponent<UIAnchor>() }, gameObject, null);
        //设置界面相机去特效
        m_FogMode = RenderSettings.fogMode;
        m_OldCol1 = RenderSettings.fogColor;
        m_OldCol2 = RenderSettings.ambientLight;
        m_Density = RenderSettings.fogDensity;
        m_FogStart = RenderSettings.fogStartDistance;
        m_FogEnd = RenderSettings.fogEndDistance;
        m_Fog = RenderSettings.fog;

        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(m_firstPay.fogColor[0], m_firstPay.fogColor[1], m_firstPay.fogColor[2]);
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.ambientLight = new Color(1.0f, 1.0f, 1.0f);
        RenderSettings.fogDensity = 0.01f;
        RenderSettings.fogStartDistance = 42;
        RenderSettings.fogEndDistance = 70;
        // Init runs before the scene prefab exists; it only touches NGUI children and the 2D
        // effect.
        Init(m_firstPay);
        //创建背景界面
        GameObject scene = ResourceMgr.CreateGameObject(m_firstPay.EffectPrefab[0], null, false, false, true);
        scene.transform.parent = transform;
        //创建光环
        GameObject halo = ResourceMgr.CreateGameObject(m_firstPay.EffectPrefab[1], null, false, false, true);
        int heroModelID = ResWrapper.GetLookID(m_firstPay.HeroID);
        tbl_ResInfo ri = GameData.FindResInfo(heroModelID);
        //创建3D人物模型
        tbl_HeroInfo hero_info = HeroWrapper.FindHeroInfo(m_firstPay.HeroID);
        List<string> strList = new List<string>();
        strList.Add(ri.Model3D[0]);
        ri = GameData.FindResInfo(hero_info.WeaponLookID);
        strList.Add(ri.Model3D[0]);
        // The load runs on UIManager's coroutine host rather than this component, so the callback
        // can still fire after the panel has been destroyed.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(strList, delegate()
        {
            // Unity's overloaded null check is true once the component is destroyed; the halo was
            // already created, so it is removed here and no model is made.
            if (this == null)
            {
                UnityEngine.Object.Destroy(halo);
                return;
            }
            GameObject go = ModelHelper.CreateModel(m_firstPay.HeroID, null, false);
            m_3DModel = go;
            ModelHelper.ChangeWeapon(go.transform, m_firstPay.HeroID);
            halo.transform.parent = go.transform;
            halo.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            halo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            m_3DCam = scene.transform.Find("CameraMain").GetComponent<Camera>();
            // As a layer mask, 2049 is bits 0 and 11, the default layer plus the 11 later passed
            // to SetLayerWithChild for the model.
            m_3DCam.cullingMask = 2049;
            // The "renwu_pos" marker is projected from the UI camera to screen space and then to
            // the 3D camera's viewport. Its depth is pinned at 40 before converting back to world
            // space, so the hero lands behind that UI spot, and the config offset, rotation and
            // scale are applied on top.
            Vector3 screenPos = UIManager.GetUICamera().WorldToScreenPoint(transform.Find("renwu_pos").position);
            Vector3 ViewPos = scene.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(screenPos);
            ViewPos = new Vector3(ViewPos.x, ViewPos.y, 40);
            Vector3 WorldPos = scene.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(ViewPos);
            go.transform.position = WorldPos + new Vector3(m_firstPay.HeroPosOffset[0], m_firstPay.HeroPosOffset[1], m_firstPay.HeroPosOffset[2]);
            go.transform.localEulerAngles = new Vector3(m_firstPay.HeroRot[0], m_firstPay.HeroRot[1], m_firstPay.HeroRot[2]);
            go.transform.localScale = new Vector3(go.transform.localScale.x * m_firstPay.HeroScale[0], go.transform.localScale.y * m_firstPay.HeroScale[1], go.transform.localScale.z * m_firstPay.HeroScale[2]);
            go.transform.parent = transform;
            UICommon.SetLayerWithChild(m_3DModel, 11);
            //播放动画
            StartCoroutine(playModelParticle());
        }));
        //初始化点击事件
        UIEventListener.Get(transform.Find("fanhui/fanhui").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };
        UIEventListener.Get(transform.Find("anniu/chakanjineng").gameObject).onClick = delegate(GameObject _obj)
        {
            // The preview panel is built first; only in its load callback is this panel queued for
            // return and destroyed.
            StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(), delegate()
            {
                UI_HeroPreview ui = UIManager.GetHeroPreview();
                ui.InitData(m_firstPay.HeroID);
                UIManager.AddLastUI<UI_FirstPay>();
                UIManager.DestroyFirstPay();
            }));
        };
        UIEventListener.Get(transform.Find("anniu1/qianwangchongzhi").gameObject).onClick = delegate(GameObject _obj)
        {
            bool open = GameData.GetSystemIsOpen<UI_Recharge>();
            if (open)
            {
                UIManager.AddLastUI<UI_FirstPay>();
                StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UI_Recharge ui = UIManager.GetRecharge();
                    ui.InitData(1);
                    UIManager.AddLastUI<UI_FirstPay>();
                    UIManager.DestroyFirstPay();
                }));
            }
        };
        
        //监听点击事件
        EasyTouch.On_TouchUp += OnTouchUp;
    }
    void OnDestroy()
    {
        if (m_CurtainItem != null)
        {
            UnityEngine.Object.Destroy(m_CurtainItem);
            m_CurtainItem = null;
        }
        EasyTouch.On_TouchUp -= OnTouchUp;
        RenderSettings.fog = m_Fog;
        RenderSettings.fogColor = m_OldCol1;
        RenderSettings.fogMode = m_FogMode;
        RenderSettings.ambientLight = m_OldCol2;
        RenderSettings.fogDensity = m_Density;
        RenderSettings.fogStartDistance = m_FogStart;
        RenderSettings.fogEndDistance = m_FogEnd;
    }
    /// <summary>
    /// Slot names come from Init: "0" is the hero; 1 through RewardID.Length map to RewardID[n-1];
    /// anything higher maps to RewardID2[n-RewardID.Length-1]. With three RewardID entries, slot
    /// "5" reads RewardID2[1]. Ids strictly between 10000 and 20000 get the hero tip instead of the
    /// item tip. Second-list tips open to the right, mirroring the offset.
    /// </summary>
    void IconPress(GameObject obj, bool state)
    {
        if (state)
        {
            if (int.Parse(obj.name) == 0)
            {
                PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
                Vector3 offset = new Vector3(-35f, 9f, 0);
                UI_PicTips.ShowSignInHeroTips(obj.transform.Find("touxiang_icon").gameObject, m_firstPay.HeroID, "", type, offset);
                return;
            }
            else if (int.Parse(obj.name) <= m_firstPay.RewardID.Length)
            {
                PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
                Vector3 offset = new Vector3(-35f, 9f, 0);
                if (m_firstPay.RewardID[int.Parse(obj.name) - 1] > 10000 && m_firstPay.RewardID[int.Parse(obj.name) - 1] < 20000)
                {
                    UI_PicTips.ShowSignInHeroTips(obj.transform.Find("touxiang_icon").gameObject, m_firstPay.RewardID[int.Parse(obj.name) - 1], "", type, offset);
                    return;
                }
                UI_PicTips.ShowSimpleTips(obj.transform.Find("touxiang_icon").gameObject, m_firstPay.RewardID[int.Parse(obj.name) - 1], m_firstPay.RewardNum[int.Parse(obj.name) - 1], type, offset);
            }
            else
            {
                PicTipsBgType type = PicTipsBgType.HorizontalBottomRight;
                Vector3 offset = new Vector3(35f, 9f, 0);
                if (m_firstPay.RewardID2[int.Parse(obj.name) - m_firstPay.RewardID.Length - 1] > 10000 && m_firstPay.RewardID2[int.Parse(obj.name) - m_firstPay.RewardID.Length - 1] < 20000)
                {
                    UI_PicTips.ShowSignInHeroTips(obj.transform.Find("touxiang_icon").gameObject, m_firstPay.RewardID2[int.Parse(obj.name) - m_firstPay.RewardID.Length - 1], "", type, offset);
                    return;
                }
                UI_PicTips.ShowSimpleTips(obj.transform.Find("touxiang_icon").gameObject, m_firstPay.RewardID2[int.Parse(obj.name) - m_firstPay.RewardID.Length - 1], m_firstPay.RewardNum2[int.Parse(obj.name) - m_firstPay.RewardID.Length - 1], type, offset);
            }
        }
        else
        {
            // Releasing any icon closes every open tip.
            UI_PicTips.OffAllTips();
        }
    }
    IEnumerator playModelParticle()
    {
        List<string> strList = new List<string>();
        strList.Add(m_firstPay.EffectSkillPrefab);
        // The skill effect bundle is loaded before the loop so PlayParticle can find it on the
        // first pass.
        yield return StartCoroutine(ResourceMgr.LoadResBundle(strList,delegate()
        {
        }));
        // Plays the "shouchong" clip immediately, queues a repeating "standZD" action and fires
        // the particle effect on layer "Reflection", then waits 20 seconds and repeats for the
        // panel's lifetime.
        while (true)
        {
            m_AnimEnd = false;
            m_3DModel.animation.PlayQueued("shouchong", QueueMode.PlayNow);
            iAction.AddAction(m_3DModel, new ActionForever(new ActionPlayModelAnim(m_3DModel, new List<string> { "standZD" })));
            StartCoroutine(EffectHelper.PlayParticle(m_firstPay.EffectSkillPrefab, UICommon.UILayerName.Reflection, 25, m_3DModel));
            m_AnimEnd = true;
            yield return new WaitForSeconds(20);
        }
    }
    void OnTouchUp(Gesture act)
    {
        // Touches before the bundle callback has set the camera and model are ignored.
        if (m_3DCam == null || m_3DModel == null)
        {
            return;
        }
        float Dis = Vector3.Distance(m_3DCam.transform.position, m_3DModel.transform.position);
        Vector2 size = UICommon.GetScreenSize();
        Ray ray = m_3DCam.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit hit = new RaycastHit();
        // The ray is cast for 100 times the camera-to-model distance with mask 2048, bit 11 only,
        // so just the hero model's layer can register a hit.
        if (Physics.Raycast(ray, out hit, Dis * 100f, 2048))
        {
            StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(), delegate()
            {
                UI_HeroPreview ui = UIManager.GetHeroPreview();
                ui.InitData(m_firstPay.HeroID);
                UIManager.AddLastUI<UI_FirstPay>();
                UIManager.DestroyFirstPay();
            }));
        }
    }
    void freshTime()
    {
        int runTime = GlobalTools.GetSpanTimeMin(PlayerData.CreateTime);
        // Minutes left are the configured Time plus GetSpanTimeMin of the account creation time;
        // zero or less shows the "overTime" text.
        int leftTime = m_firstPay.Time + runTime;
        UILabel label = transform.Find("xianshi/xianshi_shizi").GetComponent<UILabel>();
        if (leftTime > 0)
        {
            // Integer division splits minutes into parts, dropping leading zero units. For 1565,
            // 1565/60 = 26 hours, 26/24 = 1 day, 26%24 = 2 hours and 1565%60 = 5 minutes, giving 1
            // day 2 hour 5 minute. For 130 minutes the day branch is skipped and it shows 2 hour
            // 10 minute.
            if (leftTime / 60 /24 > 0)
            {
                label.text = (leftTime / 60 / 24).ToString() + GameData.GetLocalText("UI_FirstPay", "day") +  (leftTime / 60%24).ToString() + GameData.GetLocalText("UI_FirstPay", "hour") + (leftTime % 60).ToString() + GameData.GetLocalText("UI_FirstPay", "minute");
            }
            else if (leftTime / 60 % 24 > 0)
            {
                label.text = (leftTime / 60 % 24).ToString() + GameData.GetLocalText("UI_FirstPay", "hour") + (leftTime % 60).ToString() + GameData.GetLocalText("UI_FirstPay", "minute");
            }
            else
            {
                label.text = (leftTime % 60).ToString() + GameData.GetLocalText("UI_FirstPay", "minute");
            }
        }
        else
        {
            label.text = GameData.GetLocalText("UI_FirstPay", "overTime");
        }
    }
    private void CreateEffect(GameObject pos)
    {
        // Clearing first keeps the list to one entry, the looping EffectPrefab[2] effect placed at
        // the hero icon's world position.
        m_ModelSourceList.Clear();
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelPath = m_firstPay.EffectPrefab[2];
        data.Pos = pos.transform.Find("touxiang_icon").position;
        data.IsLoop = true;
        data.Z = 16.5f;
        data.name = "Effect";
        data.Rot = new Vector3(0.0f, 90.0f, 0.0f);
        data.ActionName = new List<string>();
        m_ModelSourceList.Add(data);
        m_CurtainItem = pos.transform.Find("star").gameObject;
        UICommon.SetGameObjToCurtain(m_CurtainItem);
        UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent, delegate(GameObject _obj)
        {
            m_ModelParent = _obj.transform.parent.gameObject;
        });        
    }
    /// <summary>
    /// Lays out the reward icons from the "jiangli/item" template, one step of the "jiangli/pos"
    /// marker apart, each named by its slot for IconPress: 0 the featured hero, then RewardID
    /// with RewardNum, then RewardID2 with RewardNum2. Only the hero's slot keeps its star and
    /// gets the looping effect.
    /// </summary>
    void Init(tbl_FirstPay info)
    {
        GameObject item = transform.Find("jiangli/item").gameObject;
        // The template is hidden; only the copies made below are shown.
        item.SetActive(false);
        // Spacing is the distance from the template to the "pos" marker, so slot i sits i steps
        // from the template.
        Vector3 offset = transform.Find("jiangli/pos").localPosition - item.transform.localPosition;
        List<int> ids = new List<int> { info.HeroID };
        // The hero slot always displays a count of 1; the reward lists pair RewardID with
        // RewardNum by position.
        List<int> nums = new List<int> { 1 };
        ids.AddRange(info.RewardID);
        nums.AddRange(info.RewardNum);
        ids.AddRange(info.RewardID2);
        nums.AddRange(info.RewardNum2);
        for (int i = 0; i < ids.Count; i++)
        {
            GameObject obj = NGuiHelper.CopyObj(item, i.ToString());
            obj.transform.localPosition = item.transform.localPosition + i * offset;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByID(obj.transform.Find("touxiang_icon").GetComponent<UISprite>(), ids[i]);
            obj.transform.Find("num").GetComponent<UILabel>().text = nums[i].ToString();
            obj.transform.Find("star").gameObject.SetActive(i == 0);
            UIEventListener.Get(obj).onPress = IconPress;
            if (i == 0)
            {
                CreateEffect(obj);
            }
        }
    }
    void Start()
    {
    }
    void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }
    void Update()
    {
        // The escape handler is set again every frame, so it stays pointed at this panel while the
        // panel exists.
        UIManager.SetEscapeCallback<UI_FirstPay>(delegate()
        {
            returnBack();
        });
        freshTime();
    }
}
