/*
 * Builds a popup that lists two consumable items side by side, each with icon, owned count, name,
 * effect text and a use button, and lets the player spend one of them through a server request.
 * Awake clones the row template once per ID in item_id through InitView. InitView also caches
 * every label, button and sprite into arrays indexed the same way as item_id. InitData fills those
 * arrays from inventory and localized text, and runs again after each successful use so counts and
 * buttons stay current. Closing goes through UIManager, and OnDestroy notifies the battle-choose
 * screen and releases the prefab named by GetResName.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 加体力
/// </summary>
public class UI_AddManual : MonoBehaviour
{
    /// <summary>
    /// Shared curtain object, either found by name or created by SetUILayer.
    /// </summary>
    GameObject m_Curtain;
    /// <summary>
    /// Row template: InitView clones it once per item and then hides it.
    /// </summary>
    GameObject m_item;
    // 增加属性值字Label
    UILabel[] m_uiLabelAddnum;
    // 拥有道具数Label
    UILabel[] m_uiLabelBagnum;
    // 道具名
    UILabel[] m_uiLabelName;
    // 关闭按钮
    UIButton m_uiBtnClose;
    // 使用按钮
    UIButton[] m_uiBtnUseTrue;
    /// <summary>
    /// Shown instead of the active use button when the player owns none of the item; InitData
    /// disables its UIButton so it never reacts to clicks.
    /// </summary>
    UIButton[] m_uiBtnUseFalse;
    // 图标
    UISprite[] m_uiSprIcon;
    // 图标背景
    UISprite[] m_uiSprIconbg;
    // 图标框
    UISprite[] m_uiSprIconfram;
    // 道具ID List
    int[] item_id;

    void Start()
    {

    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        // m_item must be found before InitView runs, because InitView clones it.
        m_item = transform.Find("tishengzhanli/qianghualan").gameObject;

        InitView();

        m_uiBtnClose = transform.Find("back").GetComponent<UIButton>();
        SetUILayer();
        UIEventListener.Get(m_uiBtnClose.gameObject).onClick = OnClick;

        UICommon.SetLayerWithChild(gameObject, 10);
    }

    /// <summary>
    /// Instantiates the curtain from the asset dictionary only when no object named "UI Curtain"
    /// exists, then renames it so the next Find locates this object instead of creating a second
    /// one.
    /// </summary>
    void SetUILayer()
    {
        if (GameObject.Find("UI Curtain") == null)
        {
            m_Curtain = GameObject.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
        }
        else
        {
            m_Curtain = GameObject.Find("UI Curtain");
        }
        m_Curtain.name = "UI Curtain";


        UICommon.SetLayerWithChild(gameObject, 10);
    }

    public static List<string> GetResName()
    {
        List<string> list = new List<string>
		{
			"AddManual/UI_AddManual"
		};
        return list;
    }

    /// <summary>
    /// Sizes every cache array to item_id.Length, so adding an ID here also adds a row. Each clone
    /// is named by its ID, which is what lets the Find paths in the second loop resolve.
    /// </summary>
    public void InitView()
    {
        item_id = new int[2];

        item_id[0] = 57001;
        item_id[1] = 57002;

        m_uiLabelAddnum = new UILabel[item_id.Length];
        m_uiLabelBagnum = new UILabel[item_id.Length];
        m_uiLabelName = new UILabel[item_id.Length];
        m_uiBtnUseTrue = new UIButton[item_id.Length];
        m_uiBtnUseFalse = new UIButton[item_id.Length];
        m_uiSprIcon = new UISprite[item_id.Length];
        m_uiSprIconbg = new UISprite[item_id.Length];
        m_uiSprIconfram = new UISprite[item_id.Length];

        for (int i = 0; i < item_id.Length; i++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("tishengzhanli").gameObject, m_item);
            go.name = item_id[i].ToString();
            // Rows sit 290 units apart on x: row 0 at the template position, row 1 at +290.
            go.transform.localPosition = m_item.transform.localPosition + new Vector3(i * 290, 0, 0);
        }

        // The template is hidden only after cloning, so the clones are created active.
        m_item.SetActive(false);

        for (int i = 0; i < item_id.Length; i++)
        {
            m_uiLabelAddnum[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/daojuxiaoguo_wenzi").gameObject.GetComponent<UILabel>();
            // Shifted 8 units left and switched to left pivot with free resizing, so longer text
            // extends to the right instead of spreading both ways.
            m_uiLabelAddnum[i].transform.localPosition -= new Vector3(8f, 0f, 0f);
            m_uiLabelAddnum[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiLabelAddnum[i].pivot = UIWidget.Pivot.Left;
            m_uiLabelBagnum[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/daojushuliang_shuzii").gameObject.GetComponent<UILabel>();
            m_uiLabelBagnum[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiLabelBagnum[i].pivot = UIWidget.Pivot.Left;
            m_uiLabelName[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/daojuming").gameObject.GetComponent<UILabel>();
            m_uiLabelName[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiLabelName[i].pivot = UIWidget.Pivot.Left;
            m_uiBtnUseTrue[i] = transform.Find("tishengzhanli/" + item_id[i] + "/qianghua/kaishiqianghua").gameObject.GetComponent<UIButton>();
            m_uiBtnUseFalse[i] = transform.Find("tishengzhanli/" + item_id[i] + "/qianghua/kaishiqianghua1").gameObject.GetComponent<UIButton>();
            m_uiSprIcon[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/item/icon").gameObject.GetComponent<UISprite>();
            m_uiSprIconbg[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/item/icon_bg").gameObject.GetComponent<UISprite>();
            m_uiSprIconfram[i] = transform.Find("tishengzhanli/" + item_id[i] + "/skill/item/frame").gameObject.GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Call after InitView has filled the arrays. The owned count decides which use button shows: a
    /// count above 0 shows the active one, 0 shows the disabled one. onClick is assigned rather
    /// than added, so repeated calls replace the handler instead of stacking it.
    /// </summary>
    public void InitData()
    {
        for (int i = 0; i < item_id.Length; i++)
        {
            NGuiHelper.ChangeIconByID(m_uiSprIcon[i], item_id[i]);
            NGuiHelper.ChangeIconBackground(m_uiSprIconbg[i], item_id[i]);
            NGuiHelper.ChangeSmallFrameByID(m_uiSprIconfram[i], item_id[i]);

            m_uiLabelBagnum[i].text = ItemWrapper.GetItemCount(item_id[i]).ToString();
            m_uiBtnUseFalse[i].enabled = false;
            if (ItemWrapper.GetItemCount(item_id[i]) > 0)
            {
                m_uiBtnUseTrue[i].gameObject.SetActive(true);
                m_uiBtnUseFalse[i].gameObject.SetActive(false);
            }
            else
            {
                m_uiBtnUseTrue[i].gameObject.SetActive(false);
                m_uiBtnUseFalse[i].gameObject.SetActive(true);
            }
            m_uiLabelName[i].text = ResWrapper.GetName(System.Convert.ToInt32(item_id[i]));
            UIEventListener.Get(m_uiBtnUseTrue[i].gameObject).onClick = OnClick;
        }
        //增加体力字
        m_uiLabelAddnum[0].text = GameData.GetLocalText("UI_AddManual", "addPower6");
        m_uiLabelAddnum[1].text = GameData.GetLocalText("UI_AddManual", "addPower30");

    }

    /// <summary>
    /// Handles both use buttons and the close button. A use button sends a request for one unit of
    /// its item. The reply is applied only when both the transport result and the payload's rt are
    /// Success; otherwise only a log line results. On success the item change and PvE power are
    /// stored, a tip shows info.Param, and InitData redraws counts and buttons.
    /// </summary>
    void OnClick(GameObject go)
    {
        for (int i = 0; i < item_id.Length; i++)
        {
            if (go == m_uiBtnUseTrue[i].gameObject)
            {
                tbl_ItemConfig info = GameData.GetItemConfigByID(item_id[i]);
                HttpCmd cmd = HttpCmd.CmdUseItem(item_id[i], 1);
                // The request coroutine runs on UIManager's coroutine host, not on this component.
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
                {
                    Debug.Log("Use str potion");
                    Debug.Log("CmdUseItem: " + strJson);
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_UseStrPotion use_str_potion = GameJson.ToObject<PELVATIA_UseStrPotion>(strJson);
                        if (use_str_potion.rt == (int)HttpResult.Success)
                        {
                            PlayerData.UpdateItemChange(use_str_potion.ItemChange, strJson);
                            PlayerData.PvEPower = use_str_potion.CurPvEPower;
                            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_BackpackList", "addStrength"), info.Param));
                            InitData();
                        }
                        else
                        {
                            Debug.Log("use str potion error");
                        }
                    }
                }));
                // At most one button can match, so the scan stops.
                break;
            }
        }
        if (go == m_uiBtnClose.gameObject)
        {
            UIManager.DestroyAddManual();
        }
    }

    /// <summary>
    /// Clears the flag on the battle-choose screen, removes this panel from UIManager's registry,
    /// and releases the resources listed by GetResName.
    /// </summary>
    void OnDestroy()
    {

        UI_BattleChooseLv3 _UI_battlechoose = UIManager.GetBattleChooseUILv3();
        _UI_battlechoose.AddMabual(false);
        UIManager.RemoveDict<UI_AddManual>();
        UICommon.ReleaseAssetFromDict(UI_AddManual.GetResName());
    }

    void Update()
    {
    }
}
