/*
 * Runs the expedition map screen: it loads its assets, asks the server for the player's progress,
 * and lays one marker per island and one per drift bottle over a 3D map whose camera the player
 * drags sideways. Control runs CreateExpedition, then the asset load, then DoGetExpeditionInfo,
 * then InitExpedition, and ends in initData on the instance UIManager supplies. m_EnemyDataList
 * and m_EnemyList share one index per island. Drift bottles use that same index, and their opened
 * state lives in player flags keyed ExpeditionDrift plus index. Every frame, Update re-projects
 * each marker and re-decides what is visible; the spy, refresh and drift-opening requests change
 * the shared list or those flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_Expedition : MonoBehaviour {

	GameObject m_RobGoldMap;
	Vector3 m_CameraEulerAngles;
	Vector3 m_CameraPos;
	Vector2 m_TargetPos;

	/// <summary>
	/// Seconds of snap-back per 10 units of distance when a drag is released beyond the soft
	/// bounds, so the speed stays fixed whatever the distance.
	/// </summary>
	private static float m_CamMoveTime = 0.2f;

    public static int CrystalItemID = 52605;
    public static int RecoverItemID = 50012;
    public static int RepairItemID = 50013;

    /// <summary>
    /// Drift bottle count, one fewer than the islands. Drift indices 0 to 13 get map markers, while
    /// index 14 is the final drift that InitExpedition opens once every island is conquered.
    /// </summary>
    private static int DriftNum = 14;
    private static int EnemyNum = 15;

    /// <summary>
    /// One entry per island in map order: entries below the schedule are conquered, the entry at
    /// the schedule is the current target, and later entries are locked.
    /// </summary>
    private List<EnemyData> m_EnemyDataList = new List<EnemyData>();

    /// <summary>
    /// Camera world position captured when a drag starts; every drag frame measures from it, so the
    /// movement is cumulative from the drag start rather than added frame by frame.
    /// </summary>
    Vector3 m_CamInitPos;

    /// <summary>
    /// Count of islands already conquered. It also picks the camera's drag bounds.
    /// </summary>
    private int m_Schedule;
    /// <summary>
    /// Island index of the last spy request, kept so OpenSpyPanel can rebuild the same versus info
    /// later.
    /// </summary>
    private int m_CurIndex;
    /// <summary>
    /// Marker clones, named with their index as a string so click handlers can recover the index by
    /// parsing the name.
    /// </summary>
    List<GameObject> m_EnemyList = new List<GameObject>();
    List<GameObject> m_DriftList = new List<GameObject>();
    GameObject m_Curtain = null;

    /// <summary>
    /// The same list is loaded before the screen opens and released in OnDestroy, so assets added
    /// here are freed as well.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Expedition/UI_Expedition", "LightMap/RobGold/LightmapFar-0", "Prefabs/Cutscenes/RobGold/RobGold_1",
            "Prefabs/Effects/UI/effect_piaoliuping_baozha"};
    }

    /// <summary>
    /// Loads this screen's assets before any server call. The loading screen opens only when none
    /// is already up, and its frame fade is turned off.
    /// </summary>
    public static void CreateExpedition(Action callback = null)
    {
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
        {
            if (!UIManager.UIExist<UI_Loading>())
            {
                UI_Loading loading = UIManager.GetLoading();
                loading.StartLoadModule(10, 2, -1);
                loading.FadeFrameMax = 0;
            }
            DoGetExpeditionInfo(callback);
        }));
    }

    /// <summary>
    /// Builds the full island list from the server's schedule and target. For example, schedule 4
    /// yields entries 0–3 conquered, entry 4 the target with its lock position, and entries 5–14
    /// locked.
    /// </summary>
    private static void InitExpedition(int schedule, int lockPos, PELVATIA_Target target)
    {
        // Schedule equal to EnemyNum means every island is done; if the final drift flag is still
        // zero, that drift is opened now and the clear screen follows its rewards.
        if (schedule == EnemyNum && PlayerData.GetFlagMapByKey(PlayerFlag.ExpeditionDrift + DriftNum) == 0)
        {
            DoDrift(DriftNum, delegate(int index, List<int> rewardID, List<int> rewardNum) {
                UIManager.GetCoroutineHost().StartCoroutine(UI_ConfirmDialog.GetHeroOrPet(rewardID, delegate() {
                    UI_ClearExpedition.CreateUI(rewardID, rewardNum);
                }));
            });
        }
        List<EnemyData> enemyDataList = new List<EnemyData>();
        for (int i = 0; i < EnemyNum; i++)
        {
            if (i < schedule)
            {
                enemyDataList.Add(EnemyData.CreateEnemyData(0, string.Empty, 0, 0, 0, true, false));
            }
            else if (i == schedule)
            {
                enemyDataList.Add(EnemyData.CreateEnemyData(target.Leader,
                    target.Name, target.Lv, ResWrapper.GetLookID(target.Leader), lockPos, false, false));
            }
            else
            {
                enemyDataList.Add(EnemyData.CreateEnemyData(0, string.Empty, 0, 0, 0, false, true));
            }
        }
        UI_Expedition exp = UIManager.GetExpedition();
        // Refreshes left is the VIP level's RefreshNum minus refreshes already counted, so a level
        // allowing 5 with 2 used passes 3. Schedule is passed twice, once as the progress and once
        // as the conquered count.
        exp.initData(schedule, ResWrapper.GetLookID(PlayerData.Icon),
            PlayerData.Honor, PlayerData.VipLevel > 0, GameData.GetVipConfig(PlayerData.VipLevel).RefreshNum - PlayerData.GetVipCountByKey(PlayerVipCountKey.ExpeditionRefresh),
			GameData.GetVipConfig(PlayerData.VipLevel).RefreshNum, ItemWrapper.GetItemCount(UI_Expedition.RecoverItemID),
            ItemWrapper.GetItemCount(UI_Expedition.RepairItemID), schedule, EnemyNum, enemyDataList);
        // The loading screen is torn down only here, after the map has been built.
        UIManager.GetCoroutineHost().StartCoroutine(UIManager.WaitDestroyLoading(true));
    }

    /// <summary>
    /// Fetches expedition progress. InitExpedition and the callback run only when both the
    /// transport and the reply's rt field report success; otherwise nothing further happens.
    /// </summary>
    public static void DoGetExpeditionInfo(Action callback = null)
    {
        HttpCmd cmd = HttpCmd.CmdGetExpeditionInfo();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson) 
        {
            Debug.Log("CmdGetExpeditionInfo: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ExpeditonInfo pelvaTia_ExpeditonInfo = GameJson.ToObject<PELVATIA_ExpeditonInfo>(strJson);
                if (pelvaTia_ExpeditonInfo.rt == (int)HttpResult.Success)
                {
                    //set data step1
                    InitExpedition(pelvaTia_ExpeditonInfo.Schedule, pelvaTia_ExpeditonInfo.LockPos, pelvaTia_ExpeditonInfo.Target);
                    if (null != callback)
                    {
                        callback();
                    }
                }
            }
        }));
    }
    
    void Awake() {
        // Starts the screen's music; OnDestroy restores the previous track.
        Tools.PlaySpecialBgm("plunder", true);
		
        //屏幕适配
        List<UIAnchor> anchorList = new List<UIAnchor>()
        {
			//剩余时间 //完成次数 剥夺  刷子 移动的 左下
			base.transform.Find("shengyu").GetComponent<UIAnchor>(),

			//返回按钮 右上
			base.transform.Find("fanhui").GetComponent<UIAnchor>(),

			//队伍信息 上
			base.transform.Find("teami").GetComponent<UIAnchor>(),

			//指挥插入 下
			base.transform.Find("zhiliao").GetComponent<UIAnchor>(),

			//绑定 右边
			base.transform.Find("youbian").GetComponent<UIAnchor>(),
        };
        // Moves the five anchored groups to fit the current screen size.
        UICommon.SetAnchorPosByScreen(anchorList, gameObject);

        //窗口处理
        UIEventListener.Get(base.transform.Find("fanhui/btn_fanhui").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };

        //进入远征奖励排行事件
        UIEventListener.Get(base.transform.Find("youbian/gongxunjl").gameObject).onClick = delegate(GameObject _obj) {
			List<string> resName = UI_ArenaRankReward.GetResName();
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes (resName, delegate() {
				UI_ArenaRankReward arenaRankReward = UIManager.GetArenaRankReward ();
                arenaRankReward.InitData(GameData.GetAllExpeditionRankReward());
			}));
        };
        //进入远征商店
        UIEventListener.Get(base.transform.Find("youbian/heishi").gameObject).onClick = delegate(GameObject _obj) {
            UI_Shop.GetShopUI(ShopTypeInfo.Expedition, null, null, true);
        };
        //进入混元荣耀事件
        UIEventListener.Get(base.transform.Find("youbian/meiri").gameObject).onClick = delegate(GameObject _obj) {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RobHonor.GetResName(),delegate() {
                UI_RobHonor robHonor = UIManager.GetRobHonor();
                // The honor popup is given current honor plus 8 percent of total honor, truncated:
                // 100 honor with 1000 total shows 180.
                robHonor.InitData(PlayerData.Honor + (int)(PlayerData.TotalHonor * 0.08f));
                NGuiHelper.NGuiPopup(robHonor.gameObject);
            }));
        };

        //帮助信息
        UIEventListener.Get(base.transform.Find("shengyu/shuoming_icon").gameObject).onClick = delegate(GameObject _obj) 
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate()
            {
                UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
                gameIntroduction.InitData("UI_Expedition");
            }));
        };

        //治疗部队
        UIEventListener.Get(base.transform.Find("zhiliao/zhiliaobudui/zhiliaobudui").gameObject).onClick = delegate(GameObject _obj)
        {
            UI_ExpeditionRecover.CreateUI();
        };

        //战舰信息
        UIEventListener.Get(base.transform.Find("zhiliao/shangzhenbutton/fangyukeji").gameObject).onClick = delegate(GameObject _obj)
        {
            UI_CannonInfo.CreateUI();
        };

        // Full-screen background catcher behind the markers; tapping it closes any open enemy
        // panel and dragging it pans the map.
        GameObject bgButton =  UIManager.CreateUIBgWithoutBlackPanel(-1, gameObject);

        //屏蔽界面事件
        UIEventListener.Get(bgButton).onClick = delegate(GameObject _obj) {
            closeAllEnemyPage();
        };

        // The three delegates handle drag start, drag move and drag end. Start closes the enemy
        // panels and records the camera position.
        NGuiHelper.SetDragItem(bgButton, delegate (GameObject dragObj)  {
            closeAllEnemyPage();
            m_CamInitPos = m_RobGoldMap.transform.Find("Main Camera").position;
            
        }, delegate(GameObject dragObj) {

            // Multi-touch gestures are ignored so that only a single finger pans the map.
            if (Input.touchCount > 1) {
                return;
            }

            Vector3 startPos = dragObj.GetComponent<UIDragDropItem2>().GetStartPos();
            // The camera is reset to its drag-start position before the offset is applied, so the
            // total drag offset is applied once instead of piling up each frame.
            m_RobGoldMap.transform.Find("Main Camera").position = m_CamInitPos;

            Vector3 offset = dragObj.transform.localPosition - startPos;
            offset = new Vector3(offset.x, 0, offset.z);
            // Drag offset is scaled by 1/20 and inverted: dragging 200 UI units right moves the
            // camera's local x by -10, so the map follows the finger.
            m_RobGoldMap.transform.Find("Main Camera").localPosition +=
                new Vector3(-offset.x/20, 0, -offset.y/20);

            float min, max, bmin, bmax;

            // Bounds widen as more islands are conquered. bmin and bmax are hard limits during the
            // drag, 10 units past the soft range to which the drag-end delegate snaps back; at
            // schedule 7 the camera may reach x 55 while dragging but settles back to 45.
            if (m_Schedule < 3) {
                min = -40;
                max = -20;
                bmin = -50;
                bmax = -10;
            } else if (m_Schedule < 6) {
                min = -40;
                max = 5;
                bmin = -50;
                bmax = 15;
            } else if (m_Schedule < 10) {
                min = -40;
                max = 45;
                bmin = -50;
                bmax = 55;
            } else if (m_Schedule < 13) {
                min = -40;
                max = 70;
                bmin = -50;
                bmax = 80;
            } else {
                min = -40;
                max = 95;
                bmin = -50;
                bmax = 105;
            }

            // Clamps only x; y and z keep their current values.
            if (m_RobGoldMap.transform.Find("Main Camera").localPosition.x < bmin) {
                m_RobGoldMap.transform.Find("Main Camera").localPosition =
                    new Vector3(bmin, m_RobGoldMap.transform.Find("Main Camera").localPosition.y,
                                m_RobGoldMap.transform.Find("Main Camera").localPosition.z);
            }

            if (m_RobGoldMap.transform.Find("Main Camera").localPosition.x > bmax) {
                m_RobGoldMap.transform.Find("Main Camera").localPosition =
                    new Vector3(bmax, m_RobGoldMap.transform.Find("Main Camera").localPosition.y,
                                m_RobGoldMap.transform.Find("Main Camera").localPosition.z);
            }

        }, delegate(GameObject dragObj) {
            float min, max;
            // Same schedule thresholds as the drag delegate, so the soft bounds used on release
            // match the range the hard bounds allow for.
            if (m_Schedule < 3) {
                min = -40;
                max = -20;
            } else if (m_Schedule < 6) {
                min = -40;
                max = 5;
            } else if (m_Schedule < 10) {
                min = -40;
                max = 45;
            } else if (m_Schedule < 13) {
                min = -40;
                max = 70;
            } else {
                min = -40;
                max = 95;
            }

            float curxPos = m_RobGoldMap.transform.Find("Main Camera").localPosition.x;

            if (curxPos <  min) {
                // Snap time grows with distance: a camera released at x 52 with max 45 is 7 units
                // out, so 0.2 / 10 * 7 = 0.14 seconds.
                iAction.AddAction(m_RobGoldMap.transform.Find("Main Camera").gameObject, new ActionMoveTo(m_CamMoveTime / 10 *
                    Mathf.Abs(curxPos - min),
                             new Vector3(min,
                             m_RobGoldMap.transform.Find("Main Camera").localPosition.y,
                             m_RobGoldMap.transform.Find("Main Camera").localPosition.z)));
            }

            if (curxPos > max) {
                iAction.AddAction(m_RobGoldMap.transform.Find("Main Camera").gameObject, new ActionMoveTo(m_CamMoveTime / 10 *
                    Mathf.Abs(curxPos - max),
                             new Vector3(max,
                             m_RobGoldMap.transform.Find("Main Camera").localPosition.y,
                             m_RobGoldMap.transform.Find("Main Camera").localPosition.z)));
            }
            
            // Returns the drag handle to its start so that the next drag measures from the same
            // point.
            dragObj.transform.localPosition = dragObj.GetComponent<UIDragDropItem2>().GetStartPos();

        });

        // Reuses an existing curtain object when one is present, so only one curtain exists.
        if (GameObject.Find("UI Curtain") == null)
        {
            m_Curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
        }
        else
        {
            m_Curtain = GameObject.Find("UI Curtain");
        }
       
		m_Curtain.name = "UI Curtain";
	}

    /// <summary>
    /// Hides the detail frame on every island marker.
    /// </summary>
    void closeAllEnemyPage() {
        for (int i = 0; i < m_EnemyList.Count; i++) {
            m_EnemyList[i].transform.Find("kuang").gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Shows the player header, counters and map, then clones one marker per island and per drift
    /// from a hidden template. It must run only once per instance, as the marker lists are appended
    /// to and never cleared.
    /// </summary>
    void initData(int schedule, int playerLookID, int honorNum, bool isVip, int refreshNum, int refreshNumMax,
        int recoverNum, int repairNum, int conquerNum, int conquerNumMax, List<EnemyData> enemyDataList) {
        m_EnemyDataList = enemyDataList;
        m_Schedule = schedule;

        //主界面

        if (isVip) {
            base.transform.Find("teami/iconInfo/icon_bg").gameObject.SetActive(false);
        } else {
            base.transform.Find("teami/iconInfo/icon_bg_vip").gameObject.SetActive(false);
        }

        // Header title and icon are picked from honor, not from the player icon passed in.
        tbl_RobTitle rt = GameData.GetRobTitleByHonor(honorNum);

        UISprite playerIcon = base.transform.Find("teami/iconInfo/icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByLookID(playerIcon, rt.LookID);
        NGuiHelper.SetSpriteMask2(playerIcon, "mask_MainUI");

        //队伍名字
        base.transform.Find("teami/name/name_lbl").GetComponent<UILabel>().text =
            string.Format(GameData.GetLocalText("UI_Expedition", "title"), rt.Title);

        //队伍荣耀等级
        base.transform.Find("teami/team_wenzi").GetComponent<UILabel>().text = honorNum.ToString();

        SetRepairNum(recoverNum, repairNum);

        base.transform.Find("teami/cost3").GetComponent<UILabel>().text = conquerNum.ToString() + "/" +
            conquerNumMax.ToString();

        // 背景

        LightMapMgr.SetLightMap("LightMap/RobGold/LightmapFar-0");

        m_RobGoldMap = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/RobGold/RobGold_1");
        m_RobGoldMap.name = "RobGold";
        m_RobGoldMap.transform.parent = this.transform;
        // Saves the camera's local position so that y and z can be restored once x has been moved
        // to the current island.
        Vector3 z = new Vector3(m_RobGoldMap.transform.Find("Main Camera").localPosition.x,
                       m_RobGoldMap.transform.Find("Main Camera").localPosition.y,
                       m_RobGoldMap.transform.Find("Main Camera").localPosition.z);
        // Targets the island after the last conquered one. The cap keeps a finished run, schedule
        // 15, on the last island, Island_X_15, since island names run from 1 to 15.
        int m = schedule + 1;
        if (m > 15) {
            m = 15;
        }
        // Projects the target island into the camera's viewport, then moves the camera onto the
        // island and steps back by the projected offset and depth. Only the resulting x is kept,
        // as y and z are restored below.
        Vector3 ScreenPoint = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToViewportPoint(
            m_RobGoldMap.transform.Find("daoyu_1/Island_X_" + m.ToString()).position);
        m_RobGoldMap.transform.Find("Main Camera").position = m_RobGoldMap.transform.Find(
            "daoyu_1/Island_X_" + m.ToString()).position;

        Vector3 mp = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().ViewportToWorldPoint(
            new Vector3(0.5f, 0.5f - ScreenPoint.y, -(ScreenPoint.z)));
        m_RobGoldMap.transform.Find("Main Camera").position = mp;

        m_RobGoldMap.transform.Find("Main Camera").localPosition = new Vector3(
                       m_RobGoldMap.transform.Find("Main Camera").localPosition.x,
                       z.y,
                       z.z);
        // 摆放敌人位置

        GameObject copyIcon = base.transform.Find("zhongxin/shuxing").gameObject;
        // The template stays hidden; only its clones are shown.
        copyIcon.SetActive(false);

        for (int i = 0; i < enemyDataList.Count; i++) {

            GameObject obj = Instantiate(copyIcon);
            obj.name = i.ToString();
            obj.transform.parent = copyIcon.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.SetActive(true);

            m_EnemyList.Add(obj);

            // Island clones never show a drift bottle.
            obj.transform.Find("piaoliuping").gameObject.SetActive(false);

            setIslandInfo(obj, enemyDataList[i], i);
        }

        // Drift clones reuse the island template with everything but the bottle hidden.
        for (int i = 0; i < DriftNum; i++) {

            GameObject obj = Instantiate(copyIcon);
            obj.name = i.ToString();
            obj.transform.parent = copyIcon.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.SetActive(true);

            m_DriftList.Add(obj);

            obj.transform.Find("kuang").gameObject.SetActive(false);
            obj.transform.Find("zhanling").gameObject.SetActive(false);
            obj.transform.Find("pathFinding").gameObject.SetActive(false);

            UIEventListener.Get(obj.transform.Find("piaoliuping/piaoliuping").gameObject).onClick = 
                delegate(GameObject _obj) {
                    // The bottle button sits two levels below its clone, and the clone's name is
                    // its drift index.
                    int index = int.Parse(_obj.transform.parent.parent.name);
                    // With isShowMsg set, a failed check shows the reason instead of opening.
                    if (checkDriftOpen(index, true)) {
                        // Plays the bottle's burst effect under the bottle object. Its presence
                        // there keeps the marker visible in refreshIconPos until the effect ends.
                        StartCoroutine(EffectHelper.PlayParticle("Prefabs/Effects/UI/effect_piaoliuping_baozha", UICommon.UILayerName.Curtain,
                            1.7f, _obj.transform.parent.gameObject));
                        DoDrift(index, delegate(int _index, List<int> rewardID, List<int> rewardNum) {
                            UIManager.GetCoroutineHost().StartCoroutine(UI_ConfirmDialog.GetHeroOrPet(rewardID, delegate() {

                                UI_ConfirmDialog.RewardDialog(rewardID.ToArray(), rewardNum.ToArray(),
                                                              GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));

                                // Runs on this screen so the drift panel waits for the reward
                                // dialogs first.
                                StartCoroutine(openDrift(_index, rewardID, rewardNum));

                            }));
                        });
                    }
                };
        }

        // Adds a cloud layer one depth below this panel.
        OpenCloud();
    }

    

    /// <summary>
    /// Writes the recover and repair item counts into the bottom-left labels.
    /// </summary>
    public void SetRepairNum(int recoverNum, int repairNum) {
        base.transform.Find("shengyu/cost5").GetComponent<UILabel>().text = recoverNum.ToString();
        base.transform.Find("shengyu/shuzi").GetComponent<UILabel>().text = repairNum.ToString();
    }

    public void SetRefreshNum(int num, int numMax) {
    }

    /// <summary>
    /// Sets one island marker to one of three looks: conquered shows no path info or frame, locked
    /// shows an empty island, and the current enemy gets name, level, head icon and its click
    /// handlers.
    /// </summary>
    void setIslandInfo(GameObject _enemyObj, EnemyData enemyData, int index) {

        if (enemyData.IsConquer) {
            //已征服
            _enemyObj.transform.Find("pathFinding").gameObject.SetActive(false);
            _enemyObj.transform.Find("kuang").gameObject.SetActive(false);
        } else if (enemyData.IsLock) {
            //空浮岛
            _enemyObj.transform.Find("kuang").gameObject.SetActive(false);
            _enemyObj.transform.Find("zhanling").gameObject.SetActive(false);
            _enemyObj.transform.Find("pathFinding/name").gameObject.SetActive(false);
            _enemyObj.transform.Find("pathFinding/tishi").gameObject.SetActive(false);
            _enemyObj.transform.Find("pathFinding/zdcost").gameObject.SetActive(false);
        } else {
            //敌人

            _enemyObj.transform.Find("pathFinding/tishi").gameObject.SetActive(false);
            // Islands 3, 7 and 11 show an extra hint label on the enemy marker.
            if (index == 3 || index == 7 || index == 11 ) {
                _enemyObj.transform.Find("pathFinding/tishi").gameObject.SetActive(true);
            }

            //名字
            _enemyObj.transform.Find("pathFinding/name").GetComponent<UILabel>().text = enemyData.Name;

            //等级
            _enemyObj.transform.Find("pathFinding/zdcost").GetComponent<UILabel>().text = "Lv "+enemyData.Lv.ToString();

            //头像
            UISprite headIcon = _enemyObj.transform.Find("pathFinding/headIcon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByLookID(headIcon, enemyData.Lookid);
            NGuiHelper.SetSpriteMask2(headIcon, "mask_MainUI");

            //隐藏浮岛战令
            _enemyObj.transform.Find("zhanling").gameObject.SetActive(false);

            //点击远征事件
            UIEventListener.Get(_enemyObj.transform.Find("pathFinding/btn_pf").gameObject).onClick =
            delegate (GameObject _obj) {
                // Tapping the marker itself starts a spy request directly, just as the spy button
                // in the frame does.
                doSpy(_enemyObj);
            };

            _enemyObj.transform.Find("kuang").gameObject.SetActive(false);
            _enemyObj.transform.Find("piaoliuping").gameObject.SetActive(false);

            //点击侦查
            UIEventListener.Get(_enemyObj.transform.Find("kuang/zhenchabutton/zhuangbei").gameObject).onClick = delegate(GameObject _obj) {
                doSpy(_enemyObj);
            };

            //点击换人
            UIEventListener.Get(_enemyObj.transform.Find("kuang/huanrenbutton/zhencha").gameObject).onClick = delegate(GameObject _obj) {
                // Refresh is allowed only while VIP refreshes remain; the count is computed fresh
                // on each tap.
                if (GameData.GetVipConfig(PlayerData.VipLevel).RefreshNum -  PlayerData.GetVipCountByKey(PlayerVipCountKey.ExpeditionRefresh) > 0)
                {
                    doRefreshEnemy(_enemyObj);
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Expedition", "refreshEnemyNumOver"));
                }
            };
        }
    }

    void doSpy(GameObject obj)
    {
        // Marker names are their island index, so this recovers the position in m_EnemyDataList.
        int index = int.Parse(obj.name);
        m_CurIndex = index;
        HttpCmd cmd = HttpCmd.CmdExpeditionSpy();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson) 
        {
            Debug.Log("CmdExpeditionSpy: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ExpeditionRequest request = GameJson.ToObject<PELVATIA_ExpeditionRequest>(strJson);
                if (request.rt == (int)HttpResult.Success)
                {
                    // Marks the following battle flow as coming from the expedition before the
                    // attack screen opens.
                    UI_SkipComboSkill.s_FromType = FromType.Expedition;
                    StartCoroutine(UICommon.LoadUIRes(UI_ExpeditionAtk.GetResName(), delegate() {
                        UI_ExpeditionAtk expeditionAtk = UIManager.GetExpeditionAtk();
                        expeditionAtk.SetEnemyAllFormation(request.Lineup, request.Leader, null);
                        // Versus info reads the stored island entry, so the name and lock position
                        // come from the local list, not from the spy reply.
                        expeditionAtk.SetVsInfoNum(PlayerData.NickName, m_EnemyDataList[index].Name, 
                            m_EnemyDataList[index].LockPos);
                    }));
                }
            }
        }));
    }

    /// <summary>
    /// Rebuilds the attack panel from the lineup the attack screen kept and the island stored in
    /// m_CurIndex by the last spy.
    /// </summary>
    public void OpenSpyPanel() {

        UI_ExpeditionAtk expeditionAtk = UIManager.GetExpeditionAtk();
        expeditionAtk.SetEnemyAllFormation(UI_ExpeditionAtk.s_EnemyLineup, UI_ExpeditionAtk.GetEnemyLeader(), null);
        expeditionAtk.SetVsInfoNum(PlayerData.NickName, m_EnemyDataList[m_CurIndex].Name,
            m_EnemyDataList[m_CurIndex].LockPos);
    }

    private void OpenCloud()
    {
             UI_Cloud.CreateCloud(UseCloudMod.Expedition);
            UI_Cloud.SetParentAndDepth(transform.gameObject, transform.GetComponent<UIPanel>().depth - 1);
    }

    /// <summary>
    /// Asks the server for a new target on this island. On success it replaces the island's entry,
    /// rebuilds the marker, and counts one more refresh locally.
    /// </summary>
    void doRefreshEnemy(GameObject obj) {
        int index = int.Parse(obj.name);
        HttpCmd cmd = HttpCmd.CmdRefreshExpedition();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson) 
        {
            Debug.Log("CmdRefreshExpedition: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ExpeditonInfo pelvaTia_ExpeditonInfo = GameJson.ToObject<PELVATIA_ExpeditonInfo>(strJson);
                if (pelvaTia_ExpeditonInfo.rt == (int)HttpResult.Success)
                {
                    // The new target is never conquered or locked, so setIslandInfo sets up the
                    // enemy look again and rebinds its handlers.
                    m_EnemyDataList[index] = EnemyData.CreateEnemyData(pelvaTia_ExpeditonInfo.Target.Leader,
                    pelvaTia_ExpeditonInfo.Target.Name, pelvaTia_ExpeditonInfo.Target.Lv, 
                        ResWrapper.GetLookID(pelvaTia_ExpeditonInfo.Target.Leader), pelvaTia_ExpeditonInfo.LockPos, false, false);
                     setIslandInfo(m_EnemyList[index], m_EnemyDataList[index], index);
                    PlayerData.AddVipCountByKey(PlayerVipCountKey.ExpeditionRefresh);
                    SetRefreshNum(GameData.GetVipConfig(PlayerData.VipLevel).RefreshNum - 
                        PlayerData.GetVipCountByKey(PlayerVipCountKey.ExpeditionRefresh), GameData.GetVipConfig(PlayerData.VipLevel).RefreshNum);
                }
            }
        }));
    }

    /// <summary>
    /// A drift can open only when its island is conquered, the drift before it has been opened
    /// (drift 0 has none before it) and its own flag is still zero. For example, drift 2 needs
    /// island 2 conquered, flag 1 nonzero and flag 2 zero.
    /// </summary>
    private bool checkDriftOpen(int index, bool isShowMsg = false) {
               
            if (m_EnemyDataList[index].IsConquer) {
                // Index 0 skips the previous-drift test, so the flag one below the first key is
                // never read.
                if (index > 0 && PlayerData.GetFlagMapByKey(PlayerFlag.ExpeditionDrift + index - 1) == 0)
                {
                    if (isShowMsg)
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GameData.GetLocalText("UI_Expedition", "lastDriftNotOpen"));
                    }
                    return false;
                } else  {
                    if (PlayerData.GetFlagMapByKey(PlayerFlag.ExpeditionDrift + index) > 0) {
                        if (isShowMsg) {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GameData.GetLocalText("UI_Expedition", "driftHasOpen"));
                        }
                        return false;
                    }
                    return true;
                }
                
            } else {
                if (isShowMsg) {
                    UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_Expedition", "driftNotOpen"), (index + 1).ToString()));
                }
                return false;
            }
    }

    
    /// <summary>
    /// Opens a drift on the server. Reward entries are pairs of ID and count, split into two
    /// parallel lists, and on success the flag for this index goes up by one, so checkDriftOpen
    /// then sees it as opened.
    /// </summary>
    public static void DoDrift(int index, OpenDriftDelegate callback = null)
    {
        HttpCmd cmd = HttpCmd.CmdOpenDrift(index);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson) 
        {
            Debug.Log("CmdOpenDrift: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_OpenDrift pelvaTia_OpenDrift = GameJson.ToObject<PELVATIA_OpenDrift>(strJson);
                if (pelvaTia_OpenDrift.rt == (int)HttpResult.Success)
                {
                    List<int> rewardID = new List<int>();
                    List<int> rewardNum = new List<int>();
                    for (int i = 0; i < pelvaTia_OpenDrift.Reward.Length; i++) {
                        rewardID.Add(pelvaTia_OpenDrift.Reward[i][0]);
                        rewardNum.Add(pelvaTia_OpenDrift.Reward[i][1]);
                    }
                    int mapData = PlayerData.GetFlagMapByKey(PlayerFlag.ExpeditionDrift + index);
                    PlayerData.AddFlagMap(PlayerFlag.ExpeditionDrift + index, mapData + 1);
                    if (null != callback) {
                        // Callback runs before the item changes are applied to player data.
                        callback(index, rewardID, rewardNum);
                    }
                    PlayerData.UpdateItemChange(pelvaTia_OpenDrift.ItemChange, strJson);
                }
            }
        }));
    }

    /// <summary>
    /// Shows the drift panel once the rewards are done: it waits 1.5 seconds, then every frame
    /// until neither the ten-reward wheel nor the mission dialog is open.
    /// </summary>
    IEnumerator openDrift(int index, List<int> RewardID, List<int> RewardNum) 
    {
        //等待随机转站界面消失
        yield return new WaitForSeconds(1.5f);
        while (UIManager.UIExist<UI_BigWheelTenReward>()
            || UIManager.UIExist<UI_MissionDialog>()) {
            yield return null;
        }


        UI_OpenDrift.CreateOpenDrift(0, index, 1, null, null);
    }

    void Start() {
    }

    void Update() {

        // Registers the back-key handler again every frame, keeping this screen's handler current.
        UIManager.SetEscapeCallback<UI_Expedition>(new Escape_Callback(delegate() {
            returnBack();
        }));

        // Markers follow the camera each frame, because the map camera moves during drags and
        // snap-backs.
        refreshIconPos();

        UIPoint.DelIdObj();

    }
    
    /// <summary>
    /// Projects each island and drift anchor from the map camera to the screen and then into the UI
    /// camera's world, shifted 30 right and 70 up in local units.
    /// </summary>
    private void refreshIconPos() {

        for (int i = 0; i < m_EnemyList.Count; i++) {
            Vector3 ScreenPoint = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(
                m_RobGoldMap.transform.Find("daoyu_1/Island_X_" + (i + 1).ToString()).position);
            m_EnemyList[i].transform.position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(
                ScreenPoint.x, ScreenPoint.y, 0));
            m_EnemyList[i].transform.localPosition += new Vector3(30, 70, 0);

            // Island 0 is always shown. A later island that isn't conquered stays hidden while the
            // drift before it can still be opened, and locked islands are always hidden, so for
            // example island 5 appears only after drift 4 is opened.
            if (i > 0) {
                if (!m_EnemyDataList[i].IsConquer) {
                    if (checkDriftOpen(i - 1)) {
                        m_EnemyList[i].SetActive(false);
                    } else  {
                        m_EnemyList[i].SetActive(true);
                    }
                }
                if (m_EnemyDataList[i].IsLock) {
                    m_EnemyList[i].SetActive(false);
                }
            }
           
        }

        for (int i = 0; i < m_DriftList.Count; i++) {
            Vector3 ScreenPoint = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(
                m_RobGoldMap.transform.Find("mutong/mutong" + (i + 1).ToString()).position);
            m_DriftList[i].transform.position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(
                ScreenPoint.x, ScreenPoint.y, 0));
            m_DriftList[i].transform.localPosition += new Vector3(30, 70, 0);

            // Openable bottles get a glow once; the child check stops a second glow being added
            // every frame.
            if (checkDriftOpen(i)) {
                if (m_DriftList[i].transform.Find("piaoliuping/piaoliuping/Background/UI_PubsBackground") == null) {
                    UI_PubsBackground.GetLight(m_DriftList[i].transform.Find("piaoliuping/piaoliuping/Background").gameObject, 0.3f);
                }
            } else {
                // A bottle that can't open and whose island is conquered has already been opened,
                // so it hides unless its burst effect is still attached. The glow is switched off
                // on any bottle that can't open.
                if (m_EnemyDataList[i].IsConquer && 
                    m_DriftList[i].transform.Find("piaoliuping/effect_piaoliuping_baozha") == null) {
                    m_DriftList[i].SetActive(false);
                }
                if (m_DriftList[i].transform.Find("piaoliuping/piaoliuping/Background/UI_PubsBackground") != null) {
                    m_DriftList[i].transform.Find("piaoliuping/piaoliuping/Background/UI_PubsBackground").gameObject.SetActive(false);
                }
                
            }
        }
    }

    void returnBack()
    {
        // Back button and escape key both return to the previous screen.
        UIManager.ReturnLastUI(this);
    }

    void OnDestroy() {
        // Removes this screen from UIManager's registry, frees the assets listed in GetResName,
        // and restores the music replaced in Awake.
        UIManager.RemoveDict<UI_Expedition>();
        UICommon.ReleaseAssetFromDict(UI_Expedition.GetResName());
        Tools.RestoreBgm();
    }

}
