/*
 * Shows the guild stage list as pages of three cards in a scroll view, and holds static helpers
 * that read and update the shared guild stage state. EnterGuildBattle fetches the state list from
 * the server into s_StageStateList, then loads resources and runs its callback. Start then calls
 * InitData, which picks the page holding the first unfinished stage. Each page change creates the
 * cards for the new page, slides the scroll view, and destroys off-page cards once the slide ends.
 * SetStageInfo fills each card from the stage table and its state, and Update restyles the cards
 * every frame from m_StageIsOpen. Clicking a card or its open button checks rules first, then
 * moves to the battle map or sends an open request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_GuildBattle : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnLeft;
    private GameObject m_BtnRight;
    private GameObject m_BtnRewardRecrod;
    private GameObject m_BtnDes;
    private GameObject m_Scrollview;
    /// <summary>
    /// Hidden template card. CreateItem clones it for each stage on the shown page.
    /// </summary>
    private GameObject m_Item;
    /// <summary>
    /// Marker that CreateItem moves to just past the last card slot of the current page.
    /// </summary>
    private GameObject m_Point;
    /// <summary>
    /// Scroll view local position captured in Awake before any paging, then passed to every page
    /// slide.
    /// </summary>
    private Vector3 m_ScrvPosition;
 
	/// <summary>
	/// Server state per dungeon, matched by stage_id. EnterGuildBattle replaces it and
	/// OpenGuildStage updates it; every static lookup below reads it.
	/// </summary>
	public static List<NTM_GetGuildStage> s_StageStateList; 

    /// <summary>
    /// Records which panel OpenGuildStage or a card click destroyed on the way to the battle map:
    /// the union hall or the world map.
    /// </summary>
    public static string s_LastUI = string.Empty;

    /// <summary>
    /// -1 means no page is shown yet, so the first SetCurPageNumAndArrowBtn call always sees a
    /// change and builds the cards.
    /// </summary>
    private int m_CurPage = -1;
    private List<tbl_GuildStage> m_StageList;
    /// <summary>
    /// Parallel to m_StageList by index. An entry is null unless the card for that stage currently
    /// exists.
    /// </summary>
    private GameObject[] m_StageItemList;
    /// <summary>
    /// Parallel to m_StageList. SetStageInfo fills an entry when it builds that card, and Update
    /// reads all of them each frame.
    /// </summary>
    bool[] m_StageIsOpen = null;

    /// <summary>
    /// False while a page slide is running. SetCurPageNumAndArrowBtn ignores page changes until the
    /// slide callback sets it back to true.
    /// </summary>
    private bool m_MoveFlag = true;
    #region UI
    /// <summary>
    /// The same list is loaded before the panel opens and released in OnDestroy, so both sides must
    /// stay in step.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> _temp = new List<string>();
        _temp.Add("Active/UI_Activity");
        _temp.Add(UICommon.Get3DSmallCardResPath());
        return _temp;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_GuildBattle>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    { 
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);

        transform.Find("fuben/ScrollView/duobeijiangli").gameObject.SetActive(false);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnLeft = transform.Find("leftarrow").gameObject;
        UIEventListener.Get(m_BtnLeft).onClick = BtnClick;

        m_BtnRight = transform.Find("rightarrow").gameObject;
        UIEventListener.Get(m_BtnRight).onClick = BtnClick;

        m_BtnRewardRecrod = transform.Find("gonghui/fenpei").gameObject;
        UIEventListener.Get(m_BtnRewardRecrod).onClick = BtnClick;

        m_BtnDes = transform.Find("gonghui/des_btn").gameObject;
        UIEventListener.Get(m_BtnDes).onClick = BtnClick;

        m_Scrollview = transform.Find("fuben/ScrollView").gameObject;

        m_Point = m_Scrollview.transform.Find("pos1").gameObject;

        GameObject _spr = transform.Find("shiguangzhixue_bg").gameObject;
        // Gives the background sprite a collider so it catches clicks.
        _spr.AddComponent<BoxCollider>().size = new Vector3(915, 485, 1);

        m_Item = transform.Find("fuben/ScrollView/fuben2").gameObject;
        m_Item.SetActive(false);

        // Read here, before any slide has moved the scroll view.
        m_ScrvPosition = m_Scrollview.transform.localPosition;

        UILabel title_lbl = transform.Find("shuguang_wenzi").GetComponent<UILabel>();
        title_lbl.text = GameData.GetLocalText("UI_GuildBattle", "GuildStage");

        transform.Find("fuben/ScrollView/fuben1").gameObject.SetActive(false);
        transform.Find("jinrikaiqifuben").gameObject.SetActive(false);
        transform.Find("sxsj").gameObject.SetActive(false);

        setBG();
    }

    void setBG()
    {
        List<UISprite> _titles = new List<UISprite>();
        for (int i = 0; i < 4; ++i)
        {
            _titles.Add(transform.Find("huawen" + (i+1)).GetComponent<UISprite>());
        }
        _titles.Add(transform.Find("huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(_titles);
    }

    void Start()
    {
        UIManager.SetDepth(m_Scrollview);
        // Clears any running actions on both arrow backgrounds and resets alpha to 1, so the fade
        // that follows starts from a known state.
        iAction.ClearAction(m_BtnLeft.transform.Find("Background").gameObject);
        iAction.ClearAction(m_BtnRight.transform.Find("Background").gameObject);
        m_BtnLeft.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
        m_BtnRight.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
        NGuiHelper.SetArrowFade(m_BtnLeft);
        NGuiHelper.SetArrowFade(m_BtnRight);

        // Reads s_StageStateList through GetStageState, so EnterGuildBattle must have filled that
        // list before this panel starts.
        InitData();
    }

    public void ResetData()
    {
        // Destroys every card whose index lies outside 297..299, which is every card when there
        // are fewer than 297 stages. The page is then reset to -1 so InitData rebuilds it.
        DestroyItem(99);
        m_CurPage = -1;
        InitData();
    }

    public void InitData()
    {
        m_StageList = GameData.GetGuildStageList();
        m_StageItemList = new GameObject[m_StageList.Count];
        m_StageIsOpen = new bool[m_StageList.Count];
        // Defaults to the last stage, so if every stage has state 3 or higher, the view opens on
        // the last page.
        int _index = m_StageList.Count - 1;
        for (int i = 0; i < m_StageList.Count; ++i)
        {
            // Table IDs are divided by 100 here, and GetStageState multiplies by 100 again to
            // match stage_id.
            NTM_GetGuildStage _state = GetStageState(m_StageList[i].ID / 100);
            if (_state == null)
            {
                _index = i;
                break;
            }
            if (_state.stage_state < 3)
            {
                _index = i;
                break;
            }
        }
        // Picks the page of the first stage that has no state or a state below 3. For example, if
        // stage index 4 is the first such stage, 4/3 gives page 1.
        SetCurPageNumAndArrowBtn(_index/3);
    }

    void SetPageMove()
    {
        m_MoveFlag = false;
        // Passes the captured start position and a target x of 855 per page, so page 2 targets x
        // 1710. The page's cards already exist before the slide begins.
        iAction.AddActionWithCallback(m_Scrollview, new ActionScrvMoveTo(0.25f, m_ScrvPosition, new Vector3(855 * m_CurPage, 0, 0)),
            () =>
            {
                m_MoveFlag = true;
                // The old page's cards stay alive during the slide and are removed only when it
                // finishes.
                DestroyItem(m_CurPage);
            }
            );
    }

    void SetCurPageNumAndArrowBtn(int index)
    {
        if (!m_MoveFlag)
        {
            return;
        }

        // Pages hold three stages. With 7 stages, (7-1)/3 gives 2, so there are three pages,
        // labelled 1/3 to 3/3. The first branch runs before the lower clamp, so it wins when the
        // maximum page is 0.
        int maxPageNum = Mathf.Max(0, (m_StageList.Count - 1) / 3);
        if (index >= maxPageNum)
        {
            index = maxPageNum;
            m_BtnLeft.SetActive(true);
            m_BtnRight.SetActive(false);
        }
        else if (index <= 0)
        {
            index = 0;
            m_BtnLeft.SetActive(false);
            m_BtnRight.SetActive(true);
        }
        else
        {
            m_BtnLeft.SetActive(true);
            m_BtnRight.SetActive(true);
        }

        // Clicking an arrow that would leave the range clamps to the current page, so nothing is
        // rebuilt and no slide starts.
        if (m_CurPage != index)
        {
            m_CurPage = index;
            UILabel _num_lbl = transform.Find("page/page_fonts1").GetComponent<UILabel>();
            _num_lbl.text = (m_CurPage + 1) + "/" + (maxPageNum + 1);
            CreateItem(m_CurPage);
            SetPageMove();
        }
    }

    void CreateItem(int curPage)
    {
        m_CurPage = curPage;

        for (int i = 0; i < m_StageList.Count; i++)
        {
            // Only the three indices of the page are built, and cards that already exist are kept.
            if (i >= curPage * 3 && i <= curPage * 3 + 2)
            {
                if (m_StageItemList[i] == null)
                {
                    GameObject _obj = Instantiate(m_Item);
                    _obj.transform.parent = m_Item.transform.parent;
                    _obj.transform.localScale = m_Item.transform.localScale;
                    // Cards are laid out along one strip, 285 units apart by global index, so card
                    // 4 sits at 1140 from the template.
                    _obj.transform.localPosition = m_Item.transform.localPosition + new Vector3((float)285 * i, 0, 0);
                    _obj.SetActive(true);
                    _obj.name = "item" + i;

                    m_StageItemList[i] = _obj;
                    SetStageInfo(_obj, i);
                }
            }
        }
        // Puts the marker 140 past the page's third slot. For page 1 that is 285*5+140, or 1565.
        m_Point.transform.localPosition = m_Item.transform.localPosition + new Vector3(285 * (curPage * 3 + 2) + 140, 0, 0);
    }

    void DestroyItem(int curPage)
    {
        for (int i = 0; i < m_StageList.Count; i++)
        {
            // Keeps only the three cards of the given page and frees every other card.
            if (i < curPage * 3 || i > curPage * 3 + 2)
            {
                if (m_StageItemList[i] != null)
                {
                    Destroy(m_StageItemList[i]);
                    m_StageItemList[i] = null;
                }  
            }
        }
    }

    /// <summary>
    /// Time is in milliseconds. Days count whole days only, so a value under 24 hours shows as
    /// hours: 90 minutes gives _hour 1 and _day 0, which prints the hour text with 1.
    /// </summary>
    public static string GetLeftTime(long Time)
    {
        // Each unit is derived from the full millisecond value, not from the smaller unit. The
        // first non-zero unit from days down to seconds is the one shown. Any value under 1000,
        // including zero or a negative time, returns an empty string.
        long _sec = Time / 1000;
        long _min = Time / 1000 / 60;
        long _hour = Time / 3600 / 1000;
        long _day = _hour / 24;
        if (_day > 0)
        {
            return string.Format(GameData.GetLocalText("UI_GuildBattle", "day"), _day);
        }
        else if (_hour > 0)
        {
            return string.Format(GameData.GetLocalText("UI_GuildBattle", "hour"), _hour);
        }
        else if (_min > 0)
        {
            return string.Format(GameData.GetLocalText("UI_GuildBattle", "min"), _min);
        }
        else if (_sec > 0)
        {
            return string.Format(GameData.GetLocalText("UI_GuildBattle", "sec"), _sec);
        }
        return string.Empty;
    }

    void SetStageInfo(GameObject obj, int index)
    {
        tbl_GuildStage _info = m_StageList[index];
        // A null state means the server has no entry for this dungeon. That selects the first
        // branch below.
        NTM_GetGuildStage _state = GetStageState(_info.ID / 100);
        // The card itself and its open button share the same click handler. BtnClick tells them
        // apart by comparing objects.
        GameObject btn = obj.transform.Find("kaiqifuben/cancel_btn").gameObject; 
        UIEventListener.Get(btn).onClick = BtnClick;
        UISprite _icon = obj.transform.Find("fuben_bg").GetComponent<UISprite>();
        PELVATIA_OtherPlayerHeroInfo _cinfo = new PELVATIA_OtherPlayerHeroInfo();
        _cinfo.id = _info.Boss;
        _cinfo.Badge = 0;
        // Builds the boss card from the stage's Boss ID and passes the card index through.
        UICommon.Create3DCardActivity(_cinfo, gameObject, _icon.gameObject, 14, 16384, _info.BGP_perfab, false, index);
        UILabel _name = obj.transform.Find("fubenming_wenzi").GetComponent<UILabel>();
        _name.text = _info.Name;

        UIEventListener.Get(obj).onClick = BtnClick;
        UILabel _cost_lbl = obj.transform.Find("kaiqifuben/huoyuedu_lbl").GetComponent<UILabel>();
        _cost_lbl.text = _info.FollowupCost.ToString();
        UILabel _cancel_lbl = obj.transform.Find("kaiqifuben/cancel_lbl").GetComponent<UILabel>();
        if (_state == null)
        {
            m_StageIsOpen[index] = false;
            obj.transform.Find("jiangli").gameObject.SetActive(false);
            // A stage with no state shows a cost only in two cases: at index 0 for non-Elite
            // members, where it reads free, or when the previous dungeon (ID/100 minus 1) has
            // state 3, where the cost is looked up again by ID. Otherwise the cost panel is
            // hidden.
            if (index == 0 && PlayerData.GuildInfo.GuildPos != (int)GuildIdentity.Elite)
            {
                _cost_lbl.transform.parent.gameObject.SetActive(true);
                _cost_lbl.text = GameData.GetLocalText("UI_GuildBattle", "free");
            }
            else if (GetStageState(_info.ID / 100 - 1) != null && GetStageState(_info.ID / 100 - 1).stage_state == 3)
            {
                _cost_lbl.transform.parent.gameObject.SetActive(true);
                _cost_lbl.text = GameData.GetGuildStageByID(_info.ID).FollowupCost.ToString();
            }
            else
            {
                _cost_lbl.transform.parent.gameObject.SetActive(false);
            }
        }
        else if (_state.stage_state == 1 && PlayerData.GuildInfo.GuildPos != (int)GuildIdentity.Elite)
        {
            m_StageIsOpen[index] = false;
            obj.transform.Find("jiangli").gameObject.SetActive(false);
            _cost_lbl.transform.parent.gameObject.SetActive(true);
            _cost_lbl.text = _info.FollowupCost.ToString();
        }
        else if (_state.stage_state == 2 || _state.stage_state == 3)//开启可攻打
        {
            m_StageIsOpen[index] = true;
            obj.transform.Find("jiangli").gameObject.SetActive(true);

            //限时奖励
            UILabel _timeReward = obj.transform.Find("jiangli/yongguanjiangli_lbl").GetComponent<UILabel>();
            GameObject _timeBg = obj.transform.Find("jiangli/notice_bg_FBarH").gameObject;
            // The window is RapidClearanceTime hours converted to milliseconds and counted from
            // start_time. A value of 2 gives 7,200,000 ms, and while time is left the label shows
            // it through GetLeftTime.
            if (_state.start_time + _info.RapidClearanceTime * 3600 * 1000 - PlayerData.SystemTime > 0)
            {
                _timeReward.text = string.Format(GameData.GetLocalText("UI_GuildBattle", "extraReward"), GetLeftTime(_state.start_time + _info.RapidClearanceTime * 3600 * 1000 - PlayerData.SystemTime));
            }
            else
            {
                _timeReward.gameObject.SetActive(false);
                _timeBg.SetActive(false);
            }

            _cost_lbl.transform.parent.gameObject.SetActive(false);

            //进度
            UISprite _probr = obj.transform.Find("jiangli/process_bar").GetComponent<UISprite>();
            _probr.pivot = UIWidget.Pivot.Left;
            UILabel _timelbl = obj.transform.Find("jiangli/jindu_lbl").GetComponent<UILabel>();
            // The scale is truncated to four decimals, so 0.123456 becomes 0.1234. That shows as
            // 12.34% and a bar width of about 29.7 out of 241.
            float _scale = GetGuildDungeonHpScale(_info.ID / 100);
            _timelbl.text = (_scale * 100).ToString("F2") + "%";
            NGuiHelper.SetSpriteWidth(_probr, 241 * _scale, 20);
        }
        else//已攻克
        {
            // Covers every state other than 2 or 3, as well as state 1 for Elite members.
            m_StageIsOpen[index] = false;
            obj.transform.Find("jiangli").gameObject.SetActive(false);
            _cost_lbl.transform.parent.gameObject.SetActive(false);
        }

        //掉落展示 
        GameObject joyCard = obj.transform.Find("jl/jiangli_icon").gameObject;
        // Loot icons are spaced by the gap between the template icon and the pos5 marker. Icon i
        // sits i gaps to the right.
        float posScale = obj.transform.Find("jl/pos5").localPosition.x - obj.transform.Find("jl/jiangli_icon").localPosition.x;
        for (int i = 0; i < _info.ShowLoot.Length; i++)
        {
            GameObject _ShowLoot_item;
            if (i == 0)
            {
                // The first loot entry reuses the template icon, and later entries clone it.
                _ShowLoot_item = joyCard;
            }
            else
            {
                _ShowLoot_item = Instantiate(joyCard);
                _ShowLoot_item.transform.parent = joyCard.transform.parent;
                _ShowLoot_item.transform.localScale = new Vector3(1, 1, 1);
                _ShowLoot_item.transform.localPosition = joyCard.transform.localPosition + i * new Vector3(posScale, 0, 0);
            }
            // The object name stores the item ID, and the press handler below parses it back from
            // go.transform.parent.name.
            _ShowLoot_item.name = _info.ShowLoot[i].ToString();
            NGuiHelper.ChangeIconByID(_ShowLoot_item.transform.Find("baoshi_icon").GetComponent<UISprite>(), _info.ShowLoot[i], string.Empty, false, false);
            NGuiHelper.ChangeSmallFrameByID(_ShowLoot_item.transform.Find("baoshiikuang").GetComponent<UISprite>(), _info.ShowLoot[i]);
            NGuiHelper.ChangeIconBackground(_ShowLoot_item.transform.Find("baoshi_bg").GetComponent<UISprite>(), _info.ShowLoot[i]);

            // Sizes a collider to the frame sprite so the frame can receive presses.
            _ShowLoot_item.transform.Find("baoshiikuang").gameObject.AddComponent<BoxCollider>().size = new Vector3(_ShowLoot_item.transform.Find("baoshiikuang").GetComponent<UISprite>().width,_ShowLoot_item.transform.Find("baoshiikuang").GetComponent<UISprite>().height, 1);
            // Holding a press shows the item tip, and releasing it closes all tips.
            UIEventListener.Get(_ShowLoot_item.transform.Find("baoshiikuang").gameObject).onPress = (GameObject go, bool _state) =>
            {
                if (_state)
                {
                    PicTipsBgType _backtype = PicTipsBgType.HorizontalBottomLeft;
                    Vector3 _offset = new Vector3(-35f, 0, 0);
    
                    UI_PicTips.ItemCommonTips(go,int.Parse(go.transform.parent.name),1, _backtype,_offset);
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };
        }
    }

    void SetBossModleIsShow(int index, bool flag)
    {
        int curPage = m_CurPage;
        // Only cards on the current page are restyled. Cards that are not built or are off-page
        // are skipped.
        if (index >= curPage * 3 && index <= curPage * 3 + 2)
        {
            if (m_StageItemList[index] != null)
            {
                UILabel _name = m_StageItemList[index].transform.Find("fubenming_wenzi").GetComponent<UILabel>();
                UILabel _mask = m_StageItemList[index].transform.Find("weikaiqi_wenzi").GetComponent<UILabel>() ;
                // The effect object is chosen by index modulo 8, so stages 0 and 8 share effect 0.
                // If that object does not exist, the card is left unchanged.
                int _id = index % 8;
                if (transform.Find("effect_uiherobook_3d_small/effect_uiherobook_3d_" + _id) != null)
                {
                    GameObject _obj = transform.Find("effect_uiherobook_3d_small/effect_uiherobook_3d_" + _id).gameObject;
                    // Open stages get a yellow-to-orange name, a white background, no mask text
                    // and the effect shown. Other stages get a gray name and background, the mask
                    // text, and the effect hidden.
                    if (flag)
                    {
                        _name.gradientTop = new Color(255 / 255f, 234 / 255f, 0 / 255f);
                        _name.gradientBottom = new Color(255 / 255f, 102 / 255f, 0 / 255f);
                        _mask.gameObject.SetActive(false);
                        m_StageItemList[index].transform.Find("fuben_bg").GetComponent<UITexture>().color = Color.white;
                        _obj.SetActive(true);
                    }
                    else
                    {
                        _name.gradientTop = new Color(162 / 255f, 162 / 255f, 162 / 255f);
                        _name.gradientBottom = new Color(162 / 255f, 162 / 255f, 162 / 255f);
                        _mask.gameObject.SetActive(true);
                        m_StageItemList[index].transform.Find("fuben_bg").GetComponent<UITexture>().color = Color.gray;
                        _obj.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion

    #region Method
	/// <summary>
	/// Returns the first entry whose stage_id equals DungeonID*100, or null when there is none.
	/// </summary>
	public static NTM_GetGuildStage GetStageState(int DungeonID)
	{
        int _stageID = DungeonID*100;
		for (int i = 0; i < s_StageStateList.Count; i++)
		{
            if (s_StageStateList[i].stage_id == _stageID)
			{
                return s_StageStateList[i];
			}
		}
		return null;
	}
 
    /// <summary>
    /// A sub-stage counts as shown when its dungeon has state 2 or higher and the sub-stage is at
    /// or before the current sub_stage_id. The one right after it counts only once the current one
    /// is fully cleared. For example, with sub_stage_id 1202, stage 1203 is shown only if 1202's HP
    /// scale reaches 1.
    /// </summary>
    public static bool GuildStageIsShow(int StageID)
    {
        List<NTM_GetGuildStage> _list = s_StageStateList;
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].stage_id == StageID / 100 * 100)
            {
                // A matching entry with state 2 or higher that fails the test does not return. The
                // loop keeps scanning, and if no later entry matches, the result is false.
                if (_list[i].stage_state >= 2)
                {
                    if (_list[i].sub_stage_id > StageID || _list[i].sub_stage_id == StageID || (_list[i].sub_stage_id + 1 == StageID && GetGuildStageHpScale(_list[i].sub_stage_id) >= 1))
                    {
                        return true;
                    }
                }
                else
                { 
                    return false; 
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True only for the exact current sub-stage of a dungeon in state 2. The first matching entry
    /// decides the result.
    /// </summary>
    public static bool GuildStageIsOpen(int StageID)
    {
        List<NTM_GetGuildStage> _list = s_StageStateList;
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].stage_id == StageID / 100 * 100)
            {
                if (_list[i].stage_state == 2 && _list[i].sub_stage_id == StageID)
                {
                    return true;
                }
                else
                {
                    return false; 
                }
            }
        }
        return false;
    }
	/// <summary>
	/// Returns 1 for state 3 and 0 for state 1 or for a missing state or table row. Otherwise it
	/// returns cleared HP over total HP, weighted by the table's HP per sub-stage.
	/// </summary>
	public static float GetGuildDungeonHpScale(int DungeonID)
	{
		float _temp = 0;
		NTM_GetGuildStage _state = GetStageState(DungeonID);
		tbl_GuildStage _info = GameData.GetGuildStageByID(DungeonID * 100);
		if (_state != null && _info != null)
		{
            if (_state.stage_state == 3)
            {
                _temp = 1;
            }
            else if (_state.stage_state == 1)
            {
                _temp = 0;
            }
            else
            {
                float _curTotalHP = 0;
                float _totalHP = 0;
                for (int i = 0; i < _info.HP.Length; i++)
                {
                    // Sub-stage i has ID table ID + i + 1. With ID 1200 and sub_stage_id 1202,
                    // HP[0] counts in full, HP[1] counts by its own scale, and HP[2] adds only to
                    // the total.
                    if (_state.sub_stage_id > _info.ID + i + 1)
                    {
                        _curTotalHP += _info.HP[i];
                    }
                    else if (_state.sub_stage_id == _info.ID + i + 1)
                    {
                        _curTotalHP += GetGuildStageHpScale(_state.sub_stage_id) * _info.HP[i];
                    }
                    _totalHP += _info.HP[i];
                }
                _temp = _curTotalHP / _totalHP;
            }
		}
        // Truncates toward zero to four decimals, for example 0.87659 becomes 0.8765.
        int _tmp = (int)(_temp * 10000);
        float _result = _tmp / 10000f;
		return _result;
	}

	/// <summary>
	/// Returns 1 for sub-stages before the current one, 0 for later ones, and for the current one
	/// the fraction of enemy HP already removed.
	/// </summary>
	public static float GetGuildStageHpScale(int StageID)
	{
		float _temp = 0;
		NTM_GetGuildStage _state = GetStageState(StageID / 100);
		if (_state != null)
		{
			if (_state.sub_stage_id > StageID)
			{
				_temp = 1;
			}
			else if (_state.sub_stage_id < StageID)
			{
				_temp = 0;
			}
			else //等于当前关卡 获取当前的关卡完成度
			{
				if(_state.hp_list.Length == 0)
				{
					_temp = 0;
				}
				else
				{
					float _curTotalHP = 0;
					float _totalHP = 0;
					for (int i = 0; i < _state.hp_list.Length; ++i)
					{
						if(_state.hp_list[i].enemy_id > 0)
						{
                            float HP = GameData.FindCharacterInfo(_state.hp_list[i].enemy_id).HP;
                            // enemy_hp is a remaining share out of 10000. For enemies with 1000
                            // and 3000 HP at 5000 and 0, the remaining HP is 500 of 4000, which
                            // gives 1 - 0.125 = 0.875.
                            _curTotalHP += (_state.hp_list[i].enemy_hp * 1.0f / (float)10000) * ((float)HP);
                            _totalHP += (float)HP;
						}
					}
					_temp = 1 - _curTotalHP / _totalHP;
				}
			}
		}
        int _tmp = (int)(_temp * 10000);
        float _result = _tmp / 10000f;
        return _result;
	}

    /// <summary>
    /// Unlike GetStageState, this checks the list for null and never returns null. When no entry
    /// matches, it logs an error and returns a new object, so callers must check its fields.
    /// </summary>
    public static NTM_GetGuildStage GetGuildStageByDungeonID(int DungeonID)
    {
		NTM_GetGuildStage _state = null;
		if (s_StageStateList != null)
		{
			for (int i = 0; i < s_StageStateList.Count; ++i)
			{
                if (s_StageStateList[i].stage_id == DungeonID * 100)
				{
					_state = s_StageStateList[i];
					break;
				}
			}
		}
		if (_state == null)
		{
			Debug.LogError("Find Stage Failed:" + DungeonID);
            _state = new NTM_GetGuildStage();
		}
		return _state;
    }
	#endregion

    #region ButtonClick
    /// <summary>
    /// Buttons are told apart by object reference. Anything that is not a fixed button is matched
    /// against the built cards and their open buttons.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
            return;
        }
        if (obj == m_BtnLeft)
        {
            Debug.Log("m_BtnLeft");
            SetCurPageNumAndArrowBtn(m_CurPage - 1);
            return;
        }
        if (obj == m_BtnRight)
        {
            Debug.Log("m_BtnRight");
            SetCurPageNumAndArrowBtn(m_CurPage + 1);
            return;
        }

        if (obj == m_BtnRewardRecrod)
        {
            Debug.Log("m_BtnRewardRecrod");
            UI_UnionItemRewardLog.GetSendLog(null);
            return;
        }
        if (obj == m_BtnDes)
        {
            Debug.Log("m_BtnDes");
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate()
            {
                UIManager.GetGameIntroduction().InitData("UI_GuildBattle");
            }));
            return;
        }

        Debug.Log(obj.transform.parent.parent.name);
        for (int i = 0; i < m_StageList.Count; i++)
        {
            if(m_StageItemList[i] != null && obj == m_StageItemList[i])
            {
                Debug.Log("m_StageList:" + i);
				NTM_GetGuildStage _state = GetGuildStageByDungeonID(m_StageList[i].ID/100);
				// The rules are checked in order: the dungeon must pass CheckGuildDungeonIsOpen,
				// then it must be at least eGS_OPENED, then GetDayHour must be at least 9. Each
				// failure shows a hint and stops.
				if(StageWrapper.CheckGuildDungeonIsOpen(m_StageList[i].ID / 100, true))
				{ 
					if (_state.stage_id <= 0 || _state.stage_state < (int)EGuildStageState.eGS_OPENED)
					{
						UI_Tips.MessageHint(null, GameData.GetLocalText ("UI_GuildBattle", "stageNotOpen"));
						return;
					}
				    else if (GlobalTools.GetDayHour(PlayerData.SystemTime) < 9)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "stageNotIntime"));
                        return;
                    }

					// Once the map resources are loaded, it sets the stage ID, builds the map,
					// records this panel as the last UI, and destroys it. It then destroys the
					// union hall or the world map and notes which one in s_LastUI.
					StartCoroutine(UICommon.LoadUIRes(UI_UnionBattleMap.GetResName(), delegate ()
					{
						StageWrapper.SetFullStageID(m_StageList[i].ID);
						UI_UnionBattleMap _panel =  UIManager.GetUnionBattleMap();
						_panel.InitData(m_StageList[i].ID / 100);
						UIManager.AddLastUI<UI_GuildBattle>();
						UIManager.DestroyGuildBattle();

						if (UIManager.UIExist<UI_UnionHall>())
						{
							s_LastUI = "UI_UnionHall";
							UIManager.DestroyUnionHall();
						}
						else if (UIManager.UIExist<UI_WorldMap>())
						{
							s_LastUI = "UI_WorldMap";
							UIManager.DestroyWorldMap();
						}
					}));
				}
                return;
            }
			// Opening a stage needs the day-hour check first. After that, Elite members are
			// refused, the activity cost is waived only for index 0, and the guild level must be
			// reached before the request is sent.
			if (m_StageItemList[i] != null &&obj == m_StageItemList[i].transform.Find("kaiqifuben/cancel_btn").gameObject)
            { 
                Debug.Log("OpenGuildStage:" + i);
                if (GlobalTools.GetDayHour(PlayerData.SystemTime) < 9)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "stageNotIntime"));
                    return;
                }
                tbl_GuildStage _info = m_StageList[i];
                if (PlayerData.GuildInfo.GuildPos == (int)GuildIdentity.Elite)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "noRight"));
                }
                else if (i != 0 && PlayerData.GuildInfo.ActiveValue < _info.FollowupCost)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildBattle", "noAcitve"));
                }
                else if (PlayerData.GuildInfo.GuildLev < _info.Guild_Level)
                {
                    UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_GuildBattle", "needGuildLv"), _info.Guild_Level));
                }
                else
                {
                    OpenGuildStage(_info.ID);
                }
                return;
            }
        }

    }

    void returnBack()
    {
        UIManager.DestroyGuildBattle();
    }
    #endregion

    void Update()
    {
        // The escape callback is registered again on every frame.
        UIManager.SetEscapeCallback<UI_GuildBattle>(() =>
        {
            returnBack();
        });

        // Applies the open or closed styling for every stage on every frame. Off-page indices are
        // ignored inside SetBossModleIsShow.
        for (int i = 0; i < m_StageIsOpen.Length; i++)
        {
            SetBossModleIsShow(i, m_StageIsOpen[i]); 
        }
    }

    public static void EnterGuildBattle(Action callBack = null)
    {
        HttpCmd _cmd = HttpCmd.CmdGetGuildStage();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdGetGuildStage: " + strJson);

            // The reply is parsed before the transport result is checked, so the error text can be
            // logged when the request fails.
            PELVATIA_GetGuildStage _info = GameJson.ToObject<PELVATIA_GetGuildStage>(strJson);
            if (ret == HttpResult.Success)
            {
                if (_info.rt == (int)HttpResult.Success) //成功
                {
					// The list is replaced only when both the transport and the reply code
					// succeed. Any other reply code does nothing.
					s_StageStateList = new List<NTM_GetGuildStage>( _info.StageList );
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
                    {
                        UI_GuildBattle _panel = UIManager.GetGuildBattle();  
						if(callBack != null)
						{
							callBack();
						}
                    }));
                }
            }
            else
            {
                Debug.Log(_info.err);
            }
        }));
    }
   
    public static void OpenGuildStage(int StageID)
    {
		HttpCmd _cmd = HttpCmd.CmdOpenGuildStage(StageID);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdOpenGuildStage: " + strJson);

            PELVATIA_OpenGuildStage _info = GameJson.ToObject<PELVATIA_OpenGuildStage>(strJson);
            if (ret == HttpResult.Success)
            {
				if (_info.rt == (int)HttpResult.Success) //成功
                {
                    // Builds the local state instead of fetching it again: opened now, starting at
                    // sub-stage StageID+1, with the reply's attack count and HP list.
                    NTM_GetGuildStage _state = new NTM_GetGuildStage();
					_state.stage_id = StageID;
					_state.stage_state = (int)EGuildStageState.eGS_OPENED;
					_state.start_time = PlayerData.SystemTime;
					_state.attack_count = _info.attack_count;
					_state.sub_stage_id = StageID + 1;
					_state.hp_list = _info.hp_list;
					PlayerData.GuildInfo.ActiveValue = _info.active_value; 

					bool _isUpdate = false;
					// Every entry with this stage_id is replaced, and the state is appended only
					// when none matched.
					for (int i = 0; i < s_StageStateList.Count; i++)
					{
						if (s_StageStateList[i].stage_id == StageID)
						{
							s_StageStateList[i] = _state;
							_isUpdate = true;
						}
					}
                    if (!_isUpdate)
                    {
                        s_StageStateList.Add(_state);
                    }

                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UnionBattleMap.GetResName(), delegate()
                    {
                        StageWrapper.SetFullStageID(StageID);
                        UI_UnionBattleMap _panel = UIManager.GetUnionBattleMap();
                        _panel.InitData(StageID / 100);
                        UIManager.AddLastUI<UI_GuildBattle>();
                        UIManager.DestroyGuildBattle();
                       
                        if (UIManager.UIExist<UI_UnionHall>())
                        {
                            s_LastUI = "UI_UnionHall";
							UIManager.DestroyUnionHall();
                        }
                        else if (UIManager.UIExist<UI_WorldMap>())
                        {
                            s_LastUI = "UI_WorldMap";
							UIManager.DestroyWorldMap ();
                        }

                    }));
                    
                }
                else if (_info.rt == (int)HttpResult.NoDough)
                {
                    // Each failure code shows its own hint string. Other reply codes show nothing.
                    UI_Tips.MessageHint(null, "ActiveValueNotEnough");
                }
                else if (_info.rt == (int)HttpResult.DbError)
                {
                    UI_Tips.MessageHint(null, "Failed");
                }
                else if (_info.rt == (int)HttpResult.LevelError)
                {
                    UI_Tips.MessageHint(null, "NeedGuildLevel");
                }
            }
            else
            {
                Debug.Log(_info.err);
            }
        }));
    }

    /// <summary>
    /// The callback runs only when the reply code succeeds. Any other reply code shows the
    /// hasBeenAtk text.
    /// </summary>
    public static void HoldGuildStage(int StageID , Action CallBack = null)
    {
        HttpCmd _cmd = HttpCmd.CmdHoldGuildStage(StageID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdHoldGuildStage: " + strJson);

            PELVATIA_GetGuildStage _info = GameJson.ToObject<PELVATIA_GetGuildStage>(strJson);
            if (ret == HttpResult.Success)
            {
                if (_info.rt == (int)HttpResult.Success) //成功
                {
                    if(CallBack != null)
                    {
                        CallBack();
                    }
                }
                else 
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("StageWrapper", "hasBeenAtk"));
                }
            }
            else
            {
                Debug.Log(_info.err);
            }
        }));
    }
} 
