/*
 * Lists the player's arena battle reports in a vertical scroll view, with one cloned row per entry
 * of PlayerData.WarReportList, last entry shown first. Awake prepares a hidden row template and
 * the close button. InitData must then be called to build the rows and size a custom scroll bar,
 * whose position Update recomputes each frame from the scroll view's offset. Each row shows the
 * opponent, a relative time, win or loss and the rank change from the player's side. A row's play
 * button replays that stored report, while PvpBattleResult asks the server for a battle and, on
 * success, updates PlayerData and enters the returned replay.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ArenaReport : MonoBehaviour {

    /// <summary>
    /// These lists are filled in row order (index 0 is the top row), so a position in them maps to
    /// report Count - 1 - position.
    /// </summary>
    private List<GameObject> m_ItemPlayers;
    private List<GameObject> m_FightBackList;
    private List<GameObject> m_WatchList;
    GameObject m_uiItem;
    private GameObject m_BtnBack;// 关闭

    List<NTM_PvpBattleResult> m_WarReportsList;

    private UIScrollView m_uiScrollView;
    private GameObject m_uiScrollBar;
    /// <summary>
    /// Scroll bar thumb height and the scroll distance in pixels; m_MaxHeight of 0 means the rows
    /// fit and the bar is hidden.
    /// </summary>
    int m_BarHeight;
    int m_MaxHeight;

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Prefabs/UI/Arena/UI_ArenaReport", 
        };
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ArenaReport>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UIManager.GrayShade(-1, gameObject, 0.7f);
        // Hidden template row; every report row is a clone of it, so settings applied to it here
        // and in setFont carry over to each clone.
        m_uiItem = transform.Find("huadongtiao/huadongtiao/ScrollView/zhankuangzu").gameObject;        
        m_uiItem.SetActive(false);
        UILabel text_rank = m_uiItem.transform.Find("shiwu1/gaojiqishi").GetComponent<UILabel>();
        text_rank.pivot = UIWidget.Pivot.Left;
        text_rank.overflowMethod = UILabel.Overflow.ResizeFreely;
        UILabel text_level = m_uiItem.transform.Find("shiwu1/shuxingmingcheng").GetComponent<UILabel>();
        text_level.pivot = UIWidget.Pivot.Left;
        text_level.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_BtnBack = transform.Find("guanbi").gameObject;
        
        m_uiScrollView = transform.Find("huadongtiao/huadongtiao/ScrollView").GetComponent<UIScrollView>();
        m_uiScrollView.movement = UIScrollView.Movement.Vertical;
        GameObject mBianjie = NGuiHelper.CopyObj(transform.Find("huadongtiao/huadongtiao/ScrollView/zhankuangzu_first").gameObject, "bianjie");
        mBianjie.transform.localPosition = new Vector3(0, -195, 0);
        // The collider covers the 732 by 518 background so it receives clicks across its whole
        // area.
        BoxCollider collider = transform.Find("shengjiemeishi_bg").gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(732, 518, 1);

        m_uiScrollBar = transform.Find("huatiao/huabiao").gameObject;

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        setFont();
    }

    void setScrollBar( bool flag)
    {
        transform.Find("huatiao").gameObject.SetActive(flag);
    }

    void setFont()
    {
        UILabel text = m_uiItem.transform.Find("fanji/fanji_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(text, 1, Color.black, "FZHTJW");
        text = m_uiItem.transform.Find("bofang/bofang_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(text, 1, Color.black, "FZHTJW");
        text = transform.Find("biaoti_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(text, 1, Color.black, "FZHTJW");
    }
    /// <summary>
    /// Must run after Awake, since it clones m_uiItem and reads m_uiScrollBar; with an empty report
    /// list no rows are made and the bar is hidden.
    /// </summary>
    public void InitData()
    {
        m_ItemPlayers = new List<GameObject>();
        m_WatchList = new List<GameObject>();
        m_FightBackList = new List<GameObject>();
        
        m_WarReportsList = PlayerData.WarReportList;
        for (int i = 0; i < m_WarReportsList.Count; i++)
        {
            setItemInfo(i);
        }

        // Each row is 110 high and the view shows 450, so with 6 reports the scroll distance is
        // 6*110-450 = 210; with 4 reports it is 0.
        m_MaxHeight = Mathf.Max(m_WarReportsList.Count * 110 - 450, 0);
        if (m_MaxHeight>0)   
        {
            setScrollBar(true);
            // 184500 is 450*410, so the thumb is the 410-pixel track scaled by the visible
            // fraction: 6 reports give 184500/660, floored to 279.
            m_BarHeight = Mathf.FloorToInt(184500f / (m_WarReportsList.Count * 110));
            UISprite _sprite = m_uiScrollBar.GetComponent<UISprite>();
            _sprite.SetDimensions(10,m_BarHeight);
        }else{
            setScrollBar(false);
        }

    }

    string GetReportTime(long longtime)
    {
        // Both times are in milliseconds, so the difference is divided by 1000 to get seconds.
        long time = (PlayerData.SystemTime - longtime)/1000;
        int days = (int)(time / 86400);    //一天86400秒

        // Hours come from the part left after whole days: 90000 seconds gives 1 day, and 5400
        // seconds gives 0 days and 1 hour.
        int hours = (int)(time % 86400) / 3600;    //余下的秒 除以  3600 秒等于 一小时 

        int minutes = (int)((time % 3600) / 60);    //余下的秒 除以 60 秒等 一分钟

        // Only the largest nonzero unit is shown; less than one minute, including a negative
        // difference, gives the "Just" text.
        if (days>0)
            return string.Format(GameData.GetLocalText("UI_ArenaReport", "DayBefore"), days);
        else if (hours>0)
        {
            return string.Format(GameData.GetLocalText("UI_ArenaReport", "HourBefore"), hours);
        }
        else if (minutes > 0)
        {
            return string.Format(GameData.GetLocalText("UI_ArenaReport", "MinBefore"), minutes);
        }else 
            return GameData.GetLocalText("UI_ArenaReport", "Just");
    }
    /// <summary>
    /// Builds one row: index 0 gets the last report in the list, and each row is placed one row
    /// step lower than the previous one.
    /// </summary>
    void setItemInfo(int index)
    {
        GameObject _item = Instantiate(m_uiItem) as GameObject;
        _item.transform.parent = m_uiItem.transform.parent;
        // The row step is the template's y minus the first row's y, multiplied by index, so row 0
        // sits at the template's own position.
        _item.transform.localPosition = m_uiItem.transform.localPosition - new Vector3(0, (m_uiItem.transform.localPosition.y - transform.Find("huadongtiao/huadongtiao/ScrollView/zhankuangzu_first").localPosition.y) * index, 0);
        _item.transform.localScale = m_uiItem.transform.localScale;
        m_ItemPlayers.Add(_item);
        _item.SetActive(true);
        
        // The list is read from its end, so the last stored report becomes the top row.
        NTM_PvpBattleResult reportInfo = m_WarReportsList[m_WarReportsList.Count - 1 - index];
        
        UILabel _text_rank = _item.transform.Find("shiwu1/gaojiqishi").GetComponent<UILabel>();             //排名
        UILabel _text_time = _item.transform.Find("shiwu1/qianghauhou").GetComponent<UILabel>();
        _text_time.text = GetReportTime(reportInfo.Time);
        UILabel _text_level = _item.transform.Find("shiwu1/shuxingmingcheng").GetComponent<UILabel>();     // 玩家等级  
        UILabel _text_change = _item.transform.Find("shiwu1/wodepaiming1").GetComponent<UILabel>();        // 排名上升
        UILabel _text_atk = _item.transform.Find("shiwu1/zhanbao").GetComponent<UILabel>();                // 攻防 战报
        _item.transform.Find("shiwu1/wodepaiming2").GetComponent<UILabel>().gameObject.SetActive(false);   // 排名下降
        UISprite _icon = _item.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>();  // 对战对象头像
        UISprite _frame = _item.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>();           // 边框
        GameObject _btn_fightBack = _item.transform.Find("fanji/fanji_btn").gameObject;                 //反击按钮
        _btn_fightBack.transform.parent.gameObject.SetActive(false);
        if(reportInfo.FightBack>0)
            _btn_fightBack.transform.parent.gameObject.SetActive(false);

        GameObject _btn_watch = _item.transform.Find("bofang/bofang_btn").gameObject;                      //播放按钮
        UIEventListener.Get(_btn_watch).onClick = this.BtnClick;
        m_WatchList.Add(_btn_watch);
        
        bool bwin = true;
        int _change = 0;                // 排名 提升 降低
        // The row is drawn from the player's side: when the player attacked, the opponent shown is
        // the defender, otherwise the attacker.
        if (PlayerData.PID == reportInfo.AttackerID)
        {
            _text_rank.text = reportInfo.DefenderName;
            _text_atk.text = GameData.GetLocalText("UI_ArenaReport", "AtkReport");            
            _btn_fightBack.transform.parent.gameObject.SetActive(false);//攻击方没有反击

            NTM_LineUp leader = getLeader(reportInfo.Defender);
            // getMainRole and getLeader return null when no lineup entry matches, and their
            // results are used here without a check.
            _text_level.text =  "Lv."+getMainRole(reportInfo.Defender).level;
            NGuiHelper.ChangeIconByID(_icon, leader.id);
            NGuiHelper.ChangeHeroSmallFrameByRare(_frame, leader.Rare);

            // Result 1 is treated as an attacker win; an attacker who wins moves up only if the
            // defender held a better (smaller) rank, e.g. attacker 50 and defender 20 give +30.
            if(reportInfo.Result==1){
                bwin = true;
                if (reportInfo.DefenderRank < reportInfo.AttackerRank)
                {
                    _change = Mathf.Abs(reportInfo.DefenderRank - reportInfo.AttackerRank);
                }else{
                    _change = 0;
                }
            }else{
                bwin = false;
                _change = 0;
            }                     
        }
        else
        {            
            _text_rank.text = reportInfo.AttackerName;
            _text_atk.text = GameData.GetLocalText("UI_ArenaReport", "DefReport");

            NTM_LineUp leader = getLeader(reportInfo.Attacker);
            _text_level.text =  "Lv."+getMainRole(reportInfo.Attacker).level;
            NGuiHelper.ChangeIconByID(_icon, leader.id );
            NGuiHelper.ChangeHeroSmallFrameByRare(_frame, leader.Rare);
            
            // A defender who loses shows a negative change of the rank gap; a defender who wins
            // shows no change.
            if (reportInfo.Result == 1)
            {                
                bwin = false;
                _change = -Mathf.Abs(reportInfo.DefenderRank-reportInfo.AttackerRank);
            }
            else
            {
                bwin = true;
                _btn_fightBack.transform.parent.gameObject.SetActive(false);
                _change = 0;
            }
        }
        UILabel _text_result = _item.transform.Find("biaoti_wenzi").GetComponent<UILabel>();
        if (bwin)
        {
            _text_result.text = GameData.GetLocalText("UI_ArenaReport", "Win");
        }
        else
        {
            _text_result.text = GameData.GetLocalText("UI_ArenaReport", "Failed");
        }
        // Positive change shows green and negative shows red, with the number written without its
        // sign; zero hides the label.
        if (_change > 0)
        {
            _text_change.color = new Color(0.098f,0.596f,0);
            _text_change.text = _change.ToString();
        }else if (_change < 0)
        {            
                _text_change.color = new Color(0.804f, 0.098f, 0f);
                _text_change.text = (-_change).ToString();
        }
        else
        {
            _text_change.gameObject.SetActive(false);
        }

        // jiantou1 marks a drop and jiantou2 a rise, so neither arrow shows when the change is
        // zero.
        if (_change < 0)
        {
            _item.transform.Find("jiantou1").gameObject.SetActive(true);
        }
        else
        {
            _item.transform.Find("jiantou1").gameObject.SetActive(false);
        }

        if (_change > 0)
        {
            _item.transform.Find("jiantou2").gameObject.SetActive(true);
        }
        else 
        {
            _item.transform.Find("jiantou2").gameObject.SetActive(false);
        }

        _item.transform.Find("shibai").gameObject.SetActive(!bwin);
        _item.transform.Find("shengli").gameObject.SetActive(bwin);
    }

    /// <summary>
    /// Returns the first non-null lineup entry whose index equals info.Leader, or null.
    /// </summary>
    NTM_LineUp getLeader(PELVATIA_TargetInfo info)
    {
        foreach (NTM_LineUp _lineup in info.lineup)
        {
            if (_lineup != null && _lineup.index == info.Leader)
            {
                return _lineup;
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the first non-null lineup entry whose id is one of the four listed ids, or null.
    /// </summary>
    NTM_LineUp getMainRole(PELVATIA_TargetInfo info)
    {
        foreach (NTM_LineUp _lineup in info.lineup)
        {
            if (_lineup != null && ( _lineup.id == 10001 || _lineup.id == 10003 || _lineup.id == 18001 || _lineup.id == 18003 ))
            {
                return _lineup;
            }
        }
        return null;
    }
    void returnBack()
    {
        UIManager.DestroyArenaReport();
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (m_WatchList.Contains(obj))
        {
            for (int i = 0; i < m_WatchList.Count; i++)
            {
                if (m_WatchList[i] == obj)
                {
                    // The stored live result is cleared before a stored report is replayed.
                    PlayerData.CurPVPBattleResult = null;
                    UIManager.AddLastUI<UI_ArenaReport>();
                    // m_WatchList has one button per report, so Count - 1 - i undoes the reversed
                    // row order and finds this row's report.
                    StageWrapper.StageEnterPvP(m_WarReportsList[m_WatchList.Count - 1 - i]);
                    return;
                }
            }
        }
        else if (m_FightBackList.Contains(obj))
        {
            for (int i = 0; i < m_FightBackList.Count; i++)
            {
                if (m_FightBackList[i] == obj)
                {
                    int idx = i;
                    // The handover runs only after UI_ArenaInfo's assets finish loading, and then
                    // the arena main, item and report screens are closed first.
                    StartCoroutine(UICommon.LoadUIRes(UI_ArenaInfo.GetResName(), () =>
                    {
                        UIManager.DestroyArenaMain();
                        Destroy(UI_ArenaItem.GetArenaItem());
                        UIManager.DestroyArenaReport();

                        UI_ArenaInfo info = UIManager.GetArenaInfo();
                        info.SetArenaState(UI_ArenaInfo.ArenaState.Revenge, m_WarReportsList.Count - 1 - idx); // 反击状态
                        // The row's attacker becomes the revenge target, using the same reversed
                        // index as the row.
                        info.SetPlayerID(m_WarReportsList[m_WarReportsList.Count - 1 - idx].AttackerID);        // 被攻击对象 必须设置
                    }, null));
                    return;
                }
            }
        }
    }

    void Start()
    {
        UIManager.SetDepth(m_uiScrollView.gameObject);
    }
    void Update()
    {
        // Registered again every frame, so escape closes this screen the same way as the close
        // button.
        UIManager.SetEscapeCallback<UI_ArenaReport>(()=> {
            returnBack();
        });

        if (m_MaxHeight > 0)
        {
            // The scroll offset is clamped to the range 0 to 1 of m_MaxHeight, so pulling the list
            // past either end does not move the thumb out of its track.
            float percent = Mathf.Max(0, Mathf.Min(m_uiScrollView.transform.localPosition.y / m_MaxHeight,1f)  ) ;

            // The track runs from 205 to -205: with thumb 279 the thumb centre moves from 205-139
            // = 66 at percent 0 down to 66-131 = -65 at percent 1.
            m_uiScrollBar.transform.localPosition = new Vector3(0, 205- m_BarHeight/2- (410 - m_BarHeight) *percent, 0);
        }
    }
    /// <summary>
    /// index is a row position in m_ItemPlayers, used only when the server replies with rt 1 to
    /// hide that row's fight-back group.
    /// </summary>
    public void PvpBattleResult(int index, int type)
    {
        //返回博弈战报
        HttpCmd _cmd = HttpCmd.CmdPvpBattleResult(type,index);
        StartCoroutine(HttpBase.SendMsg(_cmd, (ret, strJson) =>
        {
            Debug.Log("PvpBattleResult: "+strJson);
            
            if (ret == HttpResult.Success)
            {
                PELVATIA_PvpBattleResult result = GameJson.ToObject<PELVATIA_PvpBattleResult>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // A rank of 0 or less is stored as 99999, while TopRank is updated only when a
                    // real rank comes back.
                    if (result.Rank > 0)
                    {
                        PlayerData.PvpTargetList.Rank = result.Rank;
                        PlayerData.PvpTargetList.TopRank = result.TopRank;
                        PlayerData.ArenaTopRank = result.TopRank;
                    }
                    else
                    {
                        PlayerData.PvpTargetList.Rank = 99999;
                    }
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // One arena attempt is spent only after the server accepts the battle.
                    PlayerData.PvPPower--;
                    PlayerData.CurPVPBattleResult = result;                    
                    PlayerData.ArenaPoint = result.ArenaPoint;  // 更新积分

                    // The report screen is recorded through AddLastUI before the stage switch, the
                    // same way as when a stored report is replayed.
                    UIManager.AddLastUI<UI_ArenaReport>();
                    StageWrapper.StageEnterPvP(result.replay);

                }
                else if (result.rt == 1)
                {
                    // Hides the fight-back group on the given row and shows a failure hint; any
                    // other rt value is only logged.
                    m_ItemPlayers[index].transform.Find("fanji").gameObject.SetActive(false);
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ArenaReport", "PvPFailed"));
                }
                else
                {               
                    Debug.Log(result.err);
                }
            }

        }));
    }
}
