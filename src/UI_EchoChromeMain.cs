/*
 * Drives the tower floor screen: it shows the current floor, its three star conditions, the star
 * count earned, progress within a five-floor group, reset counts and the recommended level, and it
 * routes button clicks to fight, sweep, reset, ranking, star box, help and team screens. Awake
 * finds and wires all widgets once, and Init rebuilds the floor-dependent display whenever a floor
 * is chosen or a sweep finishes. Floor IDs passed around are floor numbers offset by 300000, and
 * Init converts between the two. The static s_NowFloor is shared with the static IsCanReset and
 * IsCanSweep checks, so Init or GoFight must run first for them to reflect the shown floor.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UI_EchoChromeMain : MonoBehaviour
{
    /// <summary>
    /// Shared floor number (not ID) read by the static checks and by the sweep and reset handlers;
    /// it keeps its 100 start value until Init or GoFight overwrites it.
    /// </summary>
    public static int s_NowFloor = 100;
    private int m_NowFloorNum;//当前点击的层数
    private int m_MaxFloorNum;//上次通关层数
    /// <summary>
    /// Live star clones created by Init; Init destroys and clears them before it builds the next
    /// set.
    /// </summary>
    private List<GameObject> m_starlist = new List<GameObject>(); 
    private tbl_towers_info m_tblTowerInfo;
    private GameObject mGo_StarBG;
    private GameObject mGo_Star;
    private GameObject mGo_StarGroup;
    /// <summary>
    /// Background bubbles built by CreateStarBg; Init destroys the old ones, skipping null slots,
    /// before it replaces the array with a new two-element one.
    /// </summary>
    private GameObject[] starbgs = new GameObject[3];
    private UILabel mLab_Condition1;
    private UILabel mLab_Condition2;
    private UILabel mLab_Condition3;
    private UIButton mBtn_StarBox;
    private UIButton mBtn_RankingList;
    private UIButton mBtn_Help;
    private UIButton mBtn_Close;
    private UIButton mBtn_Reset;
    private UIButton mBtn_AutoSweep;
    private UIButton mBtn_SetTeam;
    private GameObject mGo_Start;
    private UISprite mSpr_Slider;
    private UILabel[] mLabs_Floors;
    private GameObject[] mGos_FlagSpr;
    private UILabel m_labTitle;
    private UILabel m_LabRecetNum;
    private UILabel m_LabStartLv;


    private void Awake()
    {
        // All child paths are fixed, so renaming any node in the prefab makes Find return null and
        // the GetComponent call throw here.
        m_labTitle = transform.Find("xingshuxinxi/wuxianhuilang_lbl").GetComponent<UILabel>();
        transform.Find("xingshuxinxi/wuxianhuilang_sz").gameObject.SetActive(false);
        mGo_StarGroup = transform.Find("xingshuxinxi/star").gameObject;
        mGo_Star = mGo_StarGroup.transform.FindChild("star_pic").gameObject;
        // The star and its background act only as templates for Init and CreateStarBg to clone, so
        // the visible star template is hidden.
        mGo_Star.SetActive(false);
        mGo_StarBG = mGo_StarGroup.transform.FindChild("star_bg_pic").gameObject;
        mLab_Condition1 = transform.Find("xingshuxinxi/tongguantiaojian_lbl1").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(mLab_Condition1, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        mLab_Condition2 = transform.Find("xingshuxinxi/tongguantiaojian_lbl2").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(mLab_Condition2, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        mLab_Condition3 = transform.Find("xingshuxinxi/tongguantiaojian_lbl3").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(mLab_Condition3, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        mBtn_StarBox = transform.Find("3xingbaoxiang/3xingbaoxiang_btn").GetComponent<UIButton>();
        mBtn_RankingList = transform.Find("paihang/paihang_btn").GetComponent<UIButton>();
        mBtn_Help = transform.Find("des/des_btn").GetComponent<UIButton>();
        mBtn_Close = transform.Find("fanhui/liaolifanhui").GetComponent<UIButton>();
        mBtn_Reset = transform.Find("chongzhi_but/congzhi").GetComponent<UIButton>();
        mBtn_AutoSweep = transform.Find("arouseone/arouseone_btn").GetComponent<UIButton>();
        mBtn_SetTeam = transform.Find("arouseten/arouseten_btn").GetComponent<UIButton>();
        mGo_Start = transform.Find("jiantou").gameObject;
        // The arrow sprite becomes clickable at runtime: its collider takes the sprite's width and
        // height with zero depth, so clicks hit the whole sprite area.
        mGo_Start.AddComponent<BoxCollider>().size = new Vector3(mGo_Start.GetComponent<UISprite>().width, mGo_Start.GetComponent<UISprite>().height, 0);
        mGo_Start.AddComponent<UIButton>();
        // The tween swings the arrow back and forth between x 298 and 310 while keeping its
        // current y, because the PingPong style reverses at each end.
        mGo_Start.AddComponent<TweenPosition>();
        mGo_Start.GetComponent<TweenPosition>().from.x = 298;
        mGo_Start.GetComponent<TweenPosition>().from.y = mGo_Start.transform.localPosition.y;
        mGo_Start.GetComponent<TweenPosition>().to.x = 310;
        mGo_Start.GetComponent<TweenPosition>().to.y = mGo_Start.transform.localPosition.y;
        mGo_Start.GetComponent<TweenPosition>().setStyle = UITweener.Style.PingPong;
        mSpr_Slider = transform.Find("jindutitao/progressbar").GetComponent<UISprite>();
        // Three floor labels along the progress bar; Init fills them with the first, middle and
        // last floor of the current five-floor group.
        mLabs_Floors = new UILabel[3]
        {
            transform.Find("jindutitao/tongguantiaojian_lbl1").GetComponent<UILabel>(),
            transform.Find("jindutitao/tongguantiaojian_lbl2").GetComponent<UILabel>(),
            transform.Find("jindutitao/tongguantiaojian_lbl3").GetComponent<UILabel>()
        };

        // Element 0 is hidden once progress passes halfway, while element 1 stays visible in both
        // cases.
        mGos_FlagSpr = new GameObject[2]
        {
            transform.Find("jindutitao/xiaolan").gameObject,
            transform.Find("jindutitao/dahong").gameObject
        };
        // Each handler takes the clicked GameObject, which lets Reset call itself with null after
        // a purchase.
        UIEventListener.Get(mBtn_StarBox.gameObject).onClick = StarBox;
        UIEventListener.Get(mBtn_RankingList.gameObject).onClick = RankingList;
        UIEventListener.Get(mBtn_Help.gameObject).onClick = Help;
        UIEventListener.Get(mBtn_Close.gameObject).onClick = Close;
        UIEventListener.Get(mBtn_Reset.gameObject).onClick = Reset;
        UIEventListener.Get(mBtn_AutoSweep.gameObject).onClick = Sweep;
        UIEventListener.Get(mBtn_SetTeam.gameObject).onClick = SetTeam;
        UIEventListener.Get(mGo_Start).onClick = GoFight;
        // Passes the anchors of the corner groups so they are positioned for the current screen
        // relative to this panel.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
        {
            mBtn_Close.transform.parent.GetComponent<UIAnchor>(),
            transform.Find("paihang").GetComponent<UIAnchor>(),
            transform.Find("3xingbaoxiang").GetComponent<UIAnchor>(),
            transform.Find("des").GetComponent<UIAnchor>(),
            transform.Find("chongzhi_but").GetComponent<UIAnchor>(),
            transform.Find("arouseone").GetComponent<UIAnchor>(),
            transform.Find("arouseten").GetComponent<UIAnchor>(),
            transform.Find("xingshuxinxi").GetComponent<UIAnchor>(),
            transform.Find("jindutitao").GetComponent<UIAnchor>()
        }, gameObject);
        m_LabRecetNum = transform.Find("chongzhi_but/chongzhicishu").GetComponent<UILabel>();
        m_LabStartLv = transform.Find("tuijiandengji").GetComponent<UILabel>();

    }

    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// 气泡背景
    /// </summary>
    private GameObject[] CreateStarBg()
    {
        // Two bubbles are built for stars two and three; star one sits on the template position
        // itself.
        GameObject[] a = new GameObject[ 2 ];
        for ( int i = 1; i < 3; i++ )
        {
            GameObject go = Instantiate( mGo_StarBG ) as GameObject;
            go.transform.parent = mGo_StarGroup.transform;
            Vector3 pos = mGo_StarGroup.transform.FindChild( "star_pos" ).localPosition;
            go.transform.localScale = new Vector3( 1, 1, 1 );
            // Bubbles are spaced by the gap between the template star and the star_pos marker;
            // with the star at x 0 and star_pos at x 50, bubble 1 lands at 50 and bubble 2 at 100,
            // both at star_pos's y and z.
            go.transform.localPosition = new Vector3( i * ( pos.x - mGo_Star.transform.localPosition.x ) + mGo_Star.transform.localPosition.x, pos.y, pos.z );
            a[ i - 1 ] = go;
        }
        return a;
    }
    /// <summary>
    /// Builds the three bullet-prefixed condition lines for a floor ID, one per star.
    /// </summary>
    public static List<string> FindParamByID( int id )
    {
        tbl_towers_info a = GameData.FindTowersInfo( id );
        List<string> list = new List<string>();
        // A one-element parameter array is plain text; a longer one is a format string filled with
        // element 1 of the matching star requirement.
        if ( a.Param1.Length == 1 )
        {
            list.Add( "·" + a.Param1[ 0 ] );
        }
        else
        {
            string str = a.Param1[0];
            list.Add("·"+string.Format(str, a.GetStar1[1]));
        }
        if ( a.Param2.Length == 1 )
        {
            list.Add( "·" + a.Param2[ 0 ] );
        }
        else
        {
            string str = a.Param2[ 0 ];
            list.Add( "·" + string.Format(str, a.GetStar2[1]) );
        }
        if ( a.Param3.Length == 1 )
        {
            list.Add( "·" + a.Param3[ 0 ] );
        }
        else
        {
            string str = a.Param3[0];
            list.Add("·" + string.Format(str, a.GetStar3[1]));

        }
        return list;
    }
    /// <summary>
    /// Rebuilds every floor-dependent widget; FloorID may be a floor ID or one of 0 and 1,
    /// isGoNextFloor means the player is moving to an uncleared floor, and isMaxFloor marks the
    /// last floor.
    /// </summary>
    public void Init(int FloorID, bool isGoNextFloor = false, bool isMaxFloor = false )
    {
        // On the last floor the start arrow, level hint and tap prompt are hidden, and nothing in
        // Init turns them back on.
        if(isMaxFloor){
            mGo_Start.gameObject.SetActive(false);
            m_LabStartLv.gameObject.SetActive(false);
            transform.Find("dianjitiaozha_lbl").gameObject.SetActive(false);
        }
        // Old stars and bubbles are destroyed first so repeated Init calls don't stack clones
        // under the star group.
        for ( int i = 0; i < m_starlist.Count; i++ )
        {
            Destroy( m_starlist[ i ] );
        }
        for ( int i = 0; i < starbgs.Length; i++ )
        {
            if ( starbgs[ i ] )
            {
                Destroy( starbgs[ i ] );
            }
        }
        m_starlist.Clear();
        List<tbl_towers_info> informations = GameDataBase.GetData<tbl_towers_info>();
        // 0 and 1 both map to floor 1; any other value is read as an ID, so 300007 gives floor 7.
        if ( FloorID == 0 || FloorID == 1 || FloorID == 300000 ) //从游戏直接进塔层或者刚通关第一层
        {
            m_NowFloorNum = 1;
        }
        else
        {
            m_NowFloorNum = FloorID - 300000;
        }
        // Updating the shared floor here keeps the static checks and the sweep handler in step
        // with what is shown.
        s_NowFloor = m_NowFloorNum;
        // A stored best of 0 means nothing is cleared yet, so the best floor is treated as 1.
        if ( PlayerData.MaxTowerLayer == 0 )
        {
            m_MaxFloorNum = 1;
        }
        else
        {
            m_MaxFloorNum = PlayerData.MaxTowerLayer - 300000;
        }
        m_tblTowerInfo = GameData.FindTowersInfo( m_NowFloorNum + 300000 );
        m_labTitle.text = string.Format( GameData.GetLocalText( "UI_EchoChromeMain", "TowerTag" ), m_NowFloorNum );
        starbgs = CreateStarBg();

        // Floors below the best floor, or the best floor once it has three stars, show three
        // stars; a fresh next floor shows none; otherwise the best star count recorded for the
        // player is used.
        int nstarnum;
        if (m_NowFloorNum < m_MaxFloorNum)
        {
            nstarnum = 3;
        }
        else if (m_NowFloorNum == m_MaxFloorNum && PlayerData.MaxTowerStar == 3)
        {
            nstarnum = 3;
        }
        else if (isGoNextFloor == true)
        {
            nstarnum = 0;
        }
        else
        {
            nstarnum = PlayerData.MaxTowerStar;
        }

        // Each star clones the hidden template and is activated so the clone is visible.
        for ( int i = 0; i < nstarnum; i++ )
        {
            GameObject go = Instantiate( mGo_Star ) as GameObject;
            go.transform.parent = mGo_StarGroup.transform;
            go.transform.localScale = new Vector3( 1, 1, 1 );
            go.gameObject.SetActive( true );
            m_starlist.Add( go );
            // Star one takes the template position and stars two and three take the positions of
            // the bubbles, which keeps each star over its background.
            if ( i == 0 )
            {
                go.transform.localPosition = mGo_Star.transform.localPosition;
            }
            else
            {
                go.transform.localPosition = starbgs[ i-1 ].transform.localPosition;
            }
        }
        UILabel[] labs = new UILabel[ 3 ]
        {
            mLab_Condition1,
            mLab_Condition2,
            mLab_Condition3
        };
        for ( int i = 0; i < labs.Length; i++ )
        {
            // Labels and lines share indices, so label i shows condition i; the lookup is repeated
            // for each label.
            labs[ i ].text = FindParamByID( m_NowFloorNum + 300000 )[ i ];
        }
        // Groups are five floors wide and 1-based: floors 1 to 5 form group 1, and floor 10 is in
        // group 2 while floor 11 starts group 3.
        int nFloorGroup = CalculFloorGroup( m_NowFloorNum );
        // For group 3 the labels read floors 11, 13 and 15.
        int[] nFloors = new int[ 3 ] { nFloorGroup * 5 - 4, nFloorGroup * 5 - 2, nFloorGroup * 5 };
        for ( int i = 0; i < mLabs_Floors.Length; i++ )
        {
            mLabs_Floors[ i ].text = string.Format(GameData.GetLocalText("UI_AutoSweep", "TowerLevel"), nFloors[ i ] );
        }
        // Position inside the group maps to 0 to 1 in quarters; in group 3, floor 11 gives 0,
        // floor 13 gives 0.5 (width 195) and floor 15 gives 1.0 (full 390).
        float ratio = (m_NowFloorNum - (nFloorGroup - 1) * 5 - 1) / 4.0f;
        int nWidth = (int)(ratio * 390);
        // The pivot is set to the left so changing the width grows the bar rightward from its
        // start.
        mSpr_Slider.pivot = UIWidget.Pivot.Left;
        mSpr_Slider.width = nWidth;
        // At exactly 0.5, the middle floor, both flags stay shown; from the fourth floor of a
        // group on, flag 0 is hidden.
        if ( ratio > 0.5 )
        {
            mGos_FlagSpr[ 0 ].SetActive( false );
            mGos_FlagSpr[ 1 ].SetActive( true );
        }
        else
        {
            mGos_FlagSpr[ 0 ].SetActive( true );
            mGos_FlagSpr[ 1 ].SetActive( true );
        }
        // With no resets used, the label shows 1 minus 0, which is 1 free reset left.
        if (PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime) == 0)
        {
            m_LabRecetNum.text = GameData.GetLocalText("UI_EchoChromeMain", "LeftTimes") +
                                 (1 -
                                  PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime));
        }
        else
        {
            // After resets, the remaining count is purchased resets plus the free one minus resets
            // used, so 2 bought and 2 used shows 1.
            m_LabRecetNum.text = GameData.GetLocalText("UI_EchoChromeMain", "LeftTimes") + (PlayerData.GetVipCountByKey((int)VipConfigType.BuyTower) + 1- PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime));
        }
        // Element 1 of the stage's unlock data is the level required to enter; the stage's
        // recommended level is shown once the player meets it.
        int unlockLv = StageWrapper.FindStage(s_NowFloor + 300000).Unlock2[1];
        int nTeamLv = StageWrapper.FindStage ( s_NowFloor + 300000 ).RecLv;
        if ( PlayerData.GetPlayerLv () < unlockLv )
        {
            m_LabStartLv.text = GameData.GetLocalText ( "UI_EchoChromeMain", "MinChallangeLv" ) + unlockLv;
        }
        else
        {
            m_LabStartLv.text = GameData.GetLocalText ( "UI_EchoChromeMain", "BestLv" )  + nTeamLv;
        }
    }
    /// <summary>
    /// 计算该层属于哪组层
    /// </summary>
    /// <param name="floorNum">传入层数</param>
    /// <returns>返回层数所属组数</returns>
    private int CalculFloorGroup( int floorNum )
    {
        // Exact multiples of five belong to their own group, so 10 gives 2; any remainder rounds
        // up, so 11 gives 3.
        if ( floorNum % 5 == 0 )
        {
            return floorNum / 5;
        }
        else
        {
            return ( floorNum / 5 ) + 1;
        }
    }
    /// <summary>
    /// 自动通关消息
    /// </summary>
    private void SendTowerSweepMsg()
    {
        // Sweeping is only sent for floors below the best floor, or the best floor itself once it
        // has three stars; otherwise the max-level tip shows.
        if ( ( s_NowFloor + 300000 ) < PlayerData.MaxTowerLayer || ( ( s_NowFloor + 300000 ) == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar == 3 ) )
        {
            // The target floor comes from the sweep dialog's static input rather than from this
            // screen.
            int layer = UI_EchoChromeSweep.s_InputLayerNum;
            HttpCmd msg = HttpCmd.CmdTowerseckill( layer + 300000 );
            // The request runs on the UI manager's coroutine host, while the result screen loads
            // on this component.
            UIManager.GetCoroutineHost().StartCoroutine( HttpBase.SendMsg( msg, ( ret, strJson ) =>
            {
                Debug.Log( "TowerSweepLoot: " + strJson );
                if ( ret == HttpResult.Success )
                {
                    var result = GameJson.ToObject<PELVATIA_TowerSweepLoot>( strJson );
                    if ( result.rt == (int)HttpResult.Success )
                    {
                        StartCoroutine( UICommon.LoadUIRes( UI_AutoSweep.GetResName(), () =>
                        {
                            var AutoSweep = UIManager.GetUIAutoSweep();
                            AutoSweep.CreateItems( result.Loots );
                            PlayerData.UpdateItemChange( result.ItemChange, strJson );
                            // If the sweep did not pass the target, the current layer is the one
                            // below it; otherwise it is the target itself.
                            if ( UI_EchoChromeSweep.s_IsSweepPass == false )
                            {
                                PlayerData.CurTowerLayer = layer + 300000 - 1;
                            }
                            else
                            {
                                PlayerData.CurTowerLayer = layer + 300000;
                            }
                            // Reaching or passing the best layer with three stars moves to the
                            // next floor, unless the last floor is reached, which calls Init with
                            // isMaxFloor; without three stars the same floor is shown again so it
                            // can be finished.
                            if ( PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer )
                            {
                                if ( PlayerData.MaxTowerStar == 3 )
                                {
                                    if ( PlayerData.CurTowerLayer >= ( 300000 + GameConfig.maxTowerLv ) )
                                    {
                                        Init( PlayerData.CurTowerLayer, false, true );
                                    }
                                    else
                                    {
                                        Init ( PlayerData.CurTowerLayer + 1, true , false );
                                    }
                                }
                                else
                                {
                                    Init( PlayerData.CurTowerLayer, false, false );
                                }
                            }
                            else
                            {
                                // Still below the best layer, the floor after the swept one is
                                // shown with the default flags.
                                Init( PlayerData.CurTowerLayer + 1 );
                            }
                            // The loot popup opens after Init, so the floor screen behind it is
                            // refreshed first.
                            NGuiHelper.NGuiPopup( UIManager.GetUIAutoSweep().gameObject, () =>
                            {
                                AutoSweep.StartCoroutine( AutoSweep.PlayAnim( () => { } ) );
                            } );
                        }, null ) );
                    }
                    else
                    {
                        // A server reply with a failing rt code reuses the max-level tip.
                        UI_Tips.MessageHint( gameObject, GameData.GetLocalText( "UI_EchoChromeMain", "TowerLevelMax" ) );
                        Debug.Log( ret );
                    }
                }
            } ) );
        }
        else
        {
            UI_Tips.MessageHint( gameObject, GameData.GetLocalText( "UI_EchoChromeMain", "TowerLevelMax" ) );
        }
    }
    private void returnBack()
    {
        // Both the close button and the escape key go back to the home screen through this method.
        Battle_Manager.OpenHome();
    }
    /// <summary>
    /// 是否能重置
    /// </summary>
    public static bool IsCanReset()
    {
        // Resetting is possible while no reset has been used or while resets used equal resets
        // bought, and only above floor 1; this mirrors the first branch of Reset.
        if ( PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime) == 0 || PlayerData.GetVipCountByKey((int)VipConfigType.BuyTower) == PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime))
        {
            if ( s_NowFloor > 1 )
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否能自动打
    /// </summary>
    public static bool IsCanSweep()
    {
        // Same test as the Sweep handler: the last floor can never be swept even with three stars.
        if ( ( s_NowFloor + 300000 ) < PlayerData.MaxTowerLayer || ( s_NowFloor != GameConfig.maxTowerLv && ( s_NowFloor + 300000 ) == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar == 3 ) )
        {
            return true;
        }
        return false;
    }
    void Update()
    {
        // The escape callback is set again each frame so the back key keeps calling returnBack
        // while this screen is alive.
        UIManager.SetEscapeCallback<UI_EchoChromeMain>( returnBack );
    }
    /// <summary>
    /// 探索
    /// </summary>
    private void GoFight( GameObject go )
    {
        // The shown floor is copied into the shared value first because the tower stage entered
        // next is looked up from it.
        s_NowFloor = m_NowFloorNum;
        int unlockLv = StageWrapper.FindStage(s_NowFloor + 300000).Unlock2[1];
        // Below the required level the loading screen is not opened and a tip shows that level
        // instead.
        if ( PlayerData.GetPlayerLv () >= unlockLv )
        {
            UIManager.GetCoroutineHost().StartCoroutine( UICommon.LoadUIRes( UI_EchoChromeLoading.GetResName(), () =>
            {
                UIManager.GetEchoChromeLoading ().Init ();
                StageWrapper.StageEnterTower();
            }, null ) );
        }
        else
        {
            UI_Tips.MessageHint( gameObject, GameData.GetLocalText ( "UI_EchoChromeMain", "MinChallangeLv" ) + unlockLv );
        }
    }
    /// <summary>
    /// 重置当前层
    /// </summary>
    private void Reset( GameObject go )
    {
        // Floor 1 has nothing to reset, so only a tip is shown.
        if ( s_NowFloor <= 1 )
        {
            UI_Tips.MessageHint( gameObject, GameData.GetLocalText( "UI_EchoChromeMain", "FloorOneTips" ) );
            return;
        }
        // A free or already-paid reset is available: confirm, send the reset, then on success
        // count it, clear the current layer and reload the tower battle scene.
        if ( PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime) == 0 || PlayerData.GetVipCountByKey((int)VipConfigType.BuyTower) == PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime))
        {
            IEnumerator co = UICommon.LoadUIRes( UI_ConfirmDialogModel1.GetResName(), () =>
            {
                UIManager.GetConfirmDialogModel1().InitUI( GameData.GetLocalText( "UI_EchoChromeMain", "ResetTowerLv" ), GameData.GetLocalText( "UI_EchoChromeMain", "ResetTowerContent" ), GameData.GetLocalText( "UI_PvPDailyReward", "Confirm" ), () =>
                {
                    HttpCmd msg2 = HttpCmd.CmdResetTower();
                    StartCoroutine( HttpBase.SendMsg( msg2, ( ret, strJson ) =>
                    {
                        Debug.Log( "ResetTowerstrJson:" + strJson );
                        if ( ret == HttpResult.Success )
                        {
                            var result = GameJson.ToObject<PELVATIA_TowerRecet>( strJson );
                            if ( result.rt == (int)HttpResult.Success )
                            {
                                PlayerData.AddVipCountByKey((int)VipConfigType.BuyTowerResetTime);
                                PlayerData.CurTowerLayer = 0;
                                tbl_StageInfo thisStage = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
                                // The tower scene name is the stage's battle map with a "_tower"
                                // suffix.
                                string battleMap = thisStage.BattleMap + "_tower";
                                StageWrapper.LoadBattleScene(battleMap, false);
                            }
                            else
                            {
                                Debug.Log( "Lack Times" );
                            }
                        }
                    } ) );
                }, null );

            }, null );
            StartCoroutine( co );
        }
        else if ( PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime) != 0 && GameData.GetVipTimes(PlayerData.VipLevel,VipConfigType.BuyTowerTimes) > PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime) - 1)
        {
            int count= PlayerData.GetVipCountByKey((int)VipConfigType.BuyTower);
            int cost = GameData.GetCostByTypeAndTimes((int)VipConfigType.BuyTower,count+1 );
            IEnumerator co3 = UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), () =>
            {
                UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_EchoChromeMain", "ResetTowerLv"), string.Format( GameData.GetLocalText( "UI_EchoChromeMain", "BuyTimesContent" ),cost, count ), GameData.GetLocalText( "UI_Arena", "Buy" ), cost, CoinTypeInfo.diamond, () =>
                {
                    // The diamond balance is checked when the player confirms, and a recharge
                    // prompt replaces the purchase if it falls short.
                    if (cost > PlayerData.Diamond)
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI ( null );
                        return;
                    }
                    HttpCmd msg = HttpCmd.CmdBuyItem((int)VipConfigType.BuyTower);
                    StartCoroutine(HttpBase.SendMsg(msg, (ret, strJson) =>
                    {
                        Debug.Log("BuyResetTowerstrJson:" + strJson);
                        if (ret == HttpResult.Success)
                        {
                            var result = GameJson.ToObject<PELVATIA_BuyTowerResetTime>(strJson);
                            if (result.rt == (int)HttpResult.Success)
                            {
                                PlayerData.AddVipCountByKey((int)VipConfigType.BuyTower);
                                PlayerData.UpdateItemChange(result.ItemChange, strJson);
                                m_LabRecetNum.text = GameData.GetLocalText("UI_EchoChromeMain", "LeftTimes") + (PlayerData.GetVipCountByKey((int)VipConfigType.BuyTower) + 1 - PlayerData.GetVipCountByKey((int)VipConfigType.BuyTowerResetTime));
                                // After a purchase the counters have changed, so Reset runs again
                                // and repeats the checks to pick the next step.
                                Reset(null);
                            }
                            else
                            {
                                Debug.Log("Failed");
                            }
                        }
                    }));

                }, null);

            }, null);
            StartCoroutine(co3);
        }
        else if ( PlayerData.VipLevel < 9 )
        {
            Debug.Log( "Lack Times" );
            UI_Tips.MessageHint ( gameObject, GameData.GetLocalText ( "UI_EchoChromeMain", "NeedVipLvUp" ) );
        }
        else
        {
            UI_Tips.MessageHint( gameObject, GameData.GetLocalText( "UI_EchoChromeMain", "TimesMax" ) );
        }
    }
    /// <summary>
    /// 回声编队
    /// </summary>
    public void SetTeam( GameObject go )
    {
        StartCoroutine( UICommon.LoadUIRes( UI_Formation_HeroList.GetResName(), () =>
        {
            // This screen is recorded as the last UI before it is destroyed, and the origin is
            // marked as this tower, so leaving the formation screen can return here.
            UIManager.AddLastUI<UI_EchoChromeMain>();
            UIManager.DestroyEchoChromeMain();
            UI_SkipComboSkill.s_FromType = FromType.EchoChrome;
            UI_Formation_HeroList m_Formation = UIManager.GetFormationHeroList();
            m_Formation.ShowFormation( () =>
            {
                m_Formation.SetFormation( Formation_HeroList_OpenType.HeroList );
                m_Formation.SetScrollViewDepth();
            } );
        }, null ) );
    }
    /// <summary>
    /// 排行榜
    /// </summary>
    private void RankingList( GameObject go )
    {
        StartCoroutine( UICommon.LoadUIRes( UI_EchoChromeRankingList.GetResName(), () =>
        {
            UIManager.GetEchoChromeRankingList().Init();
        }, null ) );
    }
    /// <summary>
    /// 三星宝箱
    /// </summary>
    private void StarBox( GameObject go )
    {
        StartCoroutine( UICommon.LoadUIRes( UI_StarBox.GetResName(), () =>
        {
            var starBox = UIManager.GetStarBox();
            // With no floor cleared the star box opens at ID 300001, which is floor 1.
            if ( PlayerData.MaxTowerLayer != 0 )
            {
                starBox.InitItemInfo( PlayerData.MaxTowerLayer );
            }
            else
            {
                starBox.InitItemInfo ( 300001 );
            }
        }, null ) );
    }
    /// <summary>
    /// 描述
    /// </summary>
    private void Help( GameObject go )
    {
        StartCoroutine( UICommon.LoadUIRes( UI_GameIntroduction.GetResName(), () =>
        {
            UI_GameIntroduction introduction = UIManager.GetGameIntroduction();
            introduction.InitData( "UI_EchoChromeMain" );
            NGuiHelper.NGuiPopup( introduction.gameObject );
        }, null ) );

    }
    /// <summary>
    /// 自动通关
    /// </summary>
    private void Sweep( GameObject go )
    {
        // Same rule as IsCanSweep; the sweep dialog calls SendTowerSweepMsg only when the player
        // confirms.
        if ( ( s_NowFloor + 300000 ) < PlayerData.MaxTowerLayer || ( ( s_NowFloor != GameConfig.maxTowerLv  && ( s_NowFloor + 300000 ) == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar == 3 ) ) )
        {
            StartCoroutine( UICommon.LoadUIRes( UI_EchoChromeSweep.GetResName(), () =>
            {
                UIManager.GetEchoChromeSweep().Init( () =>
                {
                    SendTowerSweepMsg();
                } );
            }, null ) );
        }
        else
        {
            UI_Tips.MessageHint( gameObject, GameData.GetLocalText( "UI_EchoChromeMain", "TowerLevelMax" ) );
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    private void Close( GameObject go )
    {
        returnBack();
    }
    /// <summary>
    /// 获取资源文件
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> name = new List<string>();
        name.Add( "EchoChrome/UI_EchoChromeMain" );
        // The loading screen's resources are listed together with this one's, so they load with it
        // before GoFight needs them.
        name.AddRange( UI_EchoChromeLoading.GetResName() );
        return name;
    }
}
