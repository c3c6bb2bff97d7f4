/*
 * Moves the player between towns and reacts when the player runs into an exit trigger in the
 * scene. SwitchTown asks the server to change town and stores the other players the reply lists.
 * It then calls _SwitchTown, which checks that the town is unlocked by main quest progress and
 * loads its scene, sometimes after a story. OnTriggerEnter picks what an exit does from the
 * trigger object's name: the boss battle, the battle chooser, two guild battle modes, or the world
 * map. CheckTownOpen compares a one-based town index with the main quest's town.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Town_Exit : MonoBehaviour
{
    //切换城市
    public static void SwitchTown(int townIndex)
    {
        // townIndex is one-based, but the server request gets it minus one, so town 1 goes out as
        // 0. _SwitchTown keeps the one-based value for local table lookups.
        HttpCmd cmd = HttpCmd.CmdSwitchTown(townIndex - 1);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("SwitchTown: " + strJson);
            // Both the transport result and the rt field of the parsed reply must be Success. On
            // any failure the town does not change and only a log line remains.
            if (HttpResult.Success == ret)
            {
                PELVATIA_SwitchTown js = GameJson.ToObject<PELVATIA_SwitchTown>(strJson);
                if (js.rt == (int)HttpResult.Success)
                {
                    //服务器切换场景成功，进入该场景切片的其它玩家
                    PlayerData.SetLastLoginPlayers(js.Players);
                    _SwitchTown(townIndex);
                }
                else
                {
                    Debug.Log(js.err);
                }
            }
        }, 0, 6));
    }

    /// <summary>
    /// Runs after the server has accepted the switch, but the local unlock check can still refuse
    /// and show the "city not open" hint instead.
    /// </summary>
    private static void _SwitchTown(int townIndex)
    {
        tbl_TownInfo town = GameData.FindTownInfo(townIndex);
        if (CheckTownOpen(townIndex))
        {
            string src = "huancheng";
            // A first visit always plays the story. Later visits play it when Random.Range(0,
            // 100), which returns 0 to 99, is below 20, which is 20 of the 100 values.
            if (Town_Manager.IsTownFirstIn(town.Level) || UnityEngine.Random.Range(0, 100) < 20)
            {
                Story_Ctrl.StartStory(src,
                    delegate()
                    {
                        // On the story path, this first callback does the scene load and the
                        // CurTown update.
                        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(town.Level, true));
                        PlayerData.CurTown = town.Level;
                    },
                    delegate(Story_Ctrl ctrl)
                    {
                        // The second callback hides the town's scene objects. QuestAutoNavi is
                        // read before ShowAll(false) and written back after it, so that call
                        // cannot leave it changed. The callback also clears the story controller's
                        // m_RestoreFlags.
                        bool questautonavi = QuestWrapper.QuestAutoNavi;
                        Town_Manager.SceneCtrl.ShowAll(false);
                        QuestWrapper.QuestAutoNavi = questautonavi;
                        ctrl.m_RestoreFlags = 0;
                    });
            }
            else
            {
                // CurTown is set here and in the story callback when the story branch is taken.
                UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(town.Level, true));
                PlayerData.CurTown = town.Level;
            }
        }
        else
        {
            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GameData.GetLocalText("Town_Exit", "cityNotOpen"));
        }
    }

    /// <summary>
    /// Only the local player's own collider counts, and only while its "run" animation plays. A
    /// player who is not running triggers nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Town_PlayerCtrl player = Town_Manager.PlayerCtrl;
        if (player == null)
        {
            return;
        }
        if (other.gameObject != player.gameObject || !player.IsPlaying("run"))
        {
            return;
        }
        if (this.gameObject.name == "Battle")
        {
            // In the boss scene, TriggerFlag is set before entering battle. While it stays set,
            // any further trigger hit returns at once.
            if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
            {
                if (UI_WorldBoss.TriggerFlag)
                {
                    return;
                }
                UI_WorldBoss.TriggerFlag = true;
                if (Town_Manager.PlayerCtrl != null)
                {
                    Town_Manager.PlayerCtrl.Stop();
                }
                UIManager.GetWorldBoss().EnterBattle(true);
            }
            else
            {
                List<string> resNames = UI_BattleChoose_New.GetResName();
                // The UI resources load first. The callback then rebuilds the main UI and walks
                // the player to the BattleExit object.
                this.StartCoroutine(UICommon.LoadUIRes(resNames,
                    delegate()
                    {
                        UIManager.DestroyMainUI();
                        UIManager.AddLastUI<UI_MainUI>();
                        QuestWrapper.IsFirstAccept = true;
                        UI_BattleChoose_New wheel = UIManager.GetBattleChooseUINew();
                        Town_Manager.PlayerCtrl.MoveToBattleExit("SceneStaticRoot/BattleExit");
                    }));

            }
        }
        else if (this.gameObject.name == "Battle1")
        {
            //公会战
            if (GameData.GetGuildSystemIsOpen("UI_GuildBattle", PlayerData.GuildInfo.GuildLev))
            {
                // Both guild modes first check the feature against the guild's level. The callback
                // passed in hides path finding and walks the player to that mode's exit object:
                // BattleExit here, Battle2Exit for the next mode.
                UI_GuildBattle.EnterGuildBattle(delegate()
                {
                    UIManager.HidePathFinding();
                    Town_Manager.PlayerCtrl.MoveToBattleExit("SceneStaticRoot/BattleExit");
                });
            }
        }
        else if (this.gameObject.name == "Battle2")
        {
            //军团战
            if (GameData.GetGuildSystemIsOpen("Func_GuildWar", PlayerData.GuildInfo.GuildLev))
            {
                UI_UnionHall.OpenGuildBattleUI(delegate()
                {
                    UIManager.HidePathFinding();
                    Town_Manager.PlayerCtrl.MoveToBattleExit("SceneStaticRoot/Battle2Exit");
                });
            }
        }
        else if (GameData.GetSystemIsOpen<UI_WorldMap>())
        {
            this.StartCoroutine(UICommon.LoadUIRes(UI_WorldMap.GetResName(),
                delegate()
                {
                    UI_WorldMap wm = UIManager.GetWorldMap();
                    wm.SetLightMap();

                    // When path finding is active, the finger points at the main quest's town, or
                    // town 1 without a main quest. Otherwise it points at the town of the NPC the
                    // player is heading to.
                    string nextTownName;
                    if (UI_PathFinding.GetPathFinding())
                    {
                        int townIndex = 1;
                        tbl_QuestInfo quest = QuestWrapper.GetMainQuest();
                        if (quest != null)
                        {
                            townIndex = quest.Town;
                        }
                        nextTownName = GameData.FindTownInfo(townIndex).Level;
                    }
                    else
                    {
                        nextTownName = Town_Manager.PlayerCtrl.GetDestNPCTown();
                    }
                    Debug.Log("nextTownName: " + nextTownName);
                    wm.SetFingerToObj(nextTownName);
                    Town_Manager.SceneCtrl.ShowAll(false);
                    UIManager.AddLastUI<UI_MainUI>();
                    UIManager.DestroyMainUI();
                }));
        }
    }

    //检查某个城市是否开放
    public static bool CheckTownOpen(int townIndex)
    {
        // Without a main quest, only town 1 counts as open. Otherwise every town up to the quest's
        // town is open, so quest.Town 3 opens towns 1 to 3 and refuses 4.
        tbl_QuestInfo quest = QuestWrapper.GetMainQuest();
        int index = 1;
        if (quest != null)
        {
            index = quest.Town;
        }
        return index >= townIndex;
    }
}
