/*
 * Shows a limited-time shop popup with a countdown, the shop NPC's 3D model and two buttons. The
 * popup sits under a shared "UI Curtain" object and dims the screen with a gray layer. Init must
 * be called after instantiation: it stores the end time, finds the label, starts the model load
 * and sets m_Play, which lets Update refresh the countdown every frame. When the time runs out,
 * refreshTime asks UIManager to destroy the popup. OnDestroy unregisters it and frees its assets
 * and the gray layer.
 */
using System.Collections.Generic;
using UnityEngine;


public class UI_LimitTimeShop : MonoBehaviour
{
    private long m_ShopTime;
    GameObject m_Time;
    GameObject m_GrayBg;
    UI_PubsBackground m_uiBg;
    /// <summary>
    /// Stays false until Init has assigned m_Time, so Update never calls refreshTime with a null
    /// label.
    /// </summary>
    bool m_Play;

    public UI_LimitTimeShop()
    {
    }

    public static List<string> GetResName()
    {
        List<string> resList = new List<string>();
        resList.Add("Battle/UI_LimitTimeShop");
        resList.AddRange(UI_PubsBackground.GetResName());
        return resList;
    }

    void Awake()
    {
        UIEventListener.Get(this.transform.Find("denghuizaiqu").gameObject).onClick = (GameObject _obj) =>
        {
            Destroy(this.gameObject);
        };

        // Queues the shop screen to open after returning home and turns off automatic task
        // finishing.
        UIEventListener.Get(this.transform.Find("qukankan").gameObject).onClick = (GameObject _obj) =>
        {
            UIManager.AddLastUI<UI_Shop>();
            Battle_Manager.OpenHome();
            PlayerData.AutoFinishTask = false;
        };

        GameObject curtain;

        // Reuses the curtain if one exists. A new one is named "UI Curtain" so later popups find
        // it instead of creating a second one.
        if (GameObject.Find("UI Curtain") == null)
        {
            curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            curtain.name = "UI Curtain";
        }
        else
        {
            curtain = GameObject.Find("UI Curtain").gameObject;
        }

        this.transform.parent = curtain.transform;

        UICommon.ScreenAutoFit(gameObject, true);
        UICommon.SetLayerWithChild(gameObject, (int)UICommon.UILayerName.Curtain);

        // The gray layer is built under the curtain, not under this popup. Destroying the popup
        // does not remove it, so OnDestroy destroys it explicitly.
        this.m_GrayBg = UIManager.GrayShadeBg(-2, transform.parent.gameObject, 0.7f);
        UIManager.SetDepth(this.m_GrayBg);
        UICommon.SetLayerWithChild(this.m_GrayBg, (int)UICommon.UILayerName.Curtain);
    }

    void Start()
    {
        NGuiHelper.NGuiRebindFont(this.transform.Find("nvwangdebaoku_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(this.transform.Find("lucky_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(this.transform.Find("denghuizaiqu_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(this.transform.Find("qukankan_wenzi"), "Fonts/FZYHJT");

        // These objects are switched on with their sprites hidden. They serve only as anchors:
        // yingzi gives the model position and guang_icon becomes the background's parent.
        this.transform.Find("yingzi").gameObject.SetActive(true);
        this.transform.Find("yingzi").GetComponent<UISprite>().enabled = false;
        this.transform.Find("guang_icon").gameObject.SetActive(true);
        this.transform.Find("guang_icon").GetComponent<UISprite>().enabled = false;

        this.transform.Find("wuyaowangzheng").gameObject.SetActive(false);
    }

    void Update()
    {
        // Registered again every frame, so Escape closes this popup while it exists.
        UIManager.SetEscapeCallback<UI_LimitTimeShop>(() =>
        {
            Destroy(this.gameObject);
        });

        if (m_Play)
        {
            refreshTime();
        }
    }

    public void Init(long time)
    {
        m_ShopTime = time;
        m_Time = this.transform.Find("shijian").gameObject;
        refreshTime();

        tbl_NpcInfo npc = null;

        // In a battle scene the NPC is looked up by the previous scene's name. Elsewhere it uses
        // the current scene.
        if (SceneMgr.IsBattleScene(SceneMgr.LoadedSceneName))
        {
            npc = GameData.FindNpcInfoByLevelAndType(SceneMgr.LastSceneName, NpcTypeEnum.LimitShop);
        }
        else
        {
            npc = GameData.FindNpcInfoByLevelAndType(SceneMgr.LoadedSceneName, NpcTypeEnum.LimitShop);
        }

        tbl_ResInfo res = GameData.FindResInfo(npc.LookID);

        UICommon.UI3DData uiData = new UICommon.UI3DData();
        uiData.name = "model";
        uiData.ModelPath = npc.Prefab;
        uiData.Pos = this.transform.Find("yingzi").position;
        uiData.IsLoop = true;
        uiData.Z = 150;
        uiData.Rot = new Vector3(0, -90, 0);
        uiData.ActionName = new List<string>();
        uiData.ActionName.Add("standTS");

        // This callback runs asynchronously. If this object is gone when the model finishes
        // loading, the model is discarded.
        UICommon.CreateUI3DModel(new List<UICommon.UI3DData>() { uiData }, UIManager.GetCoroutineHost(), (GameObject obj) =>
        {
            if (this == null)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
                return;
            }

            UIManager.GrayShade(-1, this.gameObject, 0.01f);
            m_uiBg = UIManager.GetPubsBackground();
            m_uiBg.SetBgActive(true);
            m_uiBg.transform.parent = this.transform.Find("guang_icon");
            m_uiBg.transform.localPosition = new Vector3(0, 0, 0);
            m_uiBg.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            obj.transform.parent = this.transform;

            if (m_uiBg.GetComponent<UIPanel>() != null)
            {
                Destroy(m_uiBg.GetComponent<UIPanel>());
            }

            ModelHelper.ChangeWeaponNPC(obj, npc.WeaponLookID, true);
            UICommon.SetDepthWithChild(m_uiBg.gameObject, this.transform.Find("guang_icon").GetComponent<UIWidget>().depth);

            m_uiBg.gameObject.SetActive(false);
            m_uiBg.gameObject.SetActive(true);

            if (obj.transform.Find("model/shadow") != null)
            {
                obj.transform.Find("model/shadow").gameObject.SetActive(false);
            }

            obj.transform.Find("CameraMain").GetComponent<Camera>().depth = 4;
        });

        // Set without waiting for the model, so the countdown runs even while the model is still
        // loading.
        m_Play = true;
    }

    void refreshTime()
    {
        int spanTime = GlobalTools.GetSpanTimeSec(m_ShopTime);
        // Formats hours, minutes and seconds without zero padding. For example, 3725 seconds gives
        // 3725/3600 = 1, 125/60 = 2 and 3725%60 = 5, which shows as "1:2:5".
        m_Time.GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_LimitTimeShop", "SurplusTime"), (spanTime / 3600).ToString() + ":" + (spanTime % 3600 / 60).ToString() + ":" + (spanTime % 60).ToString());

        if (spanTime <= 0)
        {
            UIManager.DestroyLimitTimeShop();
        }
    }
    
    void OnDestroy()
    {
        // Unregisters from UIManager, releases the assets from GetResName, and destroys the gray
        // layer parented under the curtain.
        UIManager.RemoveDict<UI_LimitTimeShop>();
        UICommon.ReleaseAssetFromDict(GetResName());
        Destroy(this.m_GrayBg);
    }
}
