/*
 * Holds battle-wide state as statics: team info, loot tables, the random seed, and references to
 * scene managers and cameras. Components fill in those references, as Battle_CameraMgr does in
 * Awake. It converts positions between the 3D and UI cameras and derives per-enemy and goblin gold
 * and box counts from the loot tables. It also builds a BattleMember from a stored hero for battle
 * setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleTeamInfo
{
    public NTM_LineUp[] m_Members;
    public NTM_Pet[] m_Pets;
    public string m_Name;
    public int m_Level;
}

public class Battle_Manager
{
    private const int LootTypeMoney = 50002;

    public static string[] s_BattleSceneNames = new string[] {
        "LV_Battle01", "LV_Battle02", "LV_Battle03", "LV_Battle04", "LV_Battle05", "LV_Battle06", "LV_Battle07"
    };

    public static HashSet<int> FollowUpSkills = new HashSet<int>();

	public static BattleTeamInfo[] Teams = null;
	public static bool PauseFlag = false;
	public static bool IsAutoBattle = false;

	public static int GoblinRound = -1;
	public static long BattleSeed = 0;
    public static int[][] StageLoots = null;
	public static Dictionary<string, int[][]> EnemyLoots = null;
    public static int[][] GoblinLoot = null;

    public static int[] PlunderCoinRound = null;
    public static int[] PlunderJadeRound = null;

    public static BattleDisp_Manager DispManager = null;
    public static Battle_ObjectMgr ObjectManager = null;
	public static BattleGround_PointsMgr PointsMgr = null;
	public static BattleDisp_HeroData[] HeroDatas = null;

	public static Camera Camera3D = null;
	public static Camera CameraUI = null;
	public static Battle_CameraMgr CameraMgr = null;
	public static BattleUI_HeroInfoBarMgr UI_HeroInfoBarMgr;
    public static BattleUI_FloatLabelMgr UI_FloatLabelMgr;

    // 使用随机函数选择
    public static string RandomBattleSceneName {
        get {
            // Random.Range with int bounds excludes the upper bound, so indexes 0 to 6 are picked.
            var ts = UnityEngine.Random.Range(0, s_BattleSceneNames.Length);
            return s_BattleSceneNames[ts];
        }
    }

    public static Transform CameraTarget {
        get {
            return CameraMgr.CameraTarget;
        }
    }

    private static GameObject m_SceneObj;
    public static GameObject SceneObj {
        get {
            // Unity's null check also treats a destroyed object as null, so the environment is
            // looked up again after it is gone.
            if (m_SceneObj == null) {
                m_SceneObj = GameObject.Find("Battle_Local_326/Environment");
            }
            return m_SceneObj;
        }
        set { m_SceneObj = value; }
    }

    public static Vector3 ConvPos3dToUI(Vector3 pos3d, float z = 1f)
    {
		if (Camera3D == null || CameraUI == null)
        {
            Debug.LogError("ConvPos3dToUI " + Camera3D + ", " + CameraUI);
            return pos3d;
        }

		// The 3D camera's screen point keeps x and y while z is replaced by the UI camera depth,
		// placing the point on the UI plane; without both cameras the input is returned unchanged.
		Vector3 temp = Camera3D.WorldToScreenPoint (pos3d);
		temp.z = z;
		return CameraUI.ScreenToWorldPoint (temp);
	}

	public static Vector3 ConvPosUITo3d(Vector3 posUI, float z)
	{
		if (Camera3D == null || CameraUI == null)
		{
            Debug.LogError("ConvPosUITo3d " + Camera3D + ", " + CameraUI);
			return posUI;
		}

		Vector3 temp = CameraUI.WorldToScreenPoint (posUI);
		temp.z = z;
		return Camera3D.ScreenToWorldPoint (temp);
	}



    public static void OpenHome()
    {
        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(SceneMgr.LastTownSceneName, true));
    }

    public static int GetHeroLootGold(int round, int heroIndex) 
    {
        if (EnemyLoots == null) {
            return 0;
        }
        // The gold multiple is truncated to int, so 1.5 counts as 1.
        var factor = (int)StageWrapper.GetGoldMultiple(-1);
        var ret = 0;
        // Example: round 2 and heroIndex 7 give 21, which is matched against dictionary keys
        // parsed as ints; a non-numeric key makes int.Parse throw.
        var enemyOrder = round * 10 + heroIndex - 6;
        foreach (var item in EnemyLoots) {
            var key = int.Parse(item.Key);
            if (key == enemyOrder) {
                var loots = item.Value;
                for (int i = 0; i < loots.Length; ++i) {
                    var loot = loots[i];
                    // Each loot row is read as type then amount; only the first money row counts,
                    // times the factor, e.g. amount 30 with factor 2 gives 60.
                    if (loot[0] == LootTypeMoney) {
                        ret += loot[1] * factor;
                        break;
                    }
                }
            }
        }

        return ret;
    }

    public static int GetHeroLootBox(int round, int heroIndex)
    {
        if (EnemyLoots == null) {
            return 0;
        }

        var ret = 0;
        var enemyOrder = round * 10 + heroIndex - 6;
        foreach (var item in EnemyLoots) {
            var key = int.Parse(item.Key);
            if (key == enemyOrder) {
                var loots = item.Value;
                for (int i = 0; i < loots.Length; ++i) {
                    var loot = loots[i];
                    if (loot[0] != LootTypeMoney) {
                        ret += loot[1];
                    }
                }
            }
        }

        // Non-money amounts are summed only to reduce them to a flag: 1 if any box loot exists,
        // otherwise 0.
        return ret > 0 ? 1 : 0;
    }

    public static int GetGoblinLootGold() 
    {
        if (GoblinLoot == null) {
            return 0;
        }

        var factor = (int)StageWrapper.GetGoldMultiple(-1);
        var ret = 0;
        // Same rule as the per-enemy gold: only the first money row counts, multiplied by the
        // truncated gold multiple.
        for (int i = 0; i < GoblinLoot.Length; ++i) {
            var loot = GoblinLoot[i];
            if (loot[0] == LootTypeMoney) {
                ret += loot[1] * factor;
                break;
            }
        }

        return ret;
    }

    public static int GetGoblinLootBox() 
    {
        if (GoblinLoot == null) {
            return 0;
        }

        var ret = 0;
        for (int i = 0; i < GoblinLoot.Length; ++i) {
            var loot = GoblinLoot[i];
            if (loot[0] != LootTypeMoney) {
                ret += loot[1];
            }
        }

        return ret > 0 ? 1 : 0;
    }

    public static BattleMember CreateBattleMember(int index)
    {
        var hero = HeroWrapper.GetHeroByIndex(index);
        var member = new BattleMember();

        // Only the hero with index 1 carries the player's active star value.
        if (hero.index == 1) {
            member.ActiveStar = PlayerData.ActiveStar;
        }
        member.RoleID = hero.id;
        member.Level = hero.level;
		member.Star = hero.Star;
		member.FoodRare = hero.Rare;
		member.Equips = new NTM_Equipment[hero.Equipids.Length];

		// Leader is set when this hero's id matches PlayerData.RobGoldAttackTeamLeader.
		if (hero.id == PlayerData.RobGoldAttackTeamLeader) {
			member.Leader = 1;
		}

		// Outside simulate mode a hero keeps its stored HP when positive and enters with 0
		// otherwise; in simulate mode HP is fixed at 100.
		if (!BattleDisp_Util.IsModeSimulate) {
			if (hero.HP > 0) {
				var heroBO = HeroWrapper.GetBattleHeroData (HeroWrapper.GetHeroLineupInfo (hero.id, false), 
					PlayerData.Pets.ToArray (),
					UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                    UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
				if (hero.HP != 0) {
					member.HP = hero.HP;
				} else {
					member.HP = heroBO.MaxHP;			
				}
			} else {
				member.HP = 0;
			}
		} else {
			var heroBO = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(hero.id, false), 
                PlayerData.Pets.ToArray(),
				UI_HeroCollectMain.HeroTagCollectDic,PlayerData.ActiveStar,
                UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
			member.HP = 100;
		}

		// Equipment ids are resolved one by one to the player's equipment entries, filling an
		// array sized to match.
		for (int i = 0; i < hero.Equipids.Length; ++i) {
			member.Equips [i] = EquipWrapper.GetPlayerEquipByIndex (hero.Equipids [i]);
		}
		// SkillLevel must have at least four entries, or these reads throw.
		member.Skill0 = hero.SkillLevel[0];
		member.Skill1 = hero.SkillLevel[1];
		member.Skill2 = hero.SkillLevel[2];
		member.Skill3 = hero.SkillLevel[3];
        member.PropertyBadges = SkillWrapper.GetHeroBadgesArryByID(hero.id);
        member.SkillBadge = hero.SkillBadge;
        member.SuperClass = hero.SuperClass;
		member.Flag = hero.Flag;

        return member;
    }
}
