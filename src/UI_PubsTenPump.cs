using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_PubsTenPump : MonoBehaviour 
{
    /// <summary>
    /// Screen-shape factor used to divide 3D scales and positions. It is evaluated once when the
    /// component is constructed. Worked examples: at 1920x1080, 1.7777778/1920*1080 = 1.0, so
    /// (1.0-1)*0.6+1 = 1.0; at 2400x1080 the ratio term is 0.8, giving (0.8-1)*0.6+1 = 0.88, so
    /// objects grow slightly; at 1024x768 it is 1.3333, giving 1.2, so objects shrink.
    /// </summary>
    private float m_AutoFitModulus = (1.7777778f / Screen.width * Screen.height - 1.0f) * 0.6f + 1.0f;
    private GameObject m_BtnBack;
    private UILabel m_uiLabelBack;

    private GameObject m_BtnBuyTenAgain;
    private UILabel m_uiLabelBuyTenAgain;

    private GameObject m_ItemObj;
    private GameObject m_BoxObj;


    /// <summary>
    /// Ten 2D slot positions filled by InitData: entry 0 is pos9, entry 1 is the template icon's
    /// own position, and entries 2 to 9 are pos1 to pos8. Both icons and click zones are cloned at
    /// these positions, and OnPress picks tooltip placement by the same index.
    /// </summary>
    private List<Vector3> m_ItemPosList;

    /// <summary>
    /// Timings in seconds for the action sequences. Chest i starts flying after m_FlyBoxWaitTime +
    /// i * m_FlyBoxGapTime, so the tenth chest (i = 9) waits 0.5 + 0.9 = 1.4 s and arrives 0.376 s
    /// later at about 1.776 s.
    /// </summary>
    private float m_FlyBoxWaitTime = 0.5f;
    private float m_FlyBoxGapTime = 0.1f;
    private float m_MoveBoxTime = 0.376f;
    /// <summary>
    /// In openBoxDetail these are cumulative marks after a chest starts opening: hero display at
    /// 0.3 s, chest removal at 1.0 s and effect removal at 1.75 s; the intervals used are the
    /// differences 0.3, 0.7 and 0.75. Successive chests in an all-open run start 0.3 s apart.
    /// </summary>
    private float m_OpenBoxTime = 1.0f;
    private float m_DisHeroTime = 0.3f;
    private float m_OpenBoxGapTime = 0.3f;
    private float m_BoxEffectPlayTime = 1.75f;

    /// <summary>
    /// Target positions of the ten flying chests inside the chest scene, already divided by
    /// m_AutoFitModulus.
    /// </summary>
    private List<Vector3> m_Box3DPosList;
    /// <summary>
    /// One opening effect per slot, null until that chest is opened. A destroyed entry compares
    /// equal to null under Unity's object equality, which is what lets BtnClick treat the list as
    /// "no effect still playing".
    /// </summary>
    private List<GameObject> m_Box3DEffectList;

    /// <summary>
    /// Per-slot reward record holding the id, the change-to-sprite flag, the 2D icon, the click
    /// zone, the 3D chest and its opened flag; rebuilt on every HandleData call.
    /// </summary>
    private List<TenPumpInfo> m_TenPumpList;

    /// <summary>
    /// Draw type passed in by InitData; it selects the chest model and its orientation (4 gets its
    /// own model, scale and tilt), the price shown and checked for a repeat purchase, and is sent
    /// back to the server by PickChest.
    /// </summary>
    private int m_Type;
    /// <summary>
    /// Index of the last hero chest where OpenAllBox stopped, or -1 after HandleData resets it.
    /// </summary>
    private int m_OpenedIndex;

    /// <summary>
    /// Looks up the child widgets by path and wires their clicks to BtnClick. Both templates are
    /// hidden so only clones appear, and the collections used later by InitData and HandleData are
    /// created here, so Awake must run before InitData.
    /// </summary>
    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("fanhui_button").GetComponent<UIAnchor>(),
                                                             transform.Find("mai10ge").GetComponent<UIAnchor>()},
                                      gameObject);

        m_BtnBack = transform.Find("fanhui_button/fanhui_skip").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        // The back button stays hidden until DisBtnCallBack shows it after every chest is open;
        // Update also keys the escape handling off this.
        m_BtnBack.transform.parent.gameObject.SetActive(false);

        m_BtnBuyTenAgain = transform.Find("mai10ge/zaichouyici").gameObject;
        UIEventListener.Get(m_BtnBuyTenAgain).onClick = BtnClick;
        m_uiLabelBuyTenAgain = transform.Find("mai10ge/zaimai10ci_wenzi").GetComponent<UILabel>();
        // Puts the button into its "allOpen" mode before any data arrives; BtnClick decides what
        // the button does by comparing this label text.
        SetLabelMultiLauguage();
        NGuiHelper.SetLabelFont(m_uiLabelBuyTenAgain, 2, Color.black, "FZHTJW");

        m_ItemObj = transform.Find("baoxiang").gameObject;
        m_BoxObj = transform.Find("baoxiang_guan").gameObject;
        // The collider is sized to the zone sprite so each clone made by CloneItemZone is
        // clickable over its whole area.
        m_BoxObj.AddComponent<BoxCollider>().size = new Vector3(m_BoxObj.GetComponent<UISprite>().width, m_BoxObj.GetComponent<UISprite>().height, 1);

        m_ItemPosList = new List<Vector3>();
        m_Box3DPosList = new List<Vector3>();
        m_Box3DEffectList = new List<GameObject>();

        m_ItemObj.SetActive(false);
        m_BoxObj.SetActive(false);

        m_TenPumpList = new List<TenPumpInfo>();
        m_Dis3DHeroPlayingQueue = new Queue<int>();
        m_HeroRewardObjList = new List<GameObject>();
    }

    /// <summary>
    /// Sets the button to its "allOpen" text and hides the price label and both currency icons,
    /// which DisBtnCallBack later re-enables for the repeat-purchase mode.
    /// </summary>
    void SetLabelMultiLauguage()
    {
        m_uiLabelBuyTenAgain.text = GameData.GetLocalText("UI_PubsTenPump", "allOpen");
        m_uiLabelBuyTenAgain.transform.localPosition = new Vector3(0, -2, 0);
        transform.Find("mai10ge/cost_lbl").gameObject.SetActive(false);
        transform.Find("mai10ge/diamond").gameObject.SetActive(false);
        transform.Find("mai10ge/money").gameObject.SetActive(false);
    }

    public static List<string> GetResName()
    {
        return new List<string> { "Pubs/UI_PubsTenPump" };
    }

	/// <summary>
	/// Tears down the separately created 3D chest scene, unregisters this UI from UIManager and
	/// releases the asset bundle named by GetResName.
	/// </summary>
	void OnDestroy () 
    {
        Destroy(m_uiTreasureChests);
        UIManager.RemoveDict<UI_PubsTenPump>();
        UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	void Start () 
    {
	
	}

    /// <summary>
    /// Clears the soul-box flag on UI_Pubs_New so the next session there does not inherit it, then
    /// returns to the previous UI and destroys the pubs background once that return completes.
    /// </summary>
    void returnBack()
    {
        if (UI_Pubs_New.s_IsFromSoulBox)
        {
            UI_Pubs_New.s_IsFromSoulBox = false;
        }

        UIManager.ReturnLastUI(this, delegate
        {
            UIManager.DestroyPubsBg();
        });
    }

    /// <summary>
    /// Re-registers the escape handler every frame; escape only leaves the screen when the back
    /// button is visible, which happens after all chests are open.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_PubsTenPump>(delegate
        {
            if (m_BtnBack.activeInHierarchy)
            {
                returnBack();
            }
        });
    }

    /// <summary>
    /// Makes a label grow to fit its text and stay centred on its anchor, so reward names of any
    /// length remain centred under the icon.
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    /// <summary>
    /// Copies a template under the same parent with the same local scale, places it at the given
    /// local position and activates it; callers hide the result again when it must stay invisible.
    /// </summary>
    GameObject CloneObj(Vector3 pos, GameObject item)
    {
        GameObject temp = Instantiate(item);
        temp.transform.parent = item.transform.parent;
        temp.transform.localScale = item.transform.localScale;
        temp.transform.localPosition = pos;
        temp.SetActive(true);
        return temp;
    }

    /// <summary>
    /// Shows a reward tooltip while an icon is held down and closes all tooltips on release. A
    /// press during an all-open run falls through to the closing branch, so no tooltip appears
    /// while chests are animating.
    /// </summary>
    void OnPress(GameObject obj, bool state)
    {
        if (state && !m_IsAllOpenAim)
        {
            for (int index = 0; index < m_TenPumpList.Count; index++ )
            {
                if (obj == m_TenPumpList[index].itemIcon)
                {
                    PicTipsBgType bgType;
                    Vector3 offset = new Vector3(0, 0, 0);
                    // Tooltip placement follows the slot index: 0 to 2 use HorizontalTopLeft with
                    // offset (-25, 40), 3 and 4 use VerticalBottomRight with (10, 40), 5 to 7 use
                    // HorizontalBottomLeft with (-25, 100), and 8 or higher use VerticalBottomLeft
                    // with (-25, 40).
                    if (index < 3)
                    {
                        bgType = PicTipsBgType.HorizontalTopLeft;
                        offset = new Vector3(-25, 40, 0);
                    }
                    else if (index <= 4 && index >= 3)
                    {
                        bgType = PicTipsBgType.VerticalBottomRight;
                        offset = new Vector3(10, 40, 0);
                    }
                    else if (index < 8 && index > 4)
                    {
                        bgType = PicTipsBgType.HorizontalBottomLeft;
                        offset = new Vector3(-25, 100, 0);
                    }
                    else
                    {
                        bgType = PicTipsBgType.VerticalBottomLeft;
                        offset = new Vector3(-25, 40, 0);
                    }

                    // Ids from 10001 to 19999 are handled as heroes everywhere in this class and
                    // get the hero tooltip; every other id gets the simple tooltip with its count.
                    if (m_ItemIdList[index] > 10000 && m_ItemIdList[index] < 20000)
                    {
                        NTM_LineUp netHero = HeroWrapper.GetHeroLineupInfo(m_ItemIdList[index], false);
                        UI_PicTips.ShowSignInHeroTips(obj.transform.Find("baoxiangneirong/miaoshu/heidi_FBarH").gameObject, m_ItemIdList[index], string.Empty, bgType, offset);
                    }
                    else
                    {
                        UI_PicTips.ShowSimpleTips(obj.transform.Find("baoxiangneirong/miaoshu/heidi_FBarH").gameObject, m_ItemIdList[index], m_ItemCountList[index], bgType, offset);
                    }
                    // Stops after the first matching icon so only one tooltip opens per press.
                    return;
                }
            }
        }
        else
        {
            // Runs on release and also on a press during an all-open run.
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Builds the hidden 2D result icon for one slot. Ids 10001 to 19999 become hero cards, ids
    /// 52001 to 52500 become sprite cards, and everything else, including the rest of 50001 to
    /// 59999, stays an item card.
    /// </summary>
    GameObject CloneItemIcon(int index, int id, int count, int starNum)
    {
        PubsRewardType prt = PubsRewardType.item;
        if (id > 10000 && id < 20000)
        {
            prt = PubsRewardType.hero;
        }
        else if (id > 50000 && id < 60000)
        {
            tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(id);
            if (id > 52000 && id <= 52500)
            {
                prt = PubsRewardType.sprite;
            }
        }
        // The icon is placed at the slot's 2D position, the same position as its click zone, so it
        // appears where the zone was once the chest is removed.
        GameObject cloneItemIcon = CloneObj(m_ItemPosList[index], m_ItemObj);

        cloneItemIcon.name = "Item" + id;
        // Gives the clone a fixed 85 by 85 collider so OnPress receives press and release events
        // for the tooltip.
        cloneItemIcon.AddComponent<BoxCollider>().size = new Vector3(85, 85, 1);
        UIEventListener.Get(cloneItemIcon).onPress = OnPress;

        GameObject daoju = cloneItemIcon.transform.Find("baoxiangneirong/daoju").gameObject;
        GameObject linghunshi = cloneItemIcon.transform.Find("baoxiangneirong/linghunshi").gameObject;
        GameObject renwu = cloneItemIcon.transform.Find("baoxiangneirong/renwutouxiang").gameObject;

        daoju.SetActive(false);
        linghunshi.SetActive(false);
        // All three content groups and the star row start hidden; exactly one group is re-enabled
        // below according to the reward kind.
        renwu.SetActive(false);

        GameObject xingxingbg = cloneItemIcon.transform.Find("baoxiangneirong/xingxing").gameObject;
        xingxingbg.SetActive(false);

        UILabel zhiyeText = cloneItemIcon.transform.Find("baoxiangneirong/miaoshu/zhiye_wenzi").GetComponent<UILabel>();
        zhiyeText.fontSize = 21;
        UILabel dawnText = cloneItemIcon.transform.Find("baoxiangneirong/miaoshu/mingzi_wenzi").GetComponent<UILabel>();
        SetUILabel(zhiyeText);
        SetUILabel(dawnText);
        // The second name label is used only by hero cards, which show a name and a nickname on
        // two lines.
        dawnText.gameObject.SetActive(false);

        // Item and sprite cards move the single name label down 12 units to take the place of the
        // hidden second line.
        if (prt == PubsRewardType.item)
        {
            daoju.SetActive(true);
            zhiyeText.gameObject.transform.localPosition += new Vector3(0, -12, 0);
            zhiyeText.text = ResWrapper.GetName(id);

            UILabel countText = cloneItemIcon.transform.Find("baoxiangneirong/daoju/linghunshishuliang_wenzi").GetComponent<UILabel>();
            UISprite frameIcon = cloneItemIcon.transform.Find("baoxiangneirong/daoju/zhuangbei_icon").GetComponent<UISprite>();
            UISprite frameSingle = cloneItemIcon.transform.Find("baoxiangneirong/daoju/zhuangbeikuang").GetComponent<UISprite>();
            countText.text = "x" + count;
            NGuiHelper.ChangeIconByID(frameIcon, id);
            NGuiHelper.ChangeSmallFrameByID(frameSingle, id);
            UISprite frameIconBg = cloneItemIcon.transform.Find("baoxiangneirong/daoju/zhuangbeikuang_1_bg").GetComponent<UISprite>();
            NGuiHelper.ChangeIconBackground(frameIconBg, id);
        }
        else if(prt == PubsRewardType.sprite)
        {
            linghunshi.SetActive(true);
            zhiyeText.gameObject.transform.localPosition += new Vector3(0, -12, 0);
            zhiyeText.text = ResWrapper.GetName(id);
            UILabel countText = cloneItemIcon.transform.Find("baoxiangneirong/linghunshi/linghunshishuliang_wenzi").GetComponent<UILabel>();
            UISprite frameIcon = cloneItemIcon.transform.Find("baoxiangneirong/linghunshi/linghunshi_touxiang").GetComponent<UISprite>();
            UISprite frameSingle = cloneItemIcon.transform.Find("baoxiangneirong/linghunshi/linghunshi_di").GetComponent<UISprite>();
            cloneItemIcon.transform.Find("baoxiangneirong/linghunshi/jinghunshi_tubiao").gameObject.SetActive(false);
            countText.text = "x" + count;
            frameIcon.transform.localPosition += new Vector3(0, 3, 0);
            NGuiHelper.ChangeIconByID(frameIcon, id);
            NGuiHelper.SetSpriteMask2(frameIcon, "mask_Sprite");
            // Draws the frame one depth above the masked icon so the frame edge covers the icon.
            frameSingle.depth = frameIcon.depth + 1;
            NGuiHelper.ChangeSmallFrameByID(frameSingle, id);
        }
        else if(prt == PubsRewardType.hero)
        {
            renwu.SetActive(true);
            xingxingbg.SetActive(true);
            GameObject xingxing = cloneItemIcon.transform.Find("baoxiangneirong/xingxing/xingxing_liang").gameObject;
            xingxing.SetActive(false);

            // pos is the horizontal step from the template star to the pos_xing marker. Each star
            // count is laid out centred on 2 * pos: one star at 2, two at 1.5 and 2.5, up to five
            // at 0 to 4. Any star count outside 1 to 5 shows no stars.
            Vector3 pos = new Vector3(cloneItemIcon.transform.Find("baoxiangneirong/xingxing/pos_xing").localPosition.x - xingxing.transform.localPosition.x, 0f, 0f);

            dawnText.gameObject.SetActive(true);
            tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(id);

            dawnText.fontSize = 20;
            zhiyeText.fontSize = 20;
            dawnText.gameObject.transform.localPosition += new Vector3(0, -2, 0);
            zhiyeText.gameObject.transform.localPosition += new Vector3(0, -2, 0);

            dawnText.text = heroInfo.Name;
            zhiyeText.text = heroInfo.Nickname.ToString();

            switch (starNum)
            {
                case 1:
                    CloneObj(xingxing.transform.localPosition + 2f * pos, xingxing);
                    break;
                case 2:
                    CloneObj(xingxing.transform.localPosition + 1.5f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 2.5f * pos, xingxing);
                    break;
                case 3:
                    CloneObj(xingxing.transform.localPosition + 1f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 2f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 3f * pos, xingxing);
                    break;
                case 4:
                    CloneObj(xingxing.transform.localPosition + 0.5f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 1.5f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 2.5f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 3.5f * pos, xingxing);
                    break;
                case 5:
                    CloneObj(xingxing.transform.localPosition + 0f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 1f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 2f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 3f * pos, xingxing);
                    CloneObj(xingxing.transform.localPosition + 4f * pos, xingxing);
                    break;
                default :
                    break;
            }

            UISprite iconHeadSprite = cloneItemIcon.transform.Find("baoxiangneirong/renwutouxiang/renwutouxiang2").GetComponent<UISprite>();
            UISprite iconOval = cloneItemIcon.transform.Find("baoxiangneirong/renwutouxiang/zhiyetubiao/zhiye").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(iconHeadSprite, id);
            NGuiHelper.SetSpriteMask2(iconHeadSprite, "mask_MainUI");
            NGuiHelper.ChangeIconByClass(iconOval, HeroWrapper.FindHeroInfo(id).Class);
        }
        // The icon stays hidden until openBoxDetail reveals it for non-heroes or DisCurHeroObj
        // reveals it for heroes.
        cloneItemIcon.SetActive(false);
        return cloneItemIcon;
    }

    /// <summary>
    /// Clones the clickable zone that covers a slot until its chest is opened; its click reaches
    /// BtnClick, which opens that slot's chest and destroys the zone.
    /// </summary>
    GameObject CloneItemZone(int index)
    {
        GameObject cloneItemZone = CloneObj(m_ItemPosList[index], m_BoxObj);
        UIEventListener.Get(cloneItemZone).onClick = BtnClick;
        cloneItemZone.SetActive(false);
        return cloneItemZone;
    }

    /// <summary>
    /// Takes ownership of the model passed in, parents it under the chest scene, and scales it down
    /// by m_AutoFitModulus. The animation is set to play once and stopped so the chest stays still
    /// until HandleData triggers its fly animation.
    /// </summary>
    GameObject Create3D(GameObject obj, GameObject model, Vector3 scale, Vector3 pos)
    {
        Destroy(obj);
        obj = model;
        obj.transform.parent = m_uiTreasureChests.transform;
        obj.transform.localScale = scale / m_AutoFitModulus;
        obj.transform.localPosition = pos;
        // Type 4 chests use a fixed 5 degree tilt; all others copy the orientation of the launch
        // point m_Box.
        if (m_Type == 4)
        {
            obj.transform.localRotation = Quaternion.Euler(new Vector3(-5, 0, 0));
        }
        else
        {
            obj.transform.localRotation = m_Box.transform.localRotation;
        }
        obj.animation.wrapMode = WrapMode.Once;
        obj.animation.Stop();

        UICommon.SetLayerWithChild(obj, (int)UICommon.UILayerName.Cutscenes);
        return obj;

    }

    /// <summary>
    /// Every chest starts at the launch point m_Box and is later moved to its own slot in
    /// m_Box3DPosList. For type 4 the negative x scale mirrors the model, and its 0.035 size is
    /// still divided by m_AutoFitModulus.
    /// </summary>
    GameObject Create3DBox(GameObject model)
    {
        GameObject cloneItem3DBox = null;
        if (m_Type == 4)
        {
            cloneItem3DBox = Create3D(cloneItem3DBox, model, new Vector3(-0.035f, 0.035f, 0.035f), m_Box.transform.localPosition);
        }
        else
        {
            cloneItem3DBox = Create3D(cloneItem3DBox, model, new Vector3(1, 1, 1), m_Box.transform.localPosition);
        }

        return cloneItem3DBox;
    }

    /// <summary>
    /// Creates an opening effect at a chest's slot, scaled by 1.4 over m_AutoFitModulus and stopped
    /// until openBoxDetail plays it.
    /// </summary>
    GameObject Create3DBoxEffect(string str, Vector3 pos)
    {
        GameObject cloneItem3DEffect = ResourceMgr.CreateGameObject(str);
        cloneItem3DEffect.transform.parent = m_uiTreasureChests.transform;
        cloneItem3DEffect.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f) / m_AutoFitModulus;
        if (m_Type == 4)
        {
            // For type 4 the effect is nudged up and toward the camera by a small offset, also
            // divided by m_AutoFitModulus, and turned 45 degrees.
            cloneItem3DEffect.transform.localPosition = pos + new Vector3(0, 0.013f, -0.023f) / m_AutoFitModulus;
            cloneItem3DEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 45, 0));
        }
        else
        {
            cloneItem3DEffect.transform.localPosition = pos;
            cloneItem3DEffect.transform.localRotation = m_Box.transform.localRotation;
        }

        cloneItem3DEffect.animation.wrapMode = WrapMode.Once;
        cloneItem3DEffect.animation.Stop();
        UICommon.SetLayerWithChild(cloneItem3DEffect, (int)UICommon.UILayerName.Cutscenes);
        return cloneItem3DEffect;
    }

    /// <summary>
    /// Instantiates the named chest prefab and runs it through the shared chest placement.
    /// </summary>
    GameObject GetBox3D(string str)
    {
        GameObject cloneItem3DBox = ResourceMgr.CreateGameObject(str);
        return Create3DBox(cloneItem3DBox);

    }

    /// <summary>
    /// Chooses the richer chest model: true for ids 10001 to 19999, 52001 to 52999 and 54001 to
    /// 54998, false otherwise. Type 4 ignores this and always uses its own model.
    /// </summary>
    bool IsGoodBox3D(int itemId)
    {
        if (itemId > 10000 && itemId < 20000)
        {
            return true;
        }
        else if (itemId > 52000 && itemId < 53000)
        {
            return true;
        }
        else if (itemId > 54000 && itemId < 54999)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Set when the player presses the all-open button in the current round and cleared by
    /// HandleData; exposed through GetIsAllOpen.
    /// </summary>
    private bool m_IsAllOpen = false;
    /// <summary>
    /// Root of the 3D chest scene created by InitData; it holds every chest and effect and is shown
    /// or hidden together with this UI.
    /// </summary>
    GameObject m_uiTreasureChests;
    /// <summary>
    /// Launch point (pos01) inside the chest scene; chests start here and the opening burst plays
    /// here.
    /// </summary>
    GameObject m_Box;

    /// <summary>
    /// Icons of hero rewards whose display has started; DisCurHeroObj shows them and empties the
    /// list.
    /// </summary>
    List<GameObject> m_HeroRewardObjList;

    /// <summary>
    /// Entry point after Awake. The chest scene bundle is loaded asynchronously, so
    /// m_uiTreasureChests, m_Type and the position lists only exist once the callback runs, and
    /// HandleData is started from inside it.
    /// </summary>
    public void InitData(List<int> itemIdList, List<int> itemCountList, List<int> itemStarList, List<bool> heroIsChangeToSpriteList, int type, bool isFromSoulBox = false)
    {
        List<string> resPath = new List<string>();
        resPath.Add("Prefabs/Cutscenes/TreasureChests/UI_TreasureChests");
        StartCoroutine(ResourceMgr.LoadResBundle(resPath,
            new LoadAssetBundle_Callback( delegate 
        {
            m_uiTreasureChests = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/UI_TreasureChests");
            m_uiTreasureChests.transform.localScale = new Vector3(1f, 1f, 1f);
            m_uiTreasureChests.transform.localPosition = new Vector3(0, 0, 0);

            GameObject boxCamera = m_uiTreasureChests.transform.Find("Camera").gameObject;
            // Keeps the prefab's camera from adding another audio listener.
            boxCamera.GetComponent<AudioListener>().enabled = false;
            // Clearing only depth, at camera depth 2 with a mask of just the Cutscenes layer,
            // makes this camera draw the chests and effects over cameras of lower depth without
            // erasing their image.
            boxCamera.camera.clearFlags = CameraClearFlags.Depth;
            boxCamera.camera.depth = 2;
            boxCamera.camera.cullingMask = (1 << (int)(UICommon.UILayerName.Cutscenes));

            m_Box = m_uiTreasureChests.transform.Find("pos01").gameObject;
            UICommon.SetLayerWithChild(m_uiTreasureChests, (int)UICommon.UILayerName.Cutscenes);

            m_IsFromSoulBox = isFromSoulBox;
            m_Type = type;

            // Builds the slot order described at m_ItemPosList: pos9, the template position, then
            // pos1 to pos8.
            m_ItemPosList.Add(transform.Find("pos9").localPosition);
            m_ItemPosList.Add(m_ItemObj.transform.localPosition);
            for (int index = 1; index < 9; index++)
            {
                m_ItemPosList.Add(transform.Find("pos" + index.ToString()).localPosition);
            }
            // Reads chest targets pos02 to pos11, ten in all; the branch only adds the leading
            // zero needed for 2 to 9, for example pos05 but pos10.
            for (int index = 2; index <= 11; index++)
            {
                if (index < 10)
                {
                    m_Box3DPosList.Add(m_uiTreasureChests.transform.Find("pos0" + index.ToString()).localPosition / m_AutoFitModulus);
                }
                else
                {
                    m_Box3DPosList.Add(m_uiTreasureChests.transform.Find("pos" + index.ToString()).localPosition / m_AutoFitModulus);
                }
                
            }
            // Pre-sizes the effect list to one null per chest so openBoxDetail can assign by
            // index.
            for (int index = 0; index < m_Box3DPosList.Count; index++)
            {
                m_Box3DEffectList.Add(null);
            }
            // The lists passed in must hold at least as many entries as m_Box3DPosList (ten);
            // HandleData indexes them by slot.
            HandleData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList);
        })));
    }

    /// <summary>
    /// Starts a new round. It keeps the reward lists, hides both buttons, resets every per-round
    /// counter and flag, then, after the chest bundles load, replaces the old icons and builds ten
    /// new slots. Only the first ten entries of each list are used; shorter lists would fail on
    /// indexing.
    /// </summary>
    void HandleData(List<int> itemIdList, List<int> itemCountList, List<int> itemStarList, List<bool> heroIsChangeToSpriteList)
    {
		m_ItemIdList = itemIdList;
		m_ItemCountList = itemCountList;
		m_ItemStarList = itemStarList;

        // Both buttons stay hidden while the chests fly out; the last chest's callback below shows
        // the all-open button again.
        m_BtnBuyTenAgain.transform.parent.gameObject.SetActive(false);
        m_BtnBack.transform.parent.gameObject.SetActive(false);

        // Clears any hero displays still queued from the previous round.
        m_Dis3DHeroPlayingQueue.Clear();
        m_OpenedCount = 0;
        m_OpenedIndex = -1;
        m_IsDis3DHeroPlaying = false;
        m_IsAllOpen = false;

        List<string> resPath = new List<string>();
        resPath.Add("Prefabs/Cutscenes/TreasureChests/baoxiang2");
        resPath.Add("Prefabs/Cutscenes/TreasureChests/baoxiang3");
        resPath.Add("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
        resPath.Add("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha");
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resPath,
            new LoadAssetBundle_Callback(delegate 
        {
            // Plays the burst at the launch point for 2 seconds as the chests appear.
            UIManager.GetCoroutineHost().StartCoroutine(EffectHelper.PlayParticle("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha", UICommon.UILayerName.Cutscenes, 2.0f, m_Box));

            // Old icons are destroyed here; old zones and chests are destroyed when their chests
            // are opened.
            for (int index = 0; index < m_TenPumpList.Count; index++)
            {
                Destroy(m_TenPumpList[index].itemIcon);
            }
            m_TenPumpList.Clear();
            for (int index = 0; index < m_Box3DPosList.Count; index++)
            {
                string boxStr = "Prefabs/Cutscenes/TreasureChests/baoxiang2";
                // Type 4 always uses its own chest model; otherwise hero and other qualifying ids
                // from IsGoodBox3D get the richer chest.
                if (m_Type == 4)
                {
                    boxStr = "Prefabs/Cutscenes/TreasureChests/linghunbaoxiang";
                }
                else if (IsGoodBox3D(itemIdList[index]))
                {
                    boxStr = "Prefabs/Cutscenes/TreasureChests/baoxiang3";
                }
                m_TenPumpList.Add(new TenPumpInfo(itemIdList[index], 
                                                  heroIsChangeToSpriteList[index], 
                                                  CloneItemIcon(index, itemIdList[index], itemCountList[index], itemStarList[index]), 
                                                  CloneItemZone(index), 
                                                  GetBox3D(boxStr),
                                                  false));
            }
            // Each chest runs wait, then callback, then move: the callback plays its fly animation
            // just before the 0.376 s move to its slot. The tenth chest's callback also enables
            // all zones and restores the all-open button, so clicks become possible as that chest
            // starts its flight.
            for (int index = 0; index < m_Box3DPosList.Count; index++)
            {
                ActionCallback action2 = new ActionCallback(new Action_CallbackI((int ind) =>
                {
                    m_TenPumpList[ind].box3D.animation.Play("shilianchou");
                    if (ind == m_Box3DPosList.Count - 1)
                    {
                        for (int i = 0; i < m_TenPumpList.Count; i++)
                        {
                            m_TenPumpList[i].itemZone.SetActive(true);
                        }
                        m_BtnBuyTenAgain.transform.parent.gameObject.SetActive(true);

                        m_uiLabelBuyTenAgain.text = GameData.GetLocalText("UI_PubsTenPump", "allOpen");

                        m_uiLabelBuyTenAgain.transform.localPosition = new Vector3(0, -2, 0);
                        // Clears the guard set by BtnClick before a repeat purchase, so the next
                        // purchase is only allowed once this new round has fully launched.
                        m_IsBuyAgainAim = false;
                        transform.Find("mai10ge/cost_lbl").gameObject.SetActive(false);
                        transform.Find("mai10ge/diamond").gameObject.SetActive(false);
                        transform.Find("mai10ge/money").gameObject.SetActive(false);
                    }
                }), index);

                ActionMoveTo action = new ActionMoveTo(m_MoveBoxTime, m_Box3DPosList[index]);

                // Worked example: chest 3 waits 0.5 + 3 * 0.1 = 0.8 s before its callback and
                // move.
                ActionInterval action1 = new ActionInterval(m_FlyBoxWaitTime + index * m_FlyBoxGapTime);
                // The sequence is attached to the chest itself, so it runs on that object's
                // timeline.
                iAction.AddAction(m_TenPumpList[index].box3D, new ActionSequence(action1, action2, action));
            }
        })));
    }

    private bool m_IsFromSoulBox;

    List<int> m_RewardHeroIdList;
    /// <summary>
    /// Consumes one matching entry from the server's reward hero list per hero result. A hero found
    /// in the list returns false and is removed, so a second copy of the same hero returns true
    /// unless the list held it twice. For example, with a list of one 11001 and two 11001 results,
    /// the first gets false and the second true.
    /// </summary>
    bool IsChangeToSprite(int heroId)
    {
        if (m_RewardHeroIdList.Contains(heroId))
        {
            m_RewardHeroIdList.Remove(heroId);
            return false;
        }
        else
        {
            return true;
        }
    }

    List<int> toIdList(string strJson)
    {
        return GameJson.ToIDList(strJson);
    }
    /// <summary>
    /// Requests a repeat draw of the given type and combo. On success it applies the item changes,
    /// builds the per-slot lists and restarts the round through HandleData. On a transport or
    /// server failure it only logs, and no new round starts.
    /// </summary>
    void PickChest(int type, int combo)
    {
        HttpCmd cmd = HttpCmd.CmdPickChest(type, combo);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                // The reply is parsed first and then checked for its own result code, so a
                // transport success can still carry a server-side error.
                PELVATIA_PubsChest netZPC = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                if (netZPC.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(netZPC.ItemChange, strJson);
                    // Must be set before the loop below, since IsChangeToSprite consumes it per
                    // hero result.
                    m_RewardHeroIdList = toIdList(strJson);
                    List<int> itemIdList = new List<int>();
                    List<int> itemCountList = new List<int>();
                    List<int> itemStarList = new List<int>();
                    List<bool> heroIsChangeToSpriteList = new List<bool>();
                    // Each lottery row supplies the id in column 1, the count in column 2 and the
                    // star count in column 4.
                    int[][] lotteryResult = netZPC.lotteryresult;
                    for (int index = 0; index < lotteryResult.Length; index++)
                    {
                        itemIdList.Add(lotteryResult[index][1]);
                        itemCountList.Add(lotteryResult[index][2]);
                        itemStarList.Add(lotteryResult[index][4]);
                        if (itemIdList[index] > 10000 && itemIdList[index] < 20000)
                        {
                            heroIsChangeToSpriteList.Add(IsChangeToSprite(itemIdList[index]));
                        }
                        else
                        {
                            heroIsChangeToSpriteList.Add(false);
                        }
                    }
                    // Results are passed through unchanged; HandleData uses only the first ten
                    // rows.
                    HandleData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList);
                }
                else
                {
                    Debug.Log(netZPC.err);
                }
            }
        }));
    }

    /// <summary>
    /// Soul-box variant of PickChest with the same reply handling, which also refreshes the
    /// progress display on UI_Pubs_New when that UI exists.
    /// </summary>
    void PickSoulBox()
    {
        HttpCmd cmd = HttpCmd.CmdPickSoulBoxRK(1);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("PickSoulBox: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_PubsChest netZPC = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                if (netZPC.rt == (int)HttpResult.Success)
                {
                    if (UIManager.UIExist<UI_Pubs_New>())
                    {
                        UI_Pubs_New uipubsnew = UIManager.GetPubs_New();
                        uipubsnew.transform.Find("jiuguan/hunxia/bar/num").GetComponent<UILabel>().text = netZPC.ProgressBar + " / " + netZPC.ProgressBarMax;
                        // The float cast avoids integer division. For example, 30 / 100 gives a
                        // bar scale of 0.3 instead of 0.
                        uipubsnew.transform.Find("jiuguan/hunxia/bar/bar").localScale = new Vector3((float)netZPC.ProgressBar / netZPC.ProgressBarMax, 1, 1);
                    }
                    PlayerData.UpdateItemChange(netZPC.ItemChange, strJson);
                    m_RewardHeroIdList = toIdList(strJson);
                    List<int> itemIdList = new List<int>();
                    List<int> itemCountList = new List<int>();
                    List<int> itemStarList = new List<int>();
                    List<bool> heroIsChangeToSpriteList = new List<bool>();
                    int[][] lotteryResult = netZPC.lotteryresult;
                    for (int index = 0; index < lotteryResult.Length; index++)
                    {
                        itemIdList.Add(lotteryResult[index][1]);
                        itemCountList.Add(lotteryResult[index][2]);
                        itemStarList.Add(lotteryResult[index][4]);
                        if (itemIdList[index] > 10000 && itemIdList[index] < 20000)
                        {
                            heroIsChangeToSpriteList.Add(IsChangeToSprite(itemIdList[index]));
                        }
                        else
                        {
                            heroIsChangeToSpriteList.Add(false);
                        }
                    }
                    HandleData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList);
                }
                else
                {
                    Debug.Log(netZPC.err);
                }
            }
        }));
    }

    /// <summary>
    /// Shows or hides this UI and the separate 3D chest scene together, so the hero display can
    /// take over the screen.
    /// </summary>
    public void SetTenPumpUIActive(bool isDis)
    {
        gameObject.SetActive(isDis);
        m_uiTreasureChests.SetActive(isDis);
    }

    /// <summary>
    /// Slot indices of hero chests clicked while another hero display was running. The queue is
    /// passed to UI_PubsBg.PlayAnim2 and cleared by HandleData and SetDis3DPlayingInfo.
    /// </summary>
    Queue<int> m_Dis3DHeroPlayingQueue;
    bool m_IsDis3DHeroPlaying = false;
    /// <summary>
    /// Ends the current hero-display session: clears the busy flag so the next hero click plays at
    /// once, and drops pending indices.
    /// </summary>
    public void SetDis3DPlayingInfo()
    {
        m_IsDis3DHeroPlaying = false;
        m_Dis3DHeroPlayingQueue.Clear();
    }
    
    List<int> m_ItemStarList;
    List<int> m_ItemIdList;
    List<int> m_ItemCountList;
    int m_OpenedCount;
    /// <summary>
    /// Reports whether the player used the all-open button in this round.
    /// </summary>
    public bool GetIsAllOpen()
    {
        return m_IsAllOpen;
    }

    /// <summary>
    /// Reveals every hero icon kept hidden during its display and empties the list so each is
    /// revealed once.
    /// </summary>
    public void DisCurHeroObj()
    {
        for (int index = 0; index < m_HeroRewardObjList.Count; index++)
        {
            m_HeroRewardObjList[index].SetActive(true);
        }
        m_HeroRewardObjList.Clear();
    }


    /// <summary>
    /// True from the all-open click until DisBtnCallBack's callback; it blocks tooltips and a
    /// second all-open click during the run.
    /// </summary>
    bool m_IsAllOpenAim = false;
    /// <summary>
    /// True from a repeat-purchase click until the new round's last chest launches; it blocks
    /// duplicate purchase requests.
    /// </summary>
    bool m_IsBuyAgainAim = false;
    /// <summary>
    /// Schedules one chest's opening on the parent's action timeline after the effect bundle loads.
    /// count is the chest's place in an all-open run, so the start is delayed by (count - 1) * 0.3
    /// s; for count 4 that is 0.9 s. The effect and "dakai" play at the start, the hero display
    /// follows 0.3 s later, the chest is destroyed at 1.0 s, and a non-hero effect is removed at
    /// 1.75 s.
    /// </summary>
    void openBoxDetail(int ind, int count, bool isOpenOne = false)
    {
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang",
            new LoadAssetBundle_Callback(delegate
        {
            ActionInterval action = new ActionInterval((count - 1) * m_OpenBoxGapTime);
            ActionCallback action2 = new ActionCallback(new Action_CallbackI((int index) =>
            {
                m_Box3DEffectList[index] = Create3DBoxEffect("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang", m_Box3DPosList[index]);
                m_Box3DEffectList[index].animation.Play();
                m_TenPumpList[index].box3D.animation.Play("dakai");
            }), ind);
            // The hero step is skipped when isOpenOne is true, because a single-chest click starts
            // its hero display through Dis3DHero instead.
            ActionInterval action3 = new ActionInterval(m_DisHeroTime);
            ActionCallback action4 = new ActionCallback(new Action_CallbackI((int index) =>
            {
                if (m_TenPumpList[index].itemId > 10000 && m_TenPumpList[index].itemId < 20000)
                {
                    // For hero rewards the background UI resources load first; the icon is
                    // recorded for DisCurHeroObj, this UI is hidden, and the display runs with a
                    // fresh empty queue.
                    List<string> resPath = UI_PubsBg.GetResName();
                    resPath.AddRange(UI_PubsBackground.GetResName());
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resPath,
                        new LoadAssetBundle_Callback(delegate
                    {
                        m_HeroRewardObjList.Add(m_TenPumpList[index].itemIcon);
                        SetTenPumpUIActive(false);
                        UIManager.GetPubsBg();
                        UI_PubsBg.PlayAnim2(m_TenPumpList[index].itemId, m_ItemStarList[index], m_TenPumpList[index].isChangeToSprite, m_Type, new Queue<int>(), true, false);
                    })));
                }
            }), ind);
            // Removes the chest 0.7 s after the hero step, which is 1.0 s after opening. Non-hero
            // icons appear now, while a hero's effect is removed at once because its screen is
            // hidden.
            ActionInterval action5 = new ActionInterval(m_OpenBoxTime - m_DisHeroTime);
            ActionCallback action6 = new ActionCallback(new Action_CallbackI((int index) =>
            {
                Destroy(m_TenPumpList[index].box3D);
                if (m_TenPumpList[index].itemId <= 10000 || m_TenPumpList[index].itemId >= 20000)
                {
                    m_TenPumpList[index].itemIcon.SetActive(true);
                }
                else
                {
                    Destroy(m_Box3DEffectList[index]);
                }
            }), ind);
            // Removes a non-hero effect 0.75 s later, 1.75 s after opening, so the effect outlasts
            // the chest it covered.
            ActionInterval action7 = new ActionInterval(m_BoxEffectPlayTime - m_OpenBoxTime);
            ActionCallback action8 = new ActionCallback(new Action_CallbackI((int index) =>
            {
                if (m_TenPumpList[index].itemId <= 10000 || m_TenPumpList[index].itemId >= 20000)
                {
                    Destroy(m_Box3DEffectList[index]);
                }
            }), ind);

            if (!isOpenOne)
            {
                iAction.AddAction(transform.parent.gameObject, new ActionSequence(action, action2, action3, action4, action5, action6, action7, action8));
            }
            else
            {
                iAction.AddAction(transform.parent.gameObject, new ActionSequence(action, action2, action3, action5, action6, action7, action8));
            }
        })));
    }

    /// <summary>
    /// Shows the repeat-purchase button and the back button once the last scheduled opening has had
    /// time to finish. The wait is 1.0 + (count - 1) * 0.3 + 1.5 s, so 5.2 s for count 10 and 2.5 s
    /// for count 1, always longer than the 1.75 s effect of the last chest. Changing the label text
    /// here switches the button's mode in BtnClick.
    /// </summary>
    void DisBtnCallBack(int count)
    {
        ActionInterval action = new ActionInterval(m_OpenBoxTime + (count - 1) * m_OpenBoxGapTime + 1.5f);
        ActionCallback action2 = new ActionCallback(new Action_Callback(delegate
        {
            m_BtnBuyTenAgain.transform.parent.gameObject.SetActive(true);
            UILabel uiLabel = transform.Find("mai10ge/cost_lbl").GetComponent<UILabel>();
            uiLabel.gameObject.SetActive(true);
            uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            // The price shown follows the source: soul box uses drawCardPrice[8]; otherwise type 0
            // uses drawCardPrice[1] with the money icon, types 1 and 3 use indices 3 and 6 with
            // the diamond icon, and type 4 uses UI_BoxShop.s_TenTimesCost. These match the balance
            // checks in BtnClick.
            if (m_IsFromSoulBox)
            {
                m_uiLabelBuyTenAgain.text = GameData.GetLocalText("UI_PubsTenPump", "onceAgain");
                m_uiLabelBuyTenAgain.transform.localPosition = new Vector3(18, -2, 0);
                uiLabel.text = GameConfig.drawCardPrice[8].ToString();
                transform.Find("mai10ge/diamond").gameObject.SetActive(true);
            }
            else
            {
                m_uiLabelBuyTenAgain.text = GameData.GetLocalText("UI_PubsTenPump", "tenAgain");
                m_uiLabelBuyTenAgain.transform.localPosition = new Vector3(18, -2, 0);
                if (m_Type == 0)
                {
                    uiLabel.text = GameConfig.drawCardPrice[1].ToString();
                    transform.Find("mai10ge/money").gameObject.SetActive(true);
                }
                else if (m_Type == 1)
                {
                    uiLabel.text = GameConfig.drawCardPrice[3].ToString();
                    transform.Find("mai10ge/diamond").gameObject.SetActive(true);
                }
                else if (m_Type == 3)
                {
                    uiLabel.text = GameConfig.drawCardPrice[6].ToString();
                    transform.Find("mai10ge/diamond").gameObject.SetActive(true);
                }
                else if (m_Type == 4)
                {
                    uiLabel.text = UI_BoxShop.s_TenTimesCost.ToString();
                    transform.Find("mai10ge/diamond").gameObject.SetActive(true);
                }
            }
            // Back and escape only become available here, after the round is complete.
            m_BtnBack.transform.parent.gameObject.SetActive(true);
            m_IsAllOpenAim = false;
        }));
        iAction.AddAction(m_uiTreasureChests, new ActionSequence(action, action2));
    }

    /// <summary>
    /// Opens the unopened chests in slot order with staggered starts and stops right after the
    /// first hero chest. It records that slot in m_OpenedIndex and returns without showing buttons,
    /// so it must be called again to continue. It loops over m_ItemPosList but indexes
    /// m_TenPumpList, so both must have the same length.
    /// </summary>
    public void OpenAllBox()
    {
        int count = 0;
        bool isAllowOpenNext = true;
        for (int index = 0; index < m_ItemPosList.Count; index++)
        {
            if (m_TenPumpList[index].box3DIsOpened)
            {
                continue;
            }
            else if (index > m_OpenedIndex + 1 && !m_TenPumpList[index - 1].box3DIsOpened && m_TenPumpList[index - 1].itemId > 10000 && m_TenPumpList[index - 1].itemId < 20000)
            {
                isAllowOpenNext = false;
            }
            if (isAllowOpenNext)
            {
                m_TenPumpList[index].box3DIsOpened = true;
            }
            count++;
            openBoxDetail(index, count);
            // A hero chest ends this pass; its display runs through openBoxDetail's hero step.
            if (m_TenPumpList[index].itemId > 10000 && m_TenPumpList[index].itemId < 20000)
            {
                m_OpenedIndex = index;
                return;
            }
        }
        // When nothing was left to open, count is raised to 1 so the button delay is at least 2.5
        // s.
        if (count == 0)
        {
            count++;
        }
        DisBtnCallBack(count);
    }

    /// <summary>
    /// Opens one chest from a zone click. Repeated clicks on an opened chest are ignored. When the
    /// single-open count reaches the chest total, the buttons are scheduled with the shortest
    /// delay.
    /// </summary>
    void OpenOneBox(int index)
    {
        if (m_TenPumpList[index].box3DIsOpened)
        {
            return;
        }
        m_TenPumpList[index].box3DIsOpened = true;
        // Passes true so openBoxDetail skips its hero step; BtnClick starts the hero display
        // separately.
        openBoxDetail(index, 1, true);
        m_OpenedCount++;
        if (m_OpenedCount == m_Box3DPosList.Count)
        {
            DisBtnCallBack(1);
        }
    }

    /// <summary>
    /// Hides this UI 0.3 s after a hero chest is clicked open, loads the background resources, then
    /// runs the hero display with the shared pending queue. combo is not read here.
    /// </summary>
    public void Dis3DHero(int index, bool combo = false)
    {
        ActionInterval action = new ActionInterval(m_DisHeroTime);
        ActionCallback action2 = new ActionCallback(new Action_Callback(delegate
        {
            if (m_TenPumpList[index].itemId > 10000 && m_TenPumpList[index].itemId < 20000)
            {
                SetTenPumpUIActive(false);
                List<string> resPath = UI_PubsBg.GetResName();
                resPath.AddRange(UI_PubsBackground.GetResName());
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resPath,
                    new LoadAssetBundle_Callback(delegate
                {
                    m_HeroRewardObjList.Add(m_TenPumpList[index].itemIcon);
                    UIManager.GetPubsBg();
                    UI_PubsBg.PlayAnim2(m_TenPumpList[index].itemId, m_ItemStarList[index], m_TenPumpList[index].isChangeToSprite, m_Type, m_Dis3DHeroPlayingQueue, true, false);
                })));
            }
        }));
        iAction.AddAction(transform.parent.gameObject, new ActionSequence(action, action2));
    }

    /// <summary>
    /// Dispatches clicks from the back button, the shared buy button and the per-slot zones. For
    /// the buy button, the label text picks between the all-open action and a repeat purchase.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnBuyTenAgain)
        {
            // Matches only while the label still shows the localized "allOpen" text that
            // HandleData sets and DisBtnCallBack replaces.
            if (m_uiLabelBuyTenAgain.text.Equals(GameData.GetLocalText("UI_PubsTenPump", "allOpen")) && !m_IsAllOpenAim)
            {
                // All-open is refused while a single-chest hero display is running.
                if (m_IsDis3DHeroPlaying)
                {
                    return;
                }
                // Destroying every zone first stops further single-chest clicks during the
                // all-open run.
                for (int index = 0; index < m_TenPumpList.Count; index++)
                {
                    Destroy(m_TenPumpList[index].itemZone);
                }
                m_IsAllOpen = true;
                m_IsAllOpenAim = true;
                m_BtnBuyTenAgain.transform.parent.gameObject.SetActive(false);
                OpenAllBox();
            }
            else
            {
                if (!m_IsFromSoulBox && !m_IsBuyAgainAim)
                {
                    // A repeat purchase waits until every opening effect has been destroyed;
                    // destroyed entries compare equal to null.
                    for (int index = 0; index < m_Box3DEffectList.Count; index++)
                    {
                        if (m_Box3DEffectList[index] != null)
                        {
                            return;
                        }
                    }
                    // Each draw type checks its own price against the matching balance; a
                    // shortfall opens the coin or recharge dialog instead of sending a request. A
                    // type with no branch here sends the request with no balance check.
                    if (m_Type == 0)
                    {
                        if (PlayerData.Coin < GameConfig.drawCardPrice[1])
                        {
                            UI_GoldStone.CreateNoCoinGoGoldUI();
                            return;
                        }
                    }
                    else if (m_Type == 1)
                    {
                        if (PlayerData.Diamond < GameConfig.drawCardPrice[3])
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                            {
                                UI_Recharge.SetReturnFlag(false);
                                UIManager.DestroyPubs_New();
                                UIManager.DestroyPubsBg();
                                UIManager.DestroyPubsTenPump();
                            });
                            return;
                        }
                    }
                    else if (m_Type == 3)
                    {
                        if (PlayerData.Diamond < GameConfig.drawCardPrice[6])
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                            {
                                UI_Recharge.SetReturnFlag(false);
                                UIManager.DestroyPubs_New();
                                UIManager.DestroyPubsBg();
                                UIManager.DestroyPubsTenPump();
                            });
                            return;
                        }
                    }
                    else if (m_Type == 4)
                    {
                        if (PlayerData.Diamond < UI_BoxShop.s_TenTimesCost)
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                            {
                                UI_Recharge.SetReturnFlag(false);
                                UIManager.DestroyPubsBg();
                                UIManager.DestroyPubsItem();
                            });
                            return;
                        }
                    }
                    // Set before the request so repeated clicks cannot send duplicates while it is
                    // in flight.
                    m_IsBuyAgainAim = true;
                    PickChest(m_Type, 1);
                }
                else if (m_IsFromSoulBox && !m_IsBuyAgainAim)
                {
                    for (int index = 0; index < m_Box3DEffectList.Count; index++)
                    {
                        if (m_Box3DEffectList[index] != null)
                        {
                            return;
                        }
                    }
                    // Soul-box repeats are always priced in diamonds at drawCardPrice[8], the same
                    // value DisBtnCallBack shows.
                    if (PlayerData.Diamond < GameConfig.drawCardPrice[8])
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                        {
                            UI_Recharge.SetReturnFlag(false);
                            UIManager.DestroyPubs_New();
                            UIManager.DestroyPubsBg();
                            UIManager.DestroyPubsTenPump();
                        });
                        return;
                    }
                    m_IsBuyAgainAim = true;
                    PickSoulBox();
                }
            }
        }
        else
        {
            // A zone click opens its own chest and then removes the zone. A hero reward plays its
            // display at once if none is running, and otherwise joins m_Dis3DHeroPlayingQueue.
            for (int index = 0; index < m_TenPumpList.Count; index++)
            {
                if (obj == m_TenPumpList[index].itemZone)
                {
                    int ind = index;
                    OpenOneBox(ind);
                    Destroy(m_TenPumpList[ind].itemZone);
                    if (m_TenPumpList[ind].itemId > 10000 && m_TenPumpList[ind].itemId < 20000)
                    {
                        if (!m_IsDis3DHeroPlaying)
                        {
                            m_IsDis3DHeroPlaying = true;
                            Dis3DHero(ind);
                        }
                        else
                        {
                            m_Dis3DHeroPlayingQueue.Enqueue(ind);
                        }
                    }
                    break;
                }
            }
        }
    }
};
