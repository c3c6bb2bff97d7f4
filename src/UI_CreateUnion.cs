/*
 * Drives the guild-creation form: it reads a name, a join rule and a minimum level, shows a crest,
 * and hands all of them to the confirm dialog. Awake finds the widgets, builds two tab buttons
 * from a hidden template and routes every click to BtnClick. Start then fills the labels, marks
 * the current join rule and picks a random crest if none has been chosen. The join type and crest
 * are static, so they survive closing and reopening the screen. SetHook, SetTagBtn and
 * SetGuildIcon keep those values and the visible markers in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CreateUnion : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnSetIcon;
    private GameObject m_BtnCreate;
    private GameObject m_HookFreeIn;
    private GameObject m_HookLimitLv;
    private GameObject m_HookForbidden;
    private GameObject m_ItemBtn;
    /// <summary>
    /// Static, so the last chosen join rule comes back when the screen is opened again; Start
    /// reapplies it through SetHook.
    /// </summary>
    private static UnionJoinType m_CurJoinType = UnionJoinType.FreeIn;
    /// <summary>
    /// Indexed by (int)m_CurJoinType in CreateUnion, so its order must match the hook order and the
    /// enum values.
    /// </summary>
    public string[] m_JoinStyle = { GameData.GetLocalText("UI_CreateUnion", "FreeIn")
, GameData.GetLocalText("UI_CreateUnion", "LimitLevel")
, GameData.GetLocalText("UI_CreateUnion", "Forbidden") };

    private UIInput m_Input1;
    private UIInput m_Input2;
    /// <summary>
    /// The tick images for the three join rules, kept in the same order as the enum values that
    /// SetHook casts to.
    /// </summary>
    private List<GameObject> m_Hooks = new List<GameObject>();
    /// <summary>
    /// Crest string of three badge icons joined by "|". Empty means Start should roll a random one;
    /// being static, a crest chosen earlier is kept.
    /// </summary>
    private static string m_GuildIcon = string.Empty;
    /// <summary>
    /// Price shown in Start and checked against the player's diamonds by UI_CreateUnionConfirm
    /// before the create request is sent.
    /// </summary>
    public static int CreateUnionCost = 200;

    private List<GameObject> m_BtnTagList = new List<GameObject>();
    public static string[] s_TagName = { GameData.GetLocalText("UI_CreateUnion", "RecommendUnion")
, GameData.GetLocalText("UI_CreateUnion", "CreateUnion") };

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Union/UI_CreateUnion",
        };
    }

    /// <summary>
    /// Unregisters this screen from UIManager and releases the prefab assets listed by GetResName.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_CreateUnion>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        List<UIAnchor> anchors = new List<UIAnchor>
        {
            this.transform.Find("biaoti").GetComponent<UIAnchor>()
            , this.transform.Find("fanhui").GetComponent<UIAnchor>()
        };
        UICommon.SetAnchorPosByScreen(anchors, this.gameObject);

        UIManager.CreateUIBg(-1, this.gameObject, 1.0f);

        m_BtnBack = transform.Find("fanhui/btn_fanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = this.BtnClick;

        m_BtnSetIcon = transform.Find("content/ok_btn").gameObject;
        UIEventListener.Get(m_BtnSetIcon).onClick = this.BtnClick;

        m_BtnCreate = transform.Find("chuangjian_icon/search_btn").gameObject;
        UIEventListener.Get(m_BtnCreate).onClick = this.BtnClick;

        m_HookFreeIn = transform.Find("content/item/arrow_bg").gameObject;
        UIEventListener.Get(m_HookFreeIn).onClick = this.BtnClick;

        m_HookLimitLv = transform.Find("content/item1/arrow_bg").gameObject;
        UIEventListener.Get(m_HookLimitLv).onClick = this.BtnClick;

        m_HookForbidden = transform.Find("content/item2/arrow_bg").gameObject;
        UIEventListener.Get(m_HookForbidden).onClick = this.BtnClick;

        m_Hooks.Add(transform.Find("content/item/arrow_pic").gameObject);
        m_Hooks.Add(transform.Find("content/item1/arrow_pic").gameObject);
        m_Hooks.Add(transform.Find("content/item2/arrow_pic").gameObject);

        m_ItemBtn = transform.Find("tag/myfriend").gameObject;
        m_ItemBtn.SetActive(false);

        // Spacing between tabs, taken from a marker object. For example, template y = 0 and pos1 y
        // = -80 put tab 0 at 0 and tab 1 at -80.
        float offset = transform.Find("tag/pos1").localPosition.y - m_ItemBtn.transform.localPosition.y;
        for (int i = 0; i < 2; i++)
        {
            GameObject item = NGuiHelper.CopyObj(m_ItemBtn, "Tag" + i);
            item.transform.localPosition = m_ItemBtn.transform.localPosition + new Vector3(0, offset * i, 0);
            item.SetActive(true);
            UILabel nameLbl = item.transform.Find("myfriend_lbl").GetComponent<UILabel>();
            nameLbl.pivot = UIWidget.Pivot.Left;
            nameLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
            nameLbl.text = s_TagName[i];

            // Only the "anniu" child is stored and clicked. SetTagBtn toggles it, so
            // m_BtnTagList[i] lines up with s_TagName[i].
            m_BtnTagList.Add(item.transform.Find("anniu").gameObject);

            UIEventListener.Get(m_BtnTagList[i]).onClick = this.BtnClick;
        }

        m_Input1 = transform.Find("content/disframe1").GetComponent<UIInput>();
        m_Input1.validation = UIInput.Validation.Name;
        SetUIInput(m_Input1, 14, 50);

        // Hides the "inputID" placeholder while the name box has focus, and shows it again on
        // losing focus only if nothing was typed.
        UIEventListener.Get(m_Input1.gameObject).onSelect = delegate (GameObject _obj, bool _isSelected) {
            if (_obj == m_Input1.gameObject && _isSelected)
            {
                Debug.Log("m_Input1");
                transform.Find("content/inputID").gameObject.SetActive(false);
            }
            else
            {
                if (m_Input1.value.Equals(string.Empty))
                {
                    transform.Find("content/inputID").gameObject.SetActive(true);
                }
            }
        };

        m_Input2 = transform.Find("content/disframe2").GetComponent<UIInput>();
        m_Input2.validation = UIInput.Validation.Integer;
        SetUIInput(m_Input2, 2, 50);

        // On losing focus, an empty level brings the placeholder back. A value containing "*" or
        // below 1 is replaced with "26". Anything else is kept as typed.
        UIEventListener.Get(m_Input2.gameObject).onSelect = delegate (GameObject _obj, bool _isSelected) {
            if (_obj == m_Input2.gameObject && _isSelected)
            {
                Debug.Log("m_Input2");
                transform.Find("content/inputLV").gameObject.SetActive(false);
            }
            else
            {
                if (m_Input2.value.Equals(string.Empty))
                {
                    transform.Find("content/inputLV").gameObject.SetActive(true);
                }
                else if (m_Input2.value.Contains("*"))
                {
                    m_Input2.value = "26";
                }
                else if (int.Parse(m_Input2.value) < 1)
                {
                    m_Input2.value = "26";
                }
            }
        };
    }

    /// <summary>
    /// Sets the character limit and white text and caret. It shifts the inner Label right by offSet
    /// and left-aligns it with a fixed width of 180 and font size 32.
    /// </summary>
    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.activeTextColor = Color.white;
        uiInput.caretColor = Color.white;
        UILabel inputLabel = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        inputLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        inputLabel.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
        inputLabel.pivot = UIWidget.Pivot.Left;
        inputLabel.alignment = NGUIText.Alignment.Left;
        inputLabel.width = 180;
        inputLabel.fontSize = 32;
    }

    /// <summary>
    /// Shows only the tick at index and stores index as the join type. Index 0, 1 and 2 come from
    /// the three hook buttons in BtnClick.
    /// </summary>
    private void SetHook(int index)
    {
        for (int i = 0; i < m_Hooks.Count; i++)
        {
            m_Hooks[i].SetActive(false);
        }
        m_Hooks[index].SetActive(true);
        m_CurJoinType = (UnionJoinType)index;
    }

    /// <summary>
    /// Hides the button of the active tab and shows the rest, so the current tab cannot be clicked.
    /// Start passes 1, which makes the creation tab current.
    /// </summary>
    private void SetTagBtn(int index)
    {
        for (int i = 0; i < m_BtnTagList.Count; i++)
        {
            m_BtnTagList[i].SetActive(true);
        }
        m_BtnTagList[index].SetActive(false);
    }

    /// <summary>
    /// The dialog is filled only after its resources finish loading. An empty level field sends 1,
    /// so Free In with no level typed gives lvValue = 1.
    /// </summary>
    private void CreateUnion()
    {
        Debug.Log("CreateUnion");
        StartCoroutine(UICommon.LoadUIRes(UI_CreateUnionConfirm.GetResName(), delegate ()
        {
            UI_CreateUnionConfirm create = UIManager.GetCreateUnionConfirm();
            int typeIndex = (int)m_CurJoinType;
            int lvValue = 1;
            if (!m_Input2.value.Equals(string.Empty))
            {
                lvValue = int.Parse(m_Input2.value);
            }
            create.InitData(m_Input1.value, m_GuildIcon, m_CurJoinType, m_JoinStyle[typeIndex], lvValue);
        }));
    }

    /// <summary>
    /// Public entry that stores a new crest in the static field and redraws the preview icon.
    /// </summary>
    public void SetGuildIcon(string GuildIcon)
    {
        m_GuildIcon = GuildIcon;
        GameObject icon = transform.Find("content/gonggui_icon").gameObject;
        NGuiHelper.SetGuildIcon(icon, GuildIcon);
    }

    /// <summary>
    /// Goes back to the previous screen through UIManager.
    /// </summary>
    void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnSetIcon)
        {
            Debug.Log("m_BtnSetIcon");
            // Opens the crest picker seeded with the current crest.
            StartCoroutine(UICommon.LoadUIRes(UI_SetUnionIcon.GetResName(), delegate ()
            {
                UI_SetUnionIcon seticon = UIManager.GetSetUnionIcon();
                seticon.InitData(m_GuildIcon);
            }));
        }
        else if (obj == m_BtnCreate)
        {
            Debug.Log("m_BtnCreate");
            // A name is always required. A level is required only for the Limit rule; the other
            // rules fall back to level 1 in CreateUnion.
            if (m_Input1.value.Equals(string.Empty))
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnion", "InputUnionName"));
                return;
            }
            if (m_CurJoinType == UnionJoinType.Limit && m_Input2.value.Equals(string.Empty))
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnion", "NeedLevel"));
                return;
            }
            CreateUnion();
        }
        else if (obj == m_HookFreeIn)
        {
            Debug.Log("m_HookFreeIn");
            SetHook(0);
        }
        else if (obj == m_HookLimitLv)
        {
            Debug.Log("m_HookLimitLv");
            SetHook(1);
        }
        else if (obj == m_HookForbidden)
        {
            Debug.Log("m_HookForbidden");
            SetHook(2);
        }
        else if (obj == m_BtnTagList[0])
        {
            //推荐
            Debug.Log("m_BtnTagList[0]");
            StartCoroutine(UICommon.LoadUIRes(UI_UnionRecommend.GetResName(), delegate ()
            {
                // This screen is destroyed only after the recommend screen has loaded and been
                // asked for its list.
                UIManager.GetUnionRecommend().GetRecommendUnion(0);
                UIManager.DestroyCreateUnion();
            }));
        }
        else if (obj == m_BtnTagList[1])
        {
            //创建
            Debug.Log("m_BtnTagList[1]");
        }
        else if (obj == m_BtnTagList[2])
        {
            //搜索
            Debug.Log("m_BtnTagList[2]");
            StartCoroutine(UICommon.LoadUIRes(UI_SearchId.GetResName(), delegate ()
            {
                UI_SearchId search = UIManager.GetSearchId();
                search.InitSearchUnion();
            }));
        }
    }

    void Start()
    {
        // Shows the creation price and the level-limit hint, with GameConfig.playerMaxLv formatted
        // into the localized text.
        UILabel costLv = transform.Find("chuangjian_icon/chuangjianjiage").GetComponent<UILabel>();
        costLv.text = CreateUnionCost.ToString();
        UILabel limitLv = transform.Find("content/dengjitishi").GetComponent<UILabel>();
        limitLv.text = string.Format(
            GameData.GetLocalText("UI_CreateUnion", "PlayerMaxLevel")
            ,GameConfig.playerMaxLv);
        SetTagBtn(1);
        SetHook((int)m_CurJoinType);

        //默认会徽
        if (m_GuildIcon.Equals(string.Empty))
        {
            List<tbl_GuildBadge> borders = GameData.GetGuildBadgeByType(1);
            List<tbl_GuildBadge> banners = GameData.GetGuildBadgeByType(2);
            List<tbl_GuildBadge> petterns = GameData.GetGuildBadgeByType(3);
            // Random.Range with ints excludes the upper bound, so each index falls in [0, Count)
            // of its list.
            int border = UnityEngine.Random.Range(0, borders.Count);
            int banner = UnityEngine.Random.Range(0, banners.Count);
            int pettern = UnityEngine.Random.Range(0, petterns.Count);
            // Border, banner and pattern icons are joined with "|" in that order, the same crest
            // format SetGuildIcon and the confirm dialog receive.
            m_GuildIcon = borders[border].Icon_2D + "|" + banners[banner].Icon_2D + "|" + petterns[pettern].Icon_2D;
        }
        SetGuildIcon(m_GuildIcon);
    }

    void Update()
    {
        // Re-registered every frame, so the escape key runs returnBack while this screen is
        // active.
        UIManager.SetEscapeCallback<UI_CreateUnion>(delegate () {
            returnBack();
        });
    }
}
