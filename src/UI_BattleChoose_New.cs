/*
 * Builds and runs the battle-selection screen: it sets up the panels, picks a starting world and
 * dungeon from quest and player state, then keeps difficulty buttons, chapter arrows, star-chest
 * boxes and event-bonus tips in step with the current StageWrapper dungeon. Awake wires everything
 * and chooses the start stage. Update polls StageWrapper.DungeonID and refreshes the view when
 * another script changes it. refreshDifficultyBtnSpr is the central refresh: it walks back to an
 * open dungeon, restores the dungeon remembered for the chosen difficulty, then redraws the map,
 * world items and text. Star-chest claims go to the server, and the boxes are rebuilt from the
 * returned flags.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;

public class UI_BattleChoose_New : MonoBehaviour
{

    /// <summary>
    /// The resource list covers this screen plus the level-2 map and the cloud layer; OnDestroy
    /// passes the same list to ReleaseAssetFromDict, so anything added here is released there too.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = new List<string>();
        res.Add("BattleChoose/UI_BattleChoose_New");
        res.AddRange(UI_BattleChooseLv2_New.GetResName());
        res.AddRange(UI_Cloud.GetResName());
        return res;
    }
    //------------------------------------------
    private GameObject     m_MapMove1;
    private GameObject     m_MapMove2;
    /// <summary>
    /// Remembers the last dungeon per difficulty, indexed by (int)Difficulty - 1; -1 means nothing
    /// stored, and refreshDifficultyBtnSpr only restores values of zero or more.
    /// </summary>
    private int[]          m_DungeonIDArr = new int[]{-1, -1, -1};
    private List<GameObject> m_WorldSelectBtnList = new List<GameObject>();
    private UI_BattleChooseLv2_New m_Lv2Handle;
    private GameObject m_SecondPanel;
    private GameObject m_ThirdPanel;
    /// <summary>
    /// Last dungeon ID this screen has drawn; Update compares it with StageWrapper.DungeonID to
    /// detect changes made elsewhere.
    /// </summary>
    private int m_CurDungeonID;
    private GameObject m_GoBoxs;
    private Transform  m_TranBoxPos1;
    private Transform  m_TranBoxPos2;
    private UISprite m_sprStarBar;
    private UILabel m_LabStarNum;
    /// <summary>
    /// Holds the three cloned chest boxes, so ClearStarBoxs can destroy them before each rebuild.
    /// </summary>
    private List<GameObject> m_StarBoxList = new List<GameObject>();
    private tbl_StarBoxInfo m_StarBoxInfo;
    /// <summary>
    /// Star count for m_CurDungeonID; refreshText sets it before CreatStarBoxs, because SetStarBox
    /// compares it against each chest's requirement.
    /// </summary>
    private int m_NowStarNum;
    private GameObject m_ActiveTip;
    /// <summary>
    /// Clones made by SetActiveTip, destroyed at the start of every call so tips never stack up.
    /// </summary>
    private List<GameObject>   m_ActivetipItems = new List<GameObject>();

    #region UI

    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){transform.FindChild ("biaoti").GetComponent<UIAnchor>(),transform.FindChild ("fanhui").GetComponent<UIAnchor>()}, this.gameObject);
        UIManager.CreateUIBg(-1, gameObject);
        m_SecondPanel = transform.FindChild ("secondPanel").gameObject;
        UIPanel panel = m_SecondPanel.GetComponent<UIPanel>();
        // Soft clipping keeps the level-2 map, which is parented here below, inside a 1050 x 413
        // window.
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.clipRange = new Vector4(0, 0, 1050, 413);
        m_SecondPanel.transform.FindChild ("frame_map").gameObject.SetActive(false);
        m_Lv2Handle = UIManager.GetBattleChooseUILv2New();
        m_Lv2Handle.transform.parent = m_SecondPanel.transform;
        m_Lv2Handle.transform.localScale = new Vector3(1, 1, 1);
        m_Lv2Handle.transform.localPosition = new Vector3(0, 0, 0);
        m_Lv2Handle.transform.FindChild("tex1").localPosition = new Vector3(0, 41,0);
        m_Lv2Handle.transform.FindChild("tex2").localPosition = new Vector3(0, 71, 0);
        // With its own UIPanel removed, the level-2 map's widgets are drawn by the second panel,
        // so they fall under its clipping.
        Destroy(m_Lv2Handle.GetComponent<UIPanel>());
        m_GoBoxs = transform.FindChild("xingshu/xiangzi").gameObject;
        m_GoBoxs.SetActive(false);
        m_sprStarBar = transform.FindChild("xingshu/bar1_pp").GetComponent<UISprite>();
        m_sprStarBar.pivot = UIWidget.Pivot.Left;
        m_LabStarNum = transform.FindChild("xing/fubenxingshuzhi_wenzi").GetComponent<UILabel>();
        m_TranBoxPos1 = transform.FindChild("xingshu/pos6");
        m_TranBoxPos2 = transform.FindChild("xingshu/pos5");
        m_ActiveTip = this.transform.FindChild("jianglitisheng").gameObject;
        m_ActiveTip.transform.FindChild("jaingli").gameObject.SetActive(false);
        m_ActiveTip.transform.FindChild("jinbibaoxiang_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;

        m_ActiveTip.SetActive(false);
        //返回按钮
        UIEventListener.Get(transform.FindChild("fanhui/btn_fanhui").gameObject).onClick = (obj) => {
            returnBack();
        };
        // The third panel is moved under a shared "UI Curtain" root, which is created from the
        // asset only if no object of that name exists yet.
        m_ThirdPanel = transform.FindChild ("thirdPanel").gameObject;
        GameObject root;
        if (GameObject.Find("UI Curtain") == null)
        {
            root = GameObject.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            root.name = "UI Curtain";
        }
        else
        {
            root = GameObject.Find("UI Curtain").gameObject;
        }
        // Because reparenting and ScreenAutoFit can move the panel, its world position is saved
        // first and restored afterwards.
        Vector3 tempPos = m_ThirdPanel.transform.position;
        m_ThirdPanel.transform.parent = root.transform;
        UICommon.ScreenAutoFit(m_ThirdPanel, true);
        m_ThirdPanel.transform.position = tempPos;
        m_MapMove1 = m_ThirdPanel.transform.FindChild("map_move1").gameObject;
        m_MapMove2 = this.transform.FindChild("map_move2").gameObject;
        // The jinying_kuang frame is moved from map_move1 into map_move2 and hidden;
        // refreshDifficultyBtnSpr shows it only for Hard.
        m_MapMove1.transform.FindChild("kuang/jinying_kuang").parent = m_MapMove2.transform;
        m_MapMove2.transform.FindChild("jinying_kuang").gameObject.SetActive(false);
        UICommon.SetLayerWithChild(m_ThirdPanel, 10);
        GameObject goMapStay2 = this.transform.FindChild("map_stay2").gameObject;
        goMapStay2.transform.FindChild("nandu_putong/biaoqian1/btn_putong_pressed").gameObject.SetActive(false);
        UIEventListener.Get(this.transform.FindChild("map_stay2/nandu_putong/biaoqian2/btn_putong").gameObject).onClick = (ret) =>
        {
            // Before the switch, the current dungeon is stored in the slot of the outgoing
            // difficulty, so returning to that difficulty later brings it back.
            m_DungeonIDArr[(int)StageWrapper.Difficulty - 1] = m_CurDungeonID;
            StageWrapper.Difficulty = HardLevel.Normal;
            refreshDifficultyBtnSpr();
        };
        GameObject goplayLevel = goMapStay2.transform.FindChild("nandu_putong").gameObject;
        goplayLevel.transform.FindChild("putong_icon").gameObject.SetActive(true);
        goplayLevel.transform.FindChild("jingying_icon").gameObject.SetActive(false);
        goplayLevel.transform.FindChild("shenyuan_icon").gameObject.SetActive(false);

        GameObject go = GameObject.Instantiate(goplayLevel) as GameObject;
        go.name = "nandu_jingying";
        go.transform.parent = goMapStay2.transform;
        Transform pos1 = goMapStay2.transform.FindChild("pos1");
        go.transform.localScale = pos1.localScale;
        go.transform.localPosition = pos1.localPosition;
        go.transform.FindChild("biaoqian1/btn_putong_pressed").gameObject.SetActive(false);
        go.transform.FindChild("text_putong").GetComponent<UILabel>().text = GameData.GetLocalText("UI_BattleChoose_New", "Elite");

        UIEventListener.Get(go.transform.FindChild("biaoqian2/btn_putong").gameObject).onClick = (ret) =>
        {
            m_DungeonIDArr[(int)StageWrapper.Difficulty - 1] = m_CurDungeonID;

            StageWrapper.Difficulty = HardLevel.Hard;

            // Kept so the dungeon can be put back if no elite dungeon is open in this world.
            int originDungdeonID = StageWrapper.DungeonID;

            //选择难度场景

            if (StageWrapper.WorldID%10 == 1)
            {
                // Only when WorldID % 10 is 1 does a failed search block the switch with a hint.
                // Otherwise refreshDifficultyBtnSpr runs anyway, and it falls back to Normal by
                // itself when nothing is open.
                if (getLastDungeon())
                {
                    refreshDifficultyBtnSpr();
                }
                else
                {
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_BattleChoose_New", "clickEliteErr1"));
                    StageWrapper.DungeonID = originDungdeonID;
                    StageWrapper.Difficulty = HardLevel.Normal;
                }
            }
            else
            {
                getLastDungeon();
                refreshDifficultyBtnSpr();
            }

        };
        go.transform.FindChild("putong_icon").gameObject.SetActive(false);
        go.transform.FindChild("jingying_icon").gameObject.SetActive(true);
        go.transform.FindChild("shenyuan_icon").gameObject.SetActive(false);
        UIEventListener.Get(m_MapMove1.transform.FindChild("kuang/shangyizhang/btn_shangyizhang").gameObject).onClick = (ret) =>
        {
            switchGameLv(false);
        };
        UIEventListener.Get(m_ThirdPanel.transform.FindChild("map_stay1/xiayizhang/btn_xiayizhang").gameObject).onClick = (ret) =>
        {
            switchGameLv(true);
        };
        UILabel lab = m_ThirdPanel.transform.FindChild("map_move1/kuang/guanqiabiaoti/text_guanqianbiaoti").GetComponent<UILabel>();
        lab.overflowMethod = UILabel.Overflow.ResizeFreely;
        List<tbl_TownInfo> townInfo = GameDataBase.GetData<tbl_TownInfo>();
        Debug.Log("townInfo.Count: "  + townInfo.Count);
        GameObject fakeLabGo = new GameObject();
        fakeLabGo.transform.localScale = new Vector3(1, 1, 1);
        fakeLabGo.transform.localPosition = new Vector3(1, -250, 0);
        UILabel fakeLab = fakeLabGo.AddComponent<UILabel>();
        fakeLab.SetDimensions(1, 1);
        
        // Seeded from StageWrapper before the branches below, which may overwrite both values.
        m_CurDungeonID = StageWrapper.DungeonID;

        //为了开放范围而设
        if (QuestWrapper.IsFirstAccept)
        {
            // A positive StageID on the main quest selects that exact stage; otherwise the quest's
            // town becomes the world and its last dungeon is chosen.
            if (QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).StageID > 0)
                StageWrapper.SetFullStageID(QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).StageID);
            else
            {
                StageWrapper.WorldID = QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).Town;
                getCurWorldLastDungeon();
            }
            QuestWrapper.IsFirstAccept = false;
        }
        else if (QuestWrapper.IsMission)
        {
            StageWrapper.SetFullStageID(PlayerData.LastStage);
            QuestWrapper.IsMission = false;
        }
        else if (PlayerData.LastStage >= 110101)
        {
            if (PlayerData.LastStage / 10000 == StageWrapper.WorldID)
            {
                StageWrapper.SetFullStageID(PlayerData.LastStage);
            }
            else
            {
                getCurWorldLastDungeon();
            }
        }
        else
        {
            //下面那个方法已经强制设置为世界最后一个场景
            getCurWorldLastDungeon();
        }

        //帮助客户端能在开放范围内

        if (StageWrapper.Difficulty > HardLevel.Hard)
        {
            StageWrapper.Difficulty = HardLevel.Normal;
        }
        // Runs the full refresh, which also validates that the chosen dungeon is open at this
        // difficulty.
        refreshDifficultyBtnSpr();
        UI_Cloud.CreateCloud(UseCloudMod.BattleChoose);
    }

    //延后一帧，把不是同一个对象不同脚本中调了就获取不到深度的修正了
    void Start()
    {
        UIManager.SetDepth(m_SecondPanel);
        // The tips are placed one depth above the second panel so they draw over the map.
        if (m_Lv2Handle.m_tip1) m_Lv2Handle.m_tip1.GetComponent<UIPanel>().depth = m_SecondPanel.GetComponent<UIPanel>().depth + 1;
        if (m_Lv2Handle.m_tip2) m_Lv2Handle.m_tip2.GetComponent<UIPanel>().depth = m_SecondPanel.GetComponent<UIPanel>().depth + 1;
        UIManager.SetDepth(m_MapMove2.transform.FindChild("jinying_kuang").gameObject);
        UIManager.SetDepth(m_ThirdPanel);
        UIManager.SetDepth(m_ActiveTip);
        // The cloud layer is placed one depth below the third panel, so it draws behind that
        // panel's content.
        UI_Cloud.SetParentAndDepth(m_ThirdPanel, m_ThirdPanel.GetComponent<UIPanel>().depth - 1);
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_ThirdPanel.transform, "Fonts/FZYHJT");
    }
    
    void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }

    void Update()
    {
        // Set every frame, so the escape key keeps returning from this screen even after another
        // UI has changed the callback.
        UIManager.SetEscapeCallback<UI_BattleChoose_New>(() => { returnBack(); });
        // Other scripts, such as the level-2 map when it moves, change StageWrapper.DungeonID
        // directly; polling here keeps the arrows and text in step.
        if (m_CurDungeonID != StageWrapper.DungeonID)
        {
            m_CurDungeonID = StageWrapper.DungeonID;
            refreshMoveBtnActive();
            refreshText();
        }
    }

    void OnDestroy()
    {
        // The third panel was moved under "UI Curtain" in Awake, so destroying this object no
        // longer takes it along; it has to be destroyed here.
        if (m_ThirdPanel != null)
        {
            Destroy(m_ThirdPanel);
        }
        UI_Cloud.DestroyCloud();
        UIManager.RemoveDict<UI_BattleChoose_New>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    #endregion

    #region method
    /// <summary>
    /// WorldID % 10 picks the town entry, and its Range (the highest dungeon number) becomes the
    /// current dungeon, in both StageWrapper and the local copy.
    /// </summary>
    void getCurWorldLastDungeon()
    {
        tbl_TownInfo townInfo = GameData.FindTownInfo(StageWrapper.WorldID%10);
        StageWrapper.DungeonID = townInfo.Range;
        m_CurDungeonID = StageWrapper.DungeonID;
    }
    /// <summary>
    /// Button i is filled from town i + 1, so the list order must follow town indexes starting at
    /// 1.
    /// </summary>
    void refreshWorldSelectItem()
    {
        for (int i = 0; i < m_WorldSelectBtnList.Count; ++i)
            refreshWorldSelectItem(m_WorldSelectBtnList[i], GameData.FindTownInfo(i + 1));

    }
    /// <summary>
    /// 创建副本详细界面
    /// </summary>
    public static void ChooseBattle()
    {
        // The level-3 resources are loaded first, and the callback returns early if that UI
        // already exists, so repeated taps do not open it twice.
        List<string> assetList = UI_BattleChooseLv3.GetResName();
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(assetList, () =>
        {
            
            if (UIManager.UIExist<UI_BattleChooseLv3>())
                return;

            // The stage comes from the level-2 map's static selection, and it is written to
            // StageWrapper before initInfo reads it.
            StageWrapper.StageID = UI_BattleChooseLv2_New.s_NowChooseID;
            UI_BattleChooseLv3 ui = UIManager.GetBattleChooseUILv3();
            ui.initInfo(StageWrapper.StageID, StageWrapper.Difficulty);
            NGuiHelper.NGuiPopup(ui.gameObject, ()=>{
                ui.ShowModel();
                ui.ShowFormation();
                
                //判断活动连续挑战系统
                ui.EnterContinuousFightError();
            });
        }));
    }
    void refreshWorldSelectItem(GameObject worldItem, tbl_TownInfo info)
    {
        worldItem.transform.FindChild("text_worldname").GetComponent<UILabel>().text = info.Name;
        worldItem.transform.FindChild("btn_worldname_pressed").gameObject.SetActive(false);
        worldItem.transform.FindChild("btn_worldname").GetComponent<UIButton>().enabled = false;
        worldItem.transform.FindChild("btn_worldname").GetComponent<BoxCollider>().enabled = false;
        if (info.Range != -1)
        {
            // The first stage of the town's first dungeon decides whether the button is greyed.
            // Example: Index 2, difficulty value 1 and RangeMin 5 give ((2 + 10) * 100 + 5) * 100
            // + 1 = 120501. Town index 1 is never greyed.
            if (info.Index > 1 && !StageWrapper.CheckStageIsOpen((int)((info.Index + (int)StageWrapper.Difficulty * 10) * 100 + info.RangeMin)* 100 + 1))
                worldItem.transform.FindChild("btn_worldname/Background").GetComponent<UIWidget>().color = new Color(0.3f, 0.3f, 0.3f);
            else
                worldItem.transform.FindChild("btn_worldname/Background").GetComponent<UIWidget>().color = new Color(1, 1, 1);
            // A Range of -1 marks a town with no dungeons yet: it gets a grey button, "(? - ?)"
            // and no click handler.
            worldItem.transform.FindChild("text_worldranger").GetComponent<UILabel>().text = "(" + info.RangeMin + " - " + info.Range +")";
            UIEventListener.Get(worldItem).onClick = (obj)=>{
                if (!StageWrapper.CheckStageIsOpen((info.Index * 100 + info.RangeMin) * 100 + 1 + (int)StageWrapper.Difficulty * 100000))
                {
                    return;
                }

                // Picking a world jumps to its first dungeon and rebuilds the level-2 map.
                StageWrapper.WorldID = info.Index;
                StageWrapper.DungeonID = info.RangeMin;             
                StartCoroutine(m_Lv2Handle.InitMap());
                refreshText();
            };
        }
        else
        {
            worldItem.transform.FindChild("btn_worldname/Background").GetComponent<UIWidget>().color = new Color(0.3f, 0.3f, 0.3f);
            worldItem.transform.FindChild("text_worldranger").GetComponent<UILabel>().text = "(? - ?)";
        }
        // Icon holds the atlas name at [0] and the sprite name at [1]; the atlas must already be
        // in the asset dictionary.
        UIAtlas atlas = UICommon.GetAssetFromDict("Icons/" + info.Icon[0]).GetComponent<UIAtlas>();
        worldItem.transform.FindChild("world_pic").GetComponent<UISprite>().atlas = atlas;
        worldItem.transform.FindChild("world_pic").GetComponent<UISprite>().spriteName = info.Icon[1];
    }
    /// <summary>
    /// A dungeon counts as open when it, or the dungeon 100 higher, exists and the first stage (ID
    /// * 100 + 1) of either one is open. isShowTips is passed on to the stage check.
    /// </summary>
    bool checkDungeonIsOpen(int dungeonID, bool isShowTips = false)
    {
        if (dungeonID % 1000 > GameConfig.maxWorldID)
            return false;
        if ((StageWrapper.FindDungeon(dungeonID) == null && StageWrapper.FindDungeon(dungeonID + 100) == null) || (!StageWrapper.CheckStageIsOpen(dungeonID * 100 + 1, isShowTips) && !StageWrapper.CheckStageIsOpen((dungeonID + 100) * 100 + 1, isShowTips)))
            return false;
        return true;
    }
    void refreshMoveBtnActive()
    {
        // The previous-chapter arrow is shown when a dungeon exists one below the current ID, or
        // 101 below it; the next arrow needs the next dungeon to be open, not just to exist.
        if ((StageWrapper.FindDungeon(m_CurDungeonID - 1) == null && StageWrapper.FindDungeon(m_CurDungeonID - 100 - 1) == null))
            m_MapMove1.transform.FindChild("kuang/shangyizhang").gameObject.SetActive(false);
        else
            m_MapMove1.transform.FindChild("kuang/shangyizhang").gameObject.SetActive(true);
        m_ThirdPanel.transform.FindChild("map_stay1/xiayizhang").gameObject.SetActive(checkDungeonIsOpen(m_CurDungeonID + 1));
    }
    void refreshDifficultyBtnSpr()
    {
        // If no open dungeon is found at the chosen difficulty, the starting dungeon is restored
        // and the search is run again at Normal.
        int originID = StageWrapper.DungeonID;
        if (!getLastDungeon())
        {
            StageWrapper.DungeonID = originID;
            StageWrapper.Difficulty = HardLevel.Normal;
            getLastDungeon();
        }
        // Both buttons are first reset to the plain sprite, and the selected one then copies the
        // sprite of its pressed Background child.
        transform.FindChild("map_stay2/nandu_putong/biaoqian2/btn_putong").GetComponent<UIButton>().normalSprite = "btn_putong@button";
        transform.FindChild("map_stay2/nandu_jingying/biaoqian2/btn_putong").GetComponent<UIButton>().normalSprite = "btn_putong@button";

        m_MapMove2.transform.FindChild("jinying_kuang").gameObject.SetActive(false);
        switch (StageWrapper.Difficulty)
        {
            case HardLevel.Normal:
                transform.FindChild("map_stay2/nandu_putong/biaoqian2/btn_putong").GetComponent<UIButton>().normalSprite = transform.FindChild("map_stay2/nandu_putong/biaoqian1/btn_putong_pressed/Background").GetComponent<UISprite>().spriteName;
                break;
            case HardLevel.Hard:
                transform.FindChild("map_stay2/nandu_jingying/biaoqian2/btn_putong").GetComponent<UIButton>().normalSprite = transform.FindChild("map_stay2/nandu_jingying/biaoqian1/btn_putong_pressed/Background").GetComponent<UISprite>().spriteName;
                m_MapMove2.transform.FindChild("jinying_kuang").gameObject.SetActive(true);
                break;
            // The Hell case looks up a nandu_shenyuan group, which Awake does not create.
            case HardLevel.Hell:
                transform.FindChild("map_stay2/nandu_shenyuan/biaoqian2/btn_putong").GetComponent<UIButton>().normalSprite = transform.FindChild("map_stay2/nandu_shenyuan/biaoqian1/btn_putong_pressed/Background").GetComponent<UISprite>().spriteName;
                break;
        }
        // The remembered dungeon for this difficulty overrides what getLastDungeon chose. WorldID
        // is derived as the ID / 100, so 1205 gives world 12.
        if (m_DungeonIDArr[(int)StageWrapper.Difficulty - 1] >= 0)
        {
            StageWrapper.DungeonID = m_DungeonIDArr[(int)StageWrapper.Difficulty - 1];
            StageWrapper.WorldID = m_DungeonIDArr[(int)StageWrapper.Difficulty - 1] / 100;
        }
        
        // Everything below reads StageWrapper, so these calls must come after the dungeon and
        // world are settled above.
        StartCoroutine(m_Lv2Handle.InitMap());
        refreshMoveBtnActive();
        refreshWorldSelectItem();
        refreshText();

    }
    /// <summary>
    /// Steps DungeonID down one at a time until checkDungeonIsOpen passes. If it reaches a dungeon
    /// whose ID ends in 01 first, it sets Normal and returns false, leaving DungeonID at that
    /// point, so callers restore it. When the number drops below the current town's RangeMin,
    /// WorldID goes down by one.
    /// </summary>
    bool getLastDungeon(bool isShowTips = false)
    {
        List<tbl_TownInfo> townInfo = GameDataBase.GetData<tbl_TownInfo>();
        m_CurDungeonID = StageWrapper.DungeonID;
        while (!checkDungeonIsOpen(m_CurDungeonID, isShowTips))
        {
            if (StageWrapper.DungeonID % 100 == 1)
            {
                StageWrapper.Difficulty = HardLevel.Normal;
                return false;
            }
            StageWrapper.DungeonID--;
            // townInfo is indexed by WorldID % 10 - 1, so the table must be ordered by town index
            // starting at 1.
            if (townInfo[StageWrapper.WorldID % 10 - 1].RangeMin > StageWrapper.DungeonID % 100)
            {
                StageWrapper.WorldID--;
            }
            m_CurDungeonID = StageWrapper.DungeonID;
        }
        Debug.Log("m_CurDungeonID: " + m_CurDungeonID);
        return true;
        
    }
    /// <summary>
    /// Slides both map halves, the second panel and the cloud to the right or left over 0.1 s. The
    /// level-2 map's right state is set before the left-hand slide, and after the right-hand one.
    /// </summary>
    void moveMap(bool isRight)
    {
        if (isRight)
        {
            iAction.AddAction(m_MapMove1, new ActionMoveTo(0.1f, new Vector3(248, m_MapMove1.transform.localPosition.y, 0)));
            iAction.AddAction(m_MapMove2, new ActionMoveTo(0.1f, new Vector3(240, m_MapMove2.transform.localPosition.y, 0)));
            iAction.AddAction(m_SecondPanel, new ActionMoveTo(0.1f, new Vector3(245, m_SecondPanel.transform.localPosition.y, 0)));
            iAction.AddAction(UI_Cloud.Cloud(), new ActionMoveTo(0.1f, new Vector3(264, UI_Cloud.Cloud().transform.localPosition.y, 0)));
            m_Lv2Handle.SetRightState(true);
            m_Lv2Handle.DestroyDialog();
        }
        else
        {
            m_Lv2Handle.SetRightState(false);
            iAction.AddAction(m_MapMove1, new ActionMoveTo(0.1f, new Vector3(5, m_MapMove1.transform.localPosition.y, 0)));
            iAction.AddAction(m_MapMove2, new ActionMoveTo(0.1f, new Vector3(0, m_MapMove2.transform.localPosition.y, 0)));
            iAction.AddAction(m_SecondPanel, new ActionMoveTo(0.1f, new Vector3(-2, m_SecondPanel.transform.localPosition.y, 0)));
            iAction.AddAction(UI_Cloud.Cloud(), new ActionMoveTo(0.1f, new Vector3(17, UI_Cloud.Cloud().transform.localPosition.y, 0)));
            m_Lv2Handle.DestroyDialog();
        }
    }
    /// <summary>
    /// The level-2 map moves and updates StageWrapper itself. Update then catches the new dungeon
    /// ID on the next frame and refreshes the arrows.
    /// </summary>
    void switchGameLv(bool isNext)
    {
        m_Lv2Handle.MoveMap(isNext);
        refreshText();
        m_Lv2Handle.HideModel(true);
    }
    void refreshText()
    {
        m_NowStarNum = StageWrapper.GetStarNumsByDungeonID(m_CurDungeonID);
        CreatStarBoxs(m_CurDungeonID);
        m_MapMove1.transform.FindChild("kuang/guanqiabiaoti/text_guanqianbiaoti").GetComponent<UILabel>().text = StageWrapper.GetDungeonInfo().Name;
        m_LabStarNum.text = "X" + m_NowStarNum.ToString();
        int fullNum = m_StarBoxInfo.ChestStar[2];

        // The bar fills against the third chest's requirement. Example: 12 of 24 stars gives 0.5,
        // so the width is 296 * 0.5 = 148.
        float sprLength = (float)m_NowStarNum / (float)fullNum;
        NGuiHelper.SetSpriteWidth(m_sprStarBar, 296 * sprLength, 2);
        tbl_TownInfo townInfo = StageWrapper.FindTownInfo(StageWrapper.WorldID);
        
        transform.FindChild("biaoti/text_biaot").GetComponent<UILabel>().text = townInfo.Name;
        UIAtlas atlas = UICommon.GetAssetFromDict("Icons/" + townInfo.Icon[0]).GetComponent<UIAtlas>();
        transform.FindChild("biaoti/biaoti_pic").GetComponent<UISprite>().atlas = atlas;
        transform.FindChild("biaoti/biaoti_pic").GetComponent<UISprite>().spriteName = townInfo.Icon[1];
        SetActiveTip();
    }

    /// <summary>
    /// Rebuilds the event-tip strip. The limited-loot icon, if present, comes first; then one icon
    /// for each bonus above 100. Each icon sits one step further right, and the background grows to
    /// fit.
    /// </summary>
    void SetActiveTip()
    {
        m_ActiveTip.SetActive(false);
        for (int i = 0; i < m_ActivetipItems.Count; i++)
        {
            Destroy(m_ActivetipItems[i]);
        }
        m_ActivetipItems.Clear();

        int count = 0;
        NTM_EventC limitloot = StageWrapper.GetPveActiveLimitLoot((int)StageWrapper.Difficulty);
        if (limitloot != null)
        {
            m_ActiveTip.SetActive(true);
            GameObject goSrc = m_ActiveTip.transform.FindChild("jaingli").gameObject;
            Transform trans = m_ActiveTip.transform.FindChild("pos6");
            GameObject go = GameObject.Instantiate(goSrc) as GameObject;
            go.transform.parent = goSrc.transform.parent;
            go.transform.FindChild("EXP").gameObject.SetActive(false);
            go.transform.FindChild("baoxiang").gameObject.SetActive(false);
            go.transform.FindChild("money").gameObject.SetActive(false);
            go.transform.FindChild("Loot").gameObject.SetActive(true);
            go.transform.localScale = new Vector3(1, 1, 1);
            // Spacing is the gap between the template and pos6. With count 0 this first icon lands
            // on the template's own position.
            go.transform.localPosition = new Vector3(count * (trans.transform.localPosition.x - goSrc.transform.localPosition.x) + goSrc.transform.localPosition.x, goSrc.transform.localPosition.y, 0);
            go.SetActive(true);
            m_ActivetipItems.Add(go);
            UIEventListener.Get(go.transform.FindChild("Loot").gameObject).onPress = (_btn, pressed) =>{
                long diffTime = limitloot.EndTime - GlobalTools.GetNowTime();
                List<int> time = GlobalTools.GetDayHourMinSec(diffTime);
                List<int> allItems = new List<int>();
                for(int i = 0; i< limitloot.Param.Length; i++ )
                {
                    // Only entries whose second parameter (the item count) is positive are listed;
                    // the first parameter is the item ID.
                    if(limitloot.Param[i].Param[1] > 0)//物品数量 > 0
                        allItems.Add(limitloot.Param[i].Param[0]);
                }
                if (pressed)
                {
                    UI_PicTips.OffAllTips();
                    UI_PicTips.PVEActiveTips(go.transform.FindChild("Loot/Background").gameObject, limitloot.Name, allItems, GameData.GetLocalText("UI_BattleChoose_New", "time")
                                             + GlobalTools.FormatTime3(diffTime));
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };
            ++count;
        }

        StageBonus bonus = StageWrapper.GetPveActiveBonus(m_CurDungeonID);
        if (bonus != null)
        {
            NTM_EventB nEvent = StageWrapper.GetPveActive(m_CurDungeonID);
            m_ActiveTip.SetActive(true);
            GameObject goSrc = m_ActiveTip.transform.FindChild("jaingli").gameObject;
            Transform trans = m_ActiveTip.transform.FindChild("pos6");
            for (int i = 0; i < bonus.Bonus.Length; i++)
            {
                // Bonus values above 100 mean an increase; the tip shows the excess, so 150 is
                // shown as 50. Slot 0 is gold, slot 1 is EXP, and all later slots use the chest
                // icon.
                if (bonus.Bonus[i] > 100)
                {
                    GameObject go = GameObject.Instantiate(goSrc) as GameObject;
                    go.transform.parent = goSrc.transform.parent;
                    go.transform.FindChild("Loot").gameObject.SetActive(false);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.localPosition = new Vector3(count * (trans.transform.localPosition.x - goSrc.transform.localPosition.x) + goSrc.transform.localPosition.x, goSrc.transform.localPosition.y, 0);
                    if (i == 0)
                    {
                        go.transform.FindChild("EXP").gameObject.SetActive(false);
                        go.transform.FindChild("baoxiang").gameObject.SetActive(false);
                        go.transform.FindChild("money").gameObject.SetActive(true);
                        int present = bonus.Bonus[i] - 100;
                        UIEventListener.Get(go.transform.FindChild("money").gameObject).onPress = (_btn, pressed) =>{
                            long diffTime = nEvent.EndTime - GlobalTools.GetNowTime();
                            List<int> time = GlobalTools.GetDayHourMinSec(diffTime);
                            if (pressed)
                            {
                                UI_CommonTips.ShowTipsWithTitle(go.transform.FindChild("money/Background").gameObject, string.Format(GameData.GetLocalText("UI_BattleChoose_New", "goldup"), present), GameData.GetLocalText("UI_BattleChoose_New", "time")
                                         + GlobalTools.FormatTime3(diffTime), TipsBgType.HorizontalBottomLeft, new Vector3(-27.0f ,0, 0));
                            }
                            else
                            {
                                UI_CommonTips.OffTips();
                            }
                        };
                    }
                    else if (i == 1)
                    {
                        go.transform.FindChild("money").gameObject.SetActive(false);
                        go.transform.FindChild("baoxiang").gameObject.SetActive(false);
                        go.transform.FindChild("EXP").gameObject.SetActive(true);
                        int present = bonus.Bonus[i] - 100;
                        UIEventListener.Get(go.transform.FindChild("EXP").gameObject).onPress = (_btn, pressed) =>{
                            long diffTime = nEvent.EndTime - GlobalTools.GetNowTime();
                            List<int> time = GlobalTools.GetDayHourMinSec(diffTime);
                            if (pressed)
                            {
                                UI_CommonTips.ShowTipsWithTitle(go.transform.FindChild("EXP/Background").gameObject, string.Format(GameData.GetLocalText("UI_BattleChoose_New", "expup"), present), GameData.GetLocalText("UI_BattleChoose_New", "time")
                                         + GlobalTools.FormatTime3(diffTime), TipsBgType.HorizontalTopLeft, new Vector3(-27.0f ,0, 0));
                            }
                            else
                            {
                                UI_CommonTips.OffTips();
                            }
                        };
                    }
                    else
                    {
                        go.transform.FindChild("money").gameObject.SetActive(false);
                        go.transform.FindChild("EXP").gameObject.SetActive(false);
                        go.transform.FindChild("baoxiang").gameObject.SetActive(true);
                        int present = bonus.Bonus[i] - 100;
                        UIEventListener.Get(go.transform.FindChild("baoxiang").gameObject).onPress = (_btn, pressed) =>{
                            long diffTime = nEvent.EndTime - GlobalTools.GetNowTime();
                            List<int> time = GlobalTools.GetDayHourMinSec(diffTime);
                            if (pressed)
                            {
                                UI_CommonTips.ShowTipsWithTitle(go.transform.FindChild("baoxiang/Background").gameObject, string.Format(GameData.GetLocalText("UI_BattleChoose_New", "itemup"), present), GameData.GetLocalText("UI_BattleChoose_New", "time")
                                         + GlobalTools.FormatTime3(diffTime), TipsBgType.HorizontalTopLeft, new Vector3(-27.0f ,0, 0));
                            }
                            else
                            {
                                UI_CommonTips.OffTips();
                            }
                        };
                    }
                    go.SetActive(true);
                    m_ActivetipItems.Add(go);
                    ++count;
                }
            }
        }
        NGuiHelper.SetSpriteWidth(m_ActiveTip.transform.FindChild("jinbibaoxiang_bg").GetComponent<UISprite>(), count * 81, 81);
    }

    public void SetFingerTo(int stageId)
    {
        m_Lv2Handle.SetFingerTo(stageId);
    }

    public void CreatStarBoxs(int DungeonID)
    {
        ClearStarBoxs();
        // Chest data is keyed by the dungeon number only (ID % 100), so 1205 and 1305 share the
        // same three chests.
        m_StarBoxInfo = GameData.GetStarBoxInfo(DungeonID % 100);
        for (int i = 0; i < 3; ++i)
        {
            GameObject go = GameObject.Instantiate(m_GoBoxs) as GameObject;
            go.name = i.ToString();
            go.transform.parent = m_GoBoxs.transform.parent;
            go.transform.localScale = new Vector3(1, 1, 1);
            // The first two boxes are scaled down to 0.7 and placed at pos6 and pos5; the third
            // stays at the template position at full size.
            if (i == 0)
            {
                go.transform.FindChild("xiang_k1").localScale = new Vector3(0.7f, 0.7f, 0.7f);
                go.transform.FindChild("xiang_b").localScale = new Vector3(0.7f, 0.7f, 0.7f);
                go.transform.localPosition = m_TranBoxPos1.transform.localPosition;

            }
            else if (i == 1)
            {
                go.transform.FindChild("xiang_k1").localScale = new Vector3(0.7f, 0.7f, 0.7f);
                go.transform.FindChild("xiang_b").localScale = new Vector3(0.7f, 0.7f, 0.7f);
                go.transform.localPosition = m_TranBoxPos2.transform.localPosition;

            }
            else
            {
                go.transform.localPosition = m_GoBoxs.transform.localPosition;

            }

            SetStarBox(go, i);
            go.SetActive(true);
            m_StarBoxList.Add(go);

        }



    }
    void ClearStarBoxs()
    {
        for (int i = 0; i < m_StarBoxList.Count; ++i)
        {
            Destroy(m_StarBoxList[i]);
        }
        m_StarBoxList.Clear();
    }

    public void SetStarBox(GameObject go, int index)
    {
        List<int> ItemIDs = new List<int>();
        List<int> ItemNums = new List<int>();
        // The title and the label both show the star requirement for this chest index.
        string title = string.Format(GameData.GetLocalText("UI_BattleChoose_New", "getrew"), m_StarBoxInfo.ChestStar[index].ToString());


        int needStar = 0;

        needStar = m_StarBoxInfo.ChestStar[index];

        go.transform.FindChild("24").GetComponent<UILabel>().text = needStar.ToString();

        if (index == 0)
        {
            ItemIDs = m_StarBoxInfo.Chest1Rew.ToList();
            ItemNums = m_StarBoxInfo.Chest1Num.ToList();
        }
        else if (index == 1)
        {
            ItemIDs = m_StarBoxInfo.Chest2Rew.ToList();
            ItemNums = m_StarBoxInfo.Chest2Num.ToList();
        }

        else
        {
            ItemIDs = m_StarBoxInfo.Chest3Rew.ToList();
            ItemNums = m_StarBoxInfo.Chest3Num.ToList();
        }
        // The flag ID packs the dungeon number and the chest index: dungeon 1205 with index 2
        // gives 5 * 10 + 2 = 52. StarBoxRewardSendMsg sets the same flag after a successful claim,
        // so a set flag shows the open box with only a tooltip.
        if (PlayerData.GetFlagByKeyAndId(
            1002,
            m_CurDungeonID % 100 * 10 + index))
        {
            go.transform.FindChild("24").GetComponent<UILabel>().color = new Color(155 / 255.0f, 155 / 255.0f, 155 / 255.0f);
            go.transform.FindChild("guangxiao_icon").gameObject.SetActive(false);
            go.transform.FindChild("xiang_b").gameObject.SetActive(false);
            UIEventListener.Get(go.transform.FindChild("xiang_k1").gameObject).onPress = (_Btn, Pressed) =>
            {
                if (Pressed)
                {
                    UI_PicTips.OffAllTips();
                    UI_PicTips.StarBoxTips(go.transform.FindChild("xiang_k1/Background").gameObject, title, ItemIDs, ItemNums);
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };
        }
        else
        {
            // An unclaimed chest turns green when enough stars are earned. A rotating glow is
            // added (5 s per turn), and a click sends the claim; otherwise pressing only shows the
            // contents.
            if (m_NowStarNum >= needStar)
            {
                go.transform.FindChild("24").GetComponent<UILabel>().color = Color.green;
            }
            else
            {
                go.transform.FindChild("24").GetComponent<UILabel>().color = new Color(228 / 255.0f, 205 / 255.0f, 171 / 255.0f);
            }
            go.transform.FindChild("xiang_k1").gameObject.SetActive(false);
            if (m_NowStarNum >= needStar)
            {
                go.transform.FindChild("guangxiao_icon").gameObject.SetActive(true);
                // The glow is added to a freshly cloned box each time, so it does not pile up on
                // the template.
                go.transform.FindChild("guangxiao_icon").gameObject.AddComponent<TweenRotation>().style = UITweener.Style.Loop;
                go.transform.FindChild("guangxiao_icon").gameObject.GetComponent<TweenRotation>().from = new Vector3(0, 0, 0);
                go.transform.FindChild("guangxiao_icon").gameObject.GetComponent<TweenRotation>().to = new Vector3(0, 0, 360);
                go.transform.FindChild("guangxiao_icon").gameObject.GetComponent<TweenRotation>().duration = 5.0f;
                UIEventListener.Get(go.transform.FindChild("xiang_b").gameObject).onClick = (_Btn) =>
                {
                    StarBoxRewardSendMsg(index,ItemIDs, ItemNums);
                };
            }
            else
            {
                go.transform.FindChild("guangxiao_icon").gameObject.SetActive(false);
                UIEventListener.Get(go.transform.FindChild("xiang_b").gameObject).onPress = (_Btn, Pressed) =>
                {
                    if (Pressed)
                    {
                        UI_PicTips.OffAllTips();
                        UI_PicTips.StarBoxTips(go.transform.FindChild("xiang_k1/Background").gameObject,
                            title, ItemIDs, ItemNums);
                    }
                    else
                    {
                        UI_PicTips.OffAllTips();
                    }
                };
            }
        }         
    }

    /// <summary>
    /// The dungeon number and chest index are captured when the request is sent, and the flag is
    /// set with them only if both the HTTP result and the reply's rt succeed.
    /// </summary>
    void StarBoxRewardSendMsg(int Index, List<int> Itemlist, List<int> ItemNumlist)
    {
        int dungeonID = m_CurDungeonID % 100;
        int starBoxIndex = Index;
        HttpCmd cmd = HttpCmd.CmdGetStarBoxReward(dungeonID, starBoxIndex);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>{
            Debug.Log("StarBoxReward:" + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_StarBoxReward msgData = GameJson.ToObject<PELVATIA_StarBoxReward>(strJson);
                if (msgData.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(msgData.ItemChange, strJson);
                    PlayerData.SetFlagByKeyAndId(
                            1002,
                            dungeonID * 10 + starBoxIndex);

                    // Rebuilding reads the new flag, so the claimed chest switches to its opened
                    // look before the reward dialog opens.
                    CreatStarBoxs(m_CurDungeonID);

                    // The dialog's resources are loaded first, then it shows the chest's items and
                    // counts on the curtain layer.
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                    {
                        UI_MissionDialog ui = UIManager.GetMissionDialog();
                        ui.InitData(Itemlist, ItemNumlist, GameData.GetLocalText("UI_BackpackList", "GetAward"));
                        UICommon.SetUILayerCurtain(ui.gameObject);
                    }));
                }
            }
        }));
    }

    #endregion
}
