/*
 * Loads the game's static data tables at start-up and offers typed lookups over them. s_InitTbls
 * is an ordered list of loader steps. Init and InitAsyn run those steps in order, guarded by
 * StaticData.s_GameDataBaseInited, and the last steps build derived state from tables loaded
 * earlier: town ranges, the localized-text map and arrays copied from numbered columns. Most
 * lookups then call GetData<T> for one row type and scan the list for the first match, returning
 * null, an empty row, zero or -1 on a miss. A few read the sorted dictionaries from
 * CreateGetFastData instead, which hold only what the ListToDict methods or the CannonDict getter
 * put in them, and the open-state checks also read live player and quest state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static facade over GameDataBase: instances hold no state, and every member below the constructor
/// is static.
/// </summary>
public class GameData : GameDataBase {
    public GameData() {

    }

    /// <summary>
    /// Ordered loader steps, each loading one named data source into the list kept for its row
    /// type. ResetTownInfo and the final post-processing step read rows loaded by earlier entries,
    /// so a new table's loader must be added before them.
    /// </summary>
    private static Action[] s_InitTbls = new Action[]
    {
        delegate()
        {
            LoadData<tbl_QuestInfo>("quest_info");
        },

        delegate()
        {
            LoadData<tbl_PlayerInfo>("player_info");
        },

        delegate()
        {
            LoadData<tbl_DialogInfo>("dialog_info");
        },

        delegate()
        {
            LoadData<tbl_NpcInfo>("npc_info");
        },

        delegate()
        {
            LoadData<tbl_HeroInfo>("hero_info");
        },

        delegate()
        {
            LoadData<tbl_HeroExpInfo>("hero_exp_info");
        },

        delegate()
        {
            // enemy_info, boss_info and cannon_info use the same row type, tbl_HeroInfo, as
            // hero_info, so which rows GetData<tbl_HeroInfo> returns afterwards is decided by how
            // LoadData handles repeated loads of one type.
            LoadData<tbl_HeroInfo>("enemy_info");
        },

        delegate()
        {
            LoadData<tbl_HeroInfo>("boss_info");
        },

        delegate()
        {
            LoadData<tbl_HeroInfo>("cannon_info");
        },

        delegate()
        {
            // cannon_ui_info is the source of tbl_CannonInfo, the rows that FindCannonInfo,
            // CannonDict and GetCannonSet read.
            LoadData<tbl_CannonInfo>("cannon_ui_info");
        },

        delegate()
        {
            LoadData<tbl_AttrControl>("attr_control");
        },

        delegate() {
            LoadData<tbl_ItemInfo>("item_info");
        },

        delegate()
        {
            LoadData<tbl_HeroCollectInfo>("hero_tag_collection");
        },

        delegate()
        {
            LoadData<tbl_ResInfo>("res_info");
        },

        delegate()
        {
            LoadData<tbl_FrameInfo>("frame_info");
        },

        delegate()
        {
            LoadData<tbl_HeroFrameInfo>("hero_frame_info");
        },

        delegate()
        {
            LoadData<tbl_HeroEvoCost>("hero_evo_cost");
        },

        delegate()
        {
            LoadData<tbl_ClassIcon>("class_icon");
        },
        
        delegate()
        {
            LoadData<tbl_EquipInfo>("equip_info");
        },

        delegate()
        {
            LoadData<tbl_StageInfo>("stage_info");
        },

        delegate()
        {
            LoadData<tbl_EquipStarCost>("equip_star_cost");
        },

        delegate()
        {
            LoadData<tbl_DungeonInfo>("dungeon_info");
        },

        delegate()
        {
            LoadData<tbl_WorldLevelRound>("world_level_round");
        },

        delegate()
        {
            LoadData<tbl_FoodInfo>("food_info");
        },

        delegate()
        {
            LoadData<tbl_Recipe>("recipe_info");
        },

        delegate()
        {
            LoadData<tbl_HeroFoodValue>("hero_food_value");
        },

        delegate()
        {
            LoadData<tbl_GemInfo>("gem_info");
        },

        delegate()
        {
            LoadData<tbl_EquipLvupCost>("equip_lvup_cost");
        },

        delegate()
        {
            // Three localization sources share the row type tbl_LocalizationText; DealLocalText
            // folds whatever GetData returns for that type into m_LocalText.
            LoadData<tbl_LocalizationText>("LocalizationText");
        },

        delegate()
        {
            LoadData<tbl_LocalizationText>("LocalizationText2");
        },

        delegate()
        {
            LoadData<tbl_LocalizationText>("LocalizationText3");
        },

        delegate()
        {
            LoadData<tbl_RandomNickName>("random_nickname_info");
        },

        delegate()
        {
            LoadData<tbl_StoryFightTeam>("storyfight_team_info");
        },

        delegate()
        {
            LoadData<tbl_HeroStateInfo>("hero_state_info");
        },

        delegate()
        {
            LoadData<tbl_TownInfo>("town_info");
        },


        delegate()
        {
            LoadData<tbl_CostGrow>("consumer_info");
        },

        delegate()
        {
            LoadData<tbl_VipConfig>("vip_info");
        },

        delegate()
        {
            LoadData<tbl_ShopInfo>("shop_info");
        },

        delegate()
        {
            LoadData<tbl_ShopDialogCondition>("shop_dialog_condition");
        },

        delegate()
        {
            LoadData<tbl_GroundEffect>("ground_effect");
        },

        delegate()
        {
            LoadData<tbl_MainUIControl>("main_ui_control");
        },
        
        delegate()
        {
            LoadData<tbl_RobGoldConsume>("gold_rob_consume");
        },

        delegate()
        {
            LoadData<tbl_RobGoldConfigure>("gold_rob_configure");
        },

        delegate()
        {
            LoadData<tbl_GameCourse>("game_course");
        },

        delegate() {
            LoadData<tbl_PlayerGuideArrow>("playerguide_arrow");
        },

        delegate()
        {
            LoadData<tbl_PlayerGuideNpc>("playerguide_Npc");
        },

        delegate()
        {
            LoadData<tbl_GameCourseAction>("game_courseaction");
        },

        delegate()
        {
            LoadData<tbl_ArenaReward>("arena_reward");
        },

        delegate()
        {
            LoadData<tbl_BadgeNpcInfo>("badge_npc_info");
        },

        delegate()
        {
            LoadData<tbl_BadgeInfo>("badge_info");
        },

        delegate()
        {
            LoadData<tbl_BadgeExp>("badge_exp");
        },

        delegate()
        {
            LoadData<tbl_BadgeLvupInfo>("badge_lvup_info");
        },

        delegate()
        {
            LoadData<tbl_BadgeUpanishadsInfo>("badge_upanishads_info");
        },

        delegate()
        {
            LoadData<tbl_AttrIndexInfo>("attr_info");
        },

        delegate()
        {
            LoadData<tbl_GoldRobRoad>("gold_rob_road");
        },

        delegate()
        {
            LoadData<tbl_GoldRobRoadpoint>("gold_rob_roadpoint");
        },

        delegate()
        {
            LoadData<tbl_LimitedInfo>("limited_info");
        },

        delegate()
        {
            LoadData<tbl_HeroPotentialInfo>("hero_potential_info");
        },

        delegate()
        {
            LoadData<tbl_SkillInfo>("skill_info");
        },

        delegate()
        {
            LoadData<tbl_EffectInfo>("effect_info");
        },

        delegate()
        {
            LoadData<tbl_GameGuide>("game_guide");
        },

        delegate()
        {
            LoadData<tbl_MailInfo>("system_mail_info");
        },

        delegate()
        {
            LoadData<tbl_MorphInfo>("morph_info");
        },
        delegate()
        {
            LoadData<tbl_SickSkillInfo>("combo_skill_info");
        },
        delegate()
        {
            LoadData<tbl_GameTips>("game_tips");
        },
        delegate()
        {
            LoadData<tbl_SystemOpenInfo>("sequence_info");
        },
        delegate()
        {
            LoadData<tbl_BattleCourse>("battle_course");
        },

        delegate()
        {
            LoadData<tbl_BtnTipInfo>("reddot_info");
        },
        delegate()
        {
            LoadData<tbl_BtnTipTrigger>("reddot_condition_info");
        },
        delegate()
        {
            LoadData<tbl_SkillEffectName>("skill_lvup_info");
        },
        delegate()
        {
            LoadData<tbl_HeroStrategyInfo>("herostrategy_info");
        },
        delegate()
        {
            LoadData<tbl_GoldStoneConfig>("alchemist_info");
        },
        delegate()
        {
            LoadData<tbl_AbnormalStateInfo>("abnormalstate_info");
        },
        delegate()
        {
            LoadData<tbl_Recharge>("recharge_info");
        },
        delegate()
        {
            LoadData<tbl_VipRightInfo>("vip_right_info");
        },
        delegate()
        {
            LoadData<tbl_WorldBossBuff>("worldboss_buff_info");
        },
        delegate()
        {
            LoadData<tbl_WorldBossRankReward>("worldboss_rank_reward");
        },
        delegate()
        {
            LoadData<tbl_WorldBossRecommondHero>("worldboss_recommond_hero");
        },
        delegate()
        {
            LoadData<tbl_WorldBossWeeklyReward>("worldboss_weekly_reward");
        },
        delegate()
        {
            LoadData<tbl_WorldBossDailyReward>("worldboss_daily_reward");
        },
        delegate()
        {
            LoadData<tbl_SoundEffectInfo>("soundeffect_info");
        },
        delegate()
        {
            LoadData<tbl_ComboSkillCostInfo>("comboskill_cost_info");
        },
        delegate()
        {
            LoadData<tbl_ComboSkillCostInfo2>("comboskill_cost2_info");
        },
        delegate()
        {
            LoadData<tbl_FundInfo>("fund_info");
        },
        delegate()
        {
            LoadData<tbl_WorldBossInfo>("worldboss_info");
        },
        delegate()
        {
            LoadData<tbl_GuildBadge>("guild_badge");
        },
        delegate()
        {
            LoadData<tbl_GuildDonate>("guild_donate");
        },
        delegate()
        {
            LoadData<tbl_GuildStage>("guild_stage");
        },
        delegate()
        {
            LoadData<tbl_HeroTagInfo>("hero_tag_info");
        },
        delegate()
        {
            LoadData<tbl_PackageControl>("package_control");
        },
        delegate()
        {
            LoadData<tbl_GuildSequenceInfo>("guild_sequence_info");
        },
        delegate()
        {
            LoadData<tbl_GuildSkill>("guild_skill");
        },
        delegate()
        {
            LoadData<tbl_GuildResetConsumption>("guild_reset_consumption");
        },
        delegate()
        {
            LoadData<tbl_GemFragmentInfo>("gem_fragment_info");
        },
        delegate()
        {
            LoadData<tbl_ArenaScoreReward>("arena_score_reward");
        },
        delegate()
        {
            LoadData<tbl_ArenaRankReward>("arena_rank_reward");
        },
        delegate()
        {
            LoadData<tbl_SignAccumulation>("sign_accumulation");
        },
        delegate()
        {
            LoadData<tbl_SoulBox>("soul_chest");
        },
        delegate()
        {
            LoadData<tbl_SoulShop>("soul_merchant");
        },
        delegate()
        {
            LoadData<tbl_SoulRankListReward>("soul_rank_reward");
        },
        delegate()
        {
            LoadData<tbl_PetExp>("pet_exp_info");
        },
        delegate()
        {
            LoadData<tbl_PetAttr>("pet_att_info");
        },
        delegate()
        {
            LoadData<tbl_PetSkill>("pet_skill_info");
        },
        delegate()
        {
            LoadData<tbl_PetLearnSkillTime>("pet_learnskill_info");
        },
        delegate()
        {
            LoadData<tbl_HeroGemEffect>("hero_gem_effect_info");
        },
        delegate()
        {
            LoadData<tbl_ConsignationInfo>("mission_info");
        },
        delegate()
        {
            LoadData<tbl_ConsignationReward>("mission_reward_group");
        },
        delegate()
        {
            LoadData<tbl_ConsignationConfig>("mission_description");
        },
        delegate()
        {
            LoadData<tbl_ConsignationCondition>("mission_requirement");
        },
        delegate()
        {
            LoadData<tbl_DriftBottleInfo>("drift_bottle_info");
        },
        delegate()
        {
            LoadData<tbl_CannonCost>("cannon_cost_info");
        },
        delegate()
        {
            LoadData<tbl_RobTitle>("rob_title");
        },
        delegate()
        {
            LoadData<tbl_FirstPay>("firsttouch_info");
        },
        delegate()
        {
            LoadData<tbl_ItemConfig>("item_config");
        },
        delegate()
        {
            LoadData<tbl_worldMapControl>("worldmap_control");
        },
        delegate () {
            LoadData<tbl_towers_info>("towers_info");
        },
        delegate () {
            LoadData<tbl_Notification>("push_info");
        },
        delegate () {
            LoadData<tbl_common_spr>("common_spr");
        },
        delegate()
        {
            LoadData<tbl_PsdText>("PsdText");
        },
        delegate()
        {
            // block_word uses plain string as its row type, and CheckBlockWord reads it back with
            // GetData<string>.
            LoadData<string>("block_word");
        },
        delegate()
        {
            LoadData<tbl_RankInfo>("rank_info");
        },
        delegate()
        {
            LoadData<tbl_StarBoxInfo>("dungeonchest_info");
        },
        delegate()
        {
            LoadData<tbl_FightTeamInfo>("fightteam_info");
        },
        delegate()
        {
            LoadData<tbl_GuildDamageRewardInfo>("guild_add_reward");
        },
        delegate()
        {
            LoadData<tbl_GuildLogInfo>("guild_log");
        },
        delegate()
        {
            LoadData<tbl_EquipRecast>("equip_recast");
        },
        delegate()
        {
            LoadData<tbl_EquipExpCost>("jewelry_exp_info");
        },
        delegate()
        {
            LoadData<tbl_UnlockCondition>("unlock_condition");
        },
        delegate()
        {
            LoadData<tbl_NewFucInfo>("newfunction_info");
        },
        delegate()
        {
            LoadData<tbl_Elite_Box>("elite_box");
        },
        delegate()
        {
            LoadData<tbl_MainUITip>("task_guide");
        },
        delegate()
        {
            LoadData<tbl_RollingNotice>("rolling_notice");
        },
        delegate()
        {
            LoadData<tbl_BossIntroduction>("boss_introduction");
        },
        delegate()
        {
            LoadData<tbl_GolbalRobot>("robot_config");
        },
        delegate()
        {
            LoadData<tbl_Cannon_Lvup>("cannon_lvup");
        },
        delegate()
        {
            LoadData<tbl_Cannon_Rareup>("cannon_rare_up");
        },
        delegate()
        {
            LoadData<tbl_ExpeditionRrankReward>("rob_rank_reward");
        },
        delegate()
        {
            LoadData<tbl_LuckeyCat>("diamond_cat");
        },
        delegate()
        {
            LoadData<tbl_ExChangeCondition>("activity_info");
        },
        delegate()
        {
            LoadData<tbl_EntrustInfo>("mission_unlock");
        },
        delegate()
        {
            LoadData<tbl_EntrustAnim>("mission_animation");
        },
        delegate () {
            LoadData<tbl_GuildRankReward>("guild_rankingaward");
        },
        delegate() {
            LoadData<tbl_KK_InviteReward>("kakao_friendgift");
        },
        delegate()
        {
            // Placed after town_info's loader because it rewrites RangeMin in those rows.
            ResetTownInfo();
        },

        delegate()
        {
            // Reads the config text asset from the local resource path, parses it as JSON into a
            // GameConfig, and lets InitData apply the parsed values.
            TextAsset asset = ResourceMgr.GetRes<TextAsset>(GameDataBase.LOCAL_RES_PATH + "config", true);
            GameConfig config = GameJson.ToObject<GameConfig>(asset.text);
            config.InitData(); 
        },

        delegate()
        {
            // DealLocalText needs the three localization sources, InitialTagEffect needs
            // hero_tag_collection, InitialSkillBadge needs combo_skill_info and InitialPetInfo
            // needs pet_att_info, so this step must stay last.
            DealLocalText();
            InitialTagEffect();
            InitialSkillBadge();
            InitialPetInfo();
            
        },
    };

    /// <summary>
    /// Localized text keyed by the lower-cased concatenation of a row's File and Key. DealLocalText
    /// fills it, GetLocalText reads it and ClearLocalText empties it.
    /// </summary>
    private static Dictionary<string, string> m_LocalText = new Dictionary<string, string>();


    /// <summary>
    /// Sets each town's RangeMin to one above the previous town's Range. With Range values 10, 25
    /// and 40 in list order, the second row gets RangeMin 11 and the third gets 26. The first row
    /// keeps its loaded RangeMin. The ranges join up only when rows are listed in ascending Range
    /// order.
    /// </summary>
    public static void ResetTownInfo()
    {
        List<tbl_TownInfo> list = GetData<tbl_TownInfo>();
        if (list == null) return;
        for(int i = 1;i < list.Count;i++)
        {
            tbl_TownInfo info = list[i];
            info.RangeMin = list[i - 1].Range + 1;
        }
    }


    /// <summary>
    /// Coroutine form of Init. Every loader step runs synchronously during the first MoveNext, and
    /// then the iterator ends without yielding a value. It shares the flag with Init, so whichever
    /// of the two runs first does the loading and later calls to either do nothing.
    /// </summary>
    public static IEnumerator InitAsyn()
    {

        if (!StaticData.s_GameDataBaseInited) {
            // Set before the loop, so if a step throws, the flag stays set and later calls will
            // not retry the remaining steps.
            StaticData.s_GameDataBaseInited = true;
            float last = Time.realtimeSinceStartup;
            int i = 0;

            while (i < s_InitTbls.Length) {
                    s_InitTbls[i]();
                    ++i;
            } // while

        }
        yield break;
    }
    /// <summary>
    /// Synchronous loader: runs every step of s_InitTbls in array order when the shared StaticData
    /// flag is still clear.
    /// </summary>
    public static void Init()
    {
        if (!StaticData.s_GameDataBaseInited)
        {
            Debug.Log("GameData inited.");
            StaticData.s_GameDataBaseInited = true;
            for (int i = 0; i < s_InitTbls.Length; ++i)
            {
                s_InitTbls[i]();
            }
        }
    }

    /// <summary>
    /// Builds the set of icon paths to preload. For every res_info row it takes element 0 of
    /// Icon_2D, Body_2D, Talk_2D and InBattle_2D and prefixes it with "Icons/". The HashSet merges
    /// paths shared between rows or between a row's four entries. Each of those arrays needs at
    /// least one element.
    /// </summary>
    public static HashSet<string> GetPreloadResPath()
    {
        HashSet<string> pre_path = new HashSet<string>();
        List<tbl_ResInfo> list = GetData<tbl_ResInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ResInfo info = list[i];
            pre_path.Add("Icons/" + info.Icon_2D[0]);
            pre_path.Add("Icons/" + info.Body_2D[0]);
            pre_path.Add("Icons/" + info.Talk_2D[0]);
            pre_path.Add("Icons/" + info.InBattle_2D[0]);
        }
        return pre_path;
    }

    /// <summary>
    /// Fills the tbl_HeroInfo dictionary that FindCharacterInfo reads, keyed by ID. It also copies
    /// the numbered Skill0 to Skill7 columns into the Skill array, which must already have eight
    /// slots. A repeated ID keeps the last row in list order, and a second call overwrites the same
    /// keys rather than adding entries.
    /// </summary>
    public static void HeroListToDict()
    {
        SortedDictionary<int, tbl_HeroInfo> dict = CreateGetFastData<tbl_HeroInfo>();
        List<tbl_HeroInfo> list = GameData.GetData<tbl_HeroInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_HeroInfo tbl = list[i];
            dict[tbl.ID] = tbl;
            tbl.Skill[0] = tbl.Skill0;
            tbl.Skill[1] = tbl.Skill1;
            tbl.Skill[2] = tbl.Skill2;
            tbl.Skill[3] = tbl.Skill3;
            tbl.Skill[4] = tbl.Skill4;
            tbl.Skill[5] = tbl.Skill5;
            tbl.Skill[6] = tbl.Skill6;
            tbl.Skill[7] = tbl.Skill7;
        }
    }

    /// <summary>
    /// FindEquipInfo reads only this dictionary, so an equipment ID not indexed here is reported as
    /// missing there.
    /// </summary>
    public static void EquipListToDict()
    {
        SortedDictionary<int, tbl_EquipInfo> dict = CreateGetFastData<tbl_EquipInfo>();
        List<tbl_EquipInfo> list = GameData.GetData<tbl_EquipInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_EquipInfo tbl = list[i];
            dict[tbl.ID] = tbl;
        }
    }

    /// <summary>
    /// Food rows keyed by ID; FindFoodInfo reads only this dictionary, and a repeated ID keeps the
    /// last row.
    /// </summary>
    public static void FoodListToDict()
    {
        SortedDictionary<int, tbl_FoodInfo> dict = CreateGetFastData<tbl_FoodInfo>();
        List<tbl_FoodInfo> list = GameData.GetData<tbl_FoodInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_FoodInfo tbl = list[i];
            dict[tbl.ID] = tbl;
        }
    }

    /// <summary>
    /// Skill rows keyed by ID for FindSkillInfo; until this runs, every FindSkillInfo call except
    /// -1 logs a failure.
    /// </summary>
    public static void SkillListToDict()
    {
        SortedDictionary<int, tbl_SkillInfo> dict = CreateGetFastData<tbl_SkillInfo>();
        List<tbl_SkillInfo> list = GameData.GetData<tbl_SkillInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_SkillInfo tbl = list[i];
            dict[tbl.ID] = tbl;
        }
    }

    /// <summary>
    /// Effect rows keyed by ID for FindEffectInfo, with the same last-row-wins rule for repeated
    /// IDs.
    /// </summary>
    public static void EffectListToDict()
    {
        SortedDictionary<int, tbl_EffectInfo> dict = CreateGetFastData<tbl_EffectInfo>();
        List<tbl_EffectInfo> list = GameData.GetData<tbl_EffectInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_EffectInfo tbl = list[i];
            dict[tbl.ID] = tbl;
        }
    }

    /// <summary>
    /// Copies each medal stat's five numbered columns into its array, so index n-1 holds column n;
    /// for example, Medal_ATK[2] receives Medal_ATK3. Each array must already have five slots, and
    /// hero_tag_collection must be loaded, because a null list makes the foreach throw.
    /// </summary>
    public static void InitialTagEffect()
    {
        List<tbl_HeroCollectInfo> tblList = GameData.GetHeroCollectInfoAll();
        foreach (tbl_HeroCollectInfo tbl in tblList)
        {
            tbl.Medal_money[0] = tbl.Medal_money1;
            tbl.Medal_money[1] = tbl.Medal_money2;
            tbl.Medal_money[2] = tbl.Medal_money3;
            tbl.Medal_money[3] = tbl.Medal_money4;
            tbl.Medal_money[4] = tbl.Medal_money5;
            tbl.Medal_Property[0] = tbl.Medal_Property1;
            tbl.Medal_Property[1] = tbl.Medal_Property2;
            tbl.Medal_Property[2] = tbl.Medal_Property3;
            tbl.Medal_Property[3] = tbl.Medal_Property4;
            tbl.Medal_Property[4] = tbl.Medal_Property5;
            tbl.Medal_ATK[0] = tbl.Medal_ATK1;
            tbl.Medal_ATK[1] = tbl.Medal_ATK2;
            tbl.Medal_ATK[2] = tbl.Medal_ATK3;
            tbl.Medal_ATK[3] = tbl.Medal_ATK4;
            tbl.Medal_ATK[4] = tbl.Medal_ATK5;
            tbl.Medal_DEF[0] = tbl.Medal_DEF1;
            tbl.Medal_DEF[1] = tbl.Medal_DEF2;
            tbl.Medal_DEF[2] = tbl.Medal_DEF3;
            tbl.Medal_DEF[3] = tbl.Medal_DEF4;
            tbl.Medal_DEF[4] = tbl.Medal_DEF5;
            tbl.Medal_HP[0] = tbl.Medal_HP1;
            tbl.Medal_HP[1] = tbl.Medal_HP2;
            tbl.Medal_HP[2] = tbl.Medal_HP3;
            tbl.Medal_HP[3] = tbl.Medal_HP4;
            tbl.Medal_HP[4] = tbl.Medal_HP5;
            tbl.Medal_SPD[0] = tbl.Medal_SPD1;
            tbl.Medal_SPD[1] = tbl.Medal_SPD2;
            tbl.Medal_SPD[2] = tbl.Medal_SPD3;
            tbl.Medal_SPD[3] = tbl.Medal_SPD4;
            tbl.Medal_SPD[4] = tbl.Medal_SPD5;
        }
    }

    /// <summary>
    /// Copies SkillID0 to SkillID6 into SkillID[0] to SkillID[6] for every combo_skill_info row;
    /// the array needs seven slots.
    /// </summary>
    public static void InitialSkillBadge()
    {
        List<tbl_SickSkillInfo> tblList = GameData.GetData<tbl_SickSkillInfo>();
        for(int i = 0;i < tblList.Count;i++)
        {
            tblList[i].SkillID[0] = tblList[i].SkillID0;
            tblList[i].SkillID[1] = tblList[i].SkillID1;  
            tblList[i].SkillID[2] = tblList[i].SkillID2;
            tblList[i].SkillID[3] = tblList[i].SkillID3;
            tblList[i].SkillID[4] = tblList[i].SkillID4;
            tblList[i].SkillID[5] = tblList[i].SkillID5;
            tblList[i].SkillID[6] = tblList[i].SkillID6;
        }
    }

    /// <summary>
    /// Copies columns 1 to 5 of Property, PropertyBase and PropertyRatio into zero-based arrays, so
    /// PropertyRatio[4] ends up holding PropertyRatio5. Each array needs five slots.
    /// </summary>
    public static void InitialPetInfo()
    {
        List<tbl_PetAttr> tblList = GameData.GetData<tbl_PetAttr>();
        for(int i = 0;i < tblList.Count;i++)
        {
            tblList[i].Property[0] = tblList[i].Property1;
            tblList[i].Property[1] = tblList[i].Property2;
            tblList[i].Property[2] = tblList[i].Property3;
            tblList[i].Property[3] = tblList[i].Property4;
            tblList[i].Property[4] = tblList[i].Property5;
            tblList[i].PropertyBase[0] = tblList[i].PropertyBase1;
            tblList[i].PropertyBase[1] = tblList[i].PropertyBase2;
            tblList[i].PropertyBase[2] = tblList[i].PropertyBase3;
            tblList[i].PropertyBase[3] = tblList[i].PropertyBase4;
            tblList[i].PropertyBase[4] = tblList[i].PropertyBase5;
            tblList[i].PropertyRatio[0] = tblList[i].PropertyRatio1;
            tblList[i].PropertyRatio[1] = tblList[i].PropertyRatio2;
            tblList[i].PropertyRatio[2] = tblList[i].PropertyRatio3;
            tblList[i].PropertyRatio[3] = tblList[i].PropertyRatio4;
            tblList[i].PropertyRatio[4] = tblList[i].PropertyRatio5;
        }
    }
    
    /// <summary>
    /// -1 means no skill and returns null without a log line. Other IDs are looked up in the
    /// dictionary filled by SkillListToDict, and a miss returns null with a log line.
    /// </summary>
    public static tbl_SkillInfo FindSkillInfo(int id)
    {
        if (id == -1) return null;

        tbl_SkillInfo tbl = null;
        SortedDictionary<int, tbl_SkillInfo> dict = CreateGetFastData<tbl_SkillInfo>();
        if (dict.ContainsKey(id))
        {
            tbl = dict[id];
        }

        if(tbl == null)
        {
            Debug.Log("Find tbl_SkillInfo " + id + " failed.");
        }
        return tbl;
    }

    /// <summary>
    /// Same contract as FindSkillInfo: -1 returns null silently, and other IDs go to the dictionary
    /// filled by EffectListToDict, with a logged miss.
    /// </summary>
    public static tbl_EffectInfo FindEffectInfo(int id)
    {
        if (id == -1) return null;
        SortedDictionary<int, tbl_EffectInfo> dict = CreateGetFastData<tbl_EffectInfo>();
        if (dict.ContainsKey(id))
        {
            return dict[id];
        }
        Debug.Log("Find tbl_EffectInfo " + id + " failed.");
        return null;
    }

    /// <summary>
    /// Both 0 and -1 mean no badge and return null silently. Other IDs are scanned linearly, and a
    /// miss is logged.
    /// </summary>
    public static tbl_BadgeInfo FindBadgeInfo(int id)
    {
        if (id == -1 || id == 0) return null;
        List<tbl_BadgeInfo> list = GetData<tbl_BadgeInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_BadgeInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        Debug.Log("Find tbl_BadgeInfo " + id + " failed.");
        return null;
    }
    /// <summary>
    /// Returns the LookID array of the first badge whose Type matches, so the earliest row decides
    /// when several badges share a type. A miss logs and returns null.
    /// </summary>
    public static int[] FindBadgeLookIDByType(int _Type)
    {
        List<tbl_BadgeInfo> list = GetData<tbl_BadgeInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_BadgeInfo tbl = list[i];
            if (tbl.Type == _Type)
                return tbl.LookID;
        }
        Debug.Log("Find Badge LookID" + _Type + " failed.");
        return null;
    }

    /// <summary>
    /// Returns the first row whose Number is strictly greater than the argument. With Number values
    /// 10, 20 and 50 in that order, 10 and 19 both yield the 20 row, and 50 or more yields null.
    /// The result is the next threshold only when rows are in ascending Number order.
    /// </summary>
    public static tbl_GoldStoneConfig GetGoldStoneConfig(int number)
    {
        List<tbl_GoldStoneConfig> list = GetData<tbl_GoldStoneConfig>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Number > number)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Exact match on pID_kk over the list GetRecharge returns for its default flag; the first
    /// matching row wins.
    /// </summary>
    public static tbl_Recharge GetRechargeByPID(string pID)
    {
        List<tbl_Recharge> list = GetRecharge();
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].pID_kk == pID)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Same scan as GetRechargeByPID, keyed by the numeric ID.
    /// </summary>
    public static tbl_Recharge GetRechargeByID(int ID)
    {
        List<tbl_Recharge> list = GetRecharge();
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ID == ID)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// With ShowFlag 1, returns a new list without rows whose CurrencyType is "VND", and
    /// CurrencyType must be non-null in that branch. Any other flag returns the list obtained from
    /// GetData itself, not a copy, so changes to it reach that list.
    /// </summary>
    public static List<tbl_Recharge> GetRecharge(int ShowFlag = (int)RechargeFlag.normal)
    {
        List<tbl_Recharge> ret = new List<tbl_Recharge>();
        List<tbl_Recharge> list = GetData<tbl_Recharge>();
        if (ShowFlag == 1)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].CurrencyType.Equals("VND"))
                {
                    ret.Add(list[i]);
                }
            }
        }
        else
        {
            ret = list;
        }
        return ret;
    }


    /// <summary>
    /// Every vip_right_info row for the level, in table order; an unknown level gives an empty list
    /// rather than null.
    /// </summary>
    public static List<tbl_VipRightInfo> GetVipRightInfo(int vipLevel)
    {
        List<tbl_VipRightInfo> list = GetData<tbl_VipRightInfo>();
        List<tbl_VipRightInfo> ret = new List<tbl_VipRightInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (vipLevel == list[i].Vip_Lv)
                ret.Add(list[i]);
        }
        return ret;
    }

    /// <summary>
    /// First world-boss buff row with the ID, or null.
    /// </summary>
    public static tbl_WorldBossBuff GetWorldBossBuff(int ID)
    {
        List<tbl_WorldBossBuff> list = GetData<tbl_WorldBossBuff>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (ID == list[i].ID)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// SkillID of the first buff row with the ID; -1 when no row has it.
    /// </summary>
    public static int GetWorldBossBuffSkillID(int ID)
    {
        List<tbl_WorldBossBuff> list = GetData<tbl_WorldBossBuff>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (ID == list[i].ID)
                return list[i].SkillID;
        }
        return -1;
    }

    /// <summary>
    /// Both the hero and the boss must match; the first such pairing in the table wins.
    /// </summary>
    public static tbl_WorldBossRecommondHero GetWorldBossRecommondHero(int HeroID, int BossID) {
        List<tbl_WorldBossRecommondHero> list = GetData<tbl_WorldBossRecommondHero>();
        for (int i = 0; i < list.Count; ++i) {
            if (HeroID == list[i].HeroID && BossID == list[i].VsBossID)
                return list[i];
        }
        return null;
    }


    /// <summary>
    /// Finds the row whose inclusive PlayerRank range contains the rank, then returns the row just
    /// before it in table order. With rows [1,1], [2,3] and [4,10], rank 5 matches [4,10] and
    /// returns [2,3]. Rank 1 matches the first row and returns null, as does a rank in no range.
    /// </summary>
    public static tbl_WorldBossRankReward GetWorldBossRankReward2(int rank)
    {
        List<tbl_WorldBossRankReward> list = GetData<tbl_WorldBossRankReward>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].PlayerRank[0] <= rank &&
                list[i].PlayerRank[1] >= rank)
            {
                if (i > 0)
                {
                    return list[i - 1];
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the row whose inclusive range PlayerRank[0] to PlayerRank[1] contains the rank; with
    /// [4,10], ranks 4 and 10 both match. Where ranges overlap, the earlier row wins.
    /// </summary>
    public static tbl_WorldBossRankReward GetWorldBossRankReward(int rank)
    {
        List<tbl_WorldBossRankReward> list = GetData<tbl_WorldBossRankReward>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].PlayerRank[0] <= rank &&
                list[i].PlayerRank[1] >= rank)
                return list[i];
        }
        return null;
    }


    /// <summary>
    /// Exact, case-sensitive match on Path; null when the table is absent or no row matches.
    /// </summary>
    public static tbl_SoundEffectInfo GetSoundByPath(string path)
    {
        List<tbl_SoundEffectInfo> list = GameData.GetData<tbl_SoundEffectInfo>();
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            if(list[i].Path.Equals(path))
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The first sound row serves as the default; null when the table is missing or empty.
    /// </summary>
    public static tbl_SoundEffectInfo GetSoundDefault() {
        List<tbl_SoundEffectInfo> list = GameData.GetData<tbl_SoundEffectInfo>();
        if (list == null) return null;
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// Matches the argument against StageID; the first row wins.
    /// </summary>
    public static tbl_towers_info FindTowersInfo(int ID)
    {
        List<tbl_towers_info> list = GetData<tbl_towers_info>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_towers_info tbl = list[i];
            if (tbl.StageID == ID)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Both the stage ID and the round number must match; a miss logs them joined as
    /// "levelID_round".
    /// </summary>
    public static tbl_WorldLevelRound FindStageRoundInfo(int levelID, int round)
    {
        List<tbl_WorldLevelRound> list = GetData<tbl_WorldLevelRound>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_WorldLevelRound tbl = list[i];
            if (tbl.ID == levelID && tbl.RoundNum == round)
                return tbl;
        }
        Debug.Log("Find tbl_WorldLevelRound " + levelID + "_" + round + " failed.");
        return null;
    }

    /// <summary>
    /// All rounds of one stage in table order; empty when the stage has none.
    /// </summary>
    public static List<tbl_WorldLevelRound> FindStageRoundsInfo(int stageID)
    {
        List<tbl_WorldLevelRound> tbl = new List<tbl_WorldLevelRound>();
        List<tbl_WorldLevelRound> list = GetData<tbl_WorldLevelRound>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_WorldLevelRound tbl2 = list[i];
            if (tbl2.ID == stageID)
                tbl.Add(tbl2);
        }
        return tbl;
    }

    /// <summary>
    /// Town row by its Index field, or null.
    /// </summary>
    public static tbl_TownInfo FindTownInfo(int index)
    {
        List<tbl_TownInfo> list = GetData<tbl_TownInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_TownInfo tbl = list[i];
            if (tbl.Index == index)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Matches the Level field against the name; the first row wins, and a miss returns null
    /// without logging.
    /// </summary>
    public static tbl_TownInfo FindTownInfoByName(string townName)
    {
        List<tbl_TownInfo> list = GetData<tbl_TownInfo>();
        for (int i = 0; i < list.Count; ++i) {
            tbl_TownInfo tbl = list[i];
            if (tbl.Level == townName)
                return tbl;
        }
        return null;
    }

    //获取城镇的数量
    public static int GetTownCount()
    {
        // Returns the row count minus one, so an empty town table gives -1.
        List<tbl_TownInfo> list = GetData<tbl_TownInfo>();
        return list.Count - 1;
    }
    /// <summary>
    /// Stage row by StageID, or null.
    /// </summary>
    public static tbl_StageInfo FindStageInfo(int id)
    {
        List<tbl_StageInfo> list = GetData<tbl_StageInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_StageInfo tbl = list[i];
            if (tbl.StageID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Every stage sharing a StageIndex, in table order.
    /// </summary>
    public static List<tbl_StageInfo> FindStageInfoByIndex(int index)
    {
        List<tbl_StageInfo> list = GetData<tbl_StageInfo>();
        List<tbl_StageInfo> listRet = new List<tbl_StageInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_StageInfo tbl = list[i];
            if (tbl.StageIndex == index)
                listRet.Add(tbl);
        }
        return listRet;
    }

    /// <summary>
    /// Linear scan by ID; a miss is logged as an error and returns null.
    /// </summary>
    public static tbl_NpcInfo FindNpcInfo(int id)
    {
        List<tbl_NpcInfo> list = GetData<tbl_NpcInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_NpcInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        Debug.LogError("Find NPC " + id + " failed.");
        return null;
    }

    /// <summary>
    /// Battle points are the NPC rows with LookID -1. Returns the first such row for the level and
    /// logs an error when the level has none.
    /// </summary>
    public static tbl_NpcInfo FindBattlePoint(string levelName)
    {
        List<tbl_NpcInfo> list = GetData<tbl_NpcInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_NpcInfo tbl = list[i];
            if (tbl.LookID == -1 && tbl.Level == levelName)
            {
                return tbl;
            }
        }
        Debug.LogError("Find NPC " + levelName + " failed.");
        return null;
    }

    /// <summary>
    /// Every NPC row of the level, in table order, with no filter on LookID, so battle-point rows
    /// are included.
    /// </summary>
    public static List<tbl_NpcInfo> FindNpcInfoByLevel(string levelName)
    {
        List<tbl_NpcInfo> tbl = new List<tbl_NpcInfo>();
        List<tbl_NpcInfo> list = GetData<tbl_NpcInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_NpcInfo tbl2 = list[i];
            if (tbl2.Level == levelName)
                tbl.Add(tbl2);
        }
        return tbl;
    }

    /// <summary>
    /// Compares the row's integer Type with the enum value cast to int; the first row matching both
    /// wins.
    /// </summary>
    public static tbl_NpcInfo FindNpcInfoByLevelAndType(string levelName, NpcTypeEnum type)
    {
        List<tbl_NpcInfo> list = GetData<tbl_NpcInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_NpcInfo tbl = list[i];
            if (tbl.Level == levelName && tbl.Type == (int)type)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Same match as FindTownInfoByName, but a miss is logged as an error.
    /// </summary>
    public static tbl_TownInfo FindTownInfo(string levelName)
    {
        List<tbl_TownInfo> list = GetData<tbl_TownInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_TownInfo tbl = list[i];
            if (tbl.Level == levelName)
                return tbl;
        }
        Debug.LogError("Find Town " + levelName + " failed.");
        return null;
    }

    public static List<tbl_HeroInfo> FindAllCharacterInfo()
    {
        return GetData<tbl_HeroInfo>();
    }

    /// <summary>
    /// Reads the dictionary filled by HeroListToDict. A miss returns a newly constructed
    /// tbl_HeroInfo with default fields rather than null, so callers cannot detect a miss with a
    /// null check.
    /// </summary>
    public static tbl_HeroInfo FindCharacterInfo(int id)
    {
        SortedDictionary<int, tbl_HeroInfo> dict = CreateGetFastData<tbl_HeroInfo>();
        if (dict.ContainsKey(id))
        {
            return dict[id];
        }
        return new tbl_HeroInfo();
    }

    /// <summary>
    /// Linear scan of cannon_ui_info rows by ID, or null.
    /// </summary>
    public static tbl_CannonInfo FindCannonInfo(int id)
    {
        List<tbl_CannonInfo> list = GetData<tbl_CannonInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_CannonInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Same linear ID scan as FindCannonInfo(int).
    /// </summary>
    public static tbl_CannonInfo FindCannonInfoByID(int id)
    {
        List<tbl_CannonInfo> list = GetData<tbl_CannonInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_CannonInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    public static List<tbl_CannonInfo> FindCannonInfo()
    {
        return GetData<tbl_CannonInfo>();
    }

    /// <summary>
    /// The cannon table (cannon_ui_info) by ID: the fast lookup of tbl_CannonInfo, filled on first use.
    /// </summary>
    public static SortedDictionary<int, tbl_CannonInfo> CannonDict
    {
        // Fills the dictionary lazily on the first read that finds it empty. If the table has no
        // rows, the dictionary stays empty and the scan repeats on every read. A repeated ID keeps
        // the last row.
        get
        {
            SortedDictionary<int, tbl_CannonInfo> dict = CreateGetFastData<tbl_CannonInfo>();
            if (dict.Count == 0)
            {
                List<tbl_CannonInfo> list = GetData<tbl_CannonInfo>();
                for (int i = 0; i < list.Count; ++i)
                {
                    dict[list[i].ID] = list[i];
                }
            }
            return dict;
        }
    }

    /// <summary>
    /// Distinct SiegeWeaponID values over all cannon rows. Passing them through a HashSet removes
    /// duplicates, and the order of the returned list does not follow table order.
    /// </summary>
    public static List<int> GetCannonSet()
    {
        HashSet<int> enums = new HashSet<int>();
        List<tbl_CannonInfo> tblList = GameData.GetData<tbl_CannonInfo>();
        for(int i = 0,count = tblList.Count;i < count;++i)
        {
            tbl_CannonInfo tbl = tblList[i];
            enums.Add(tbl.SiegeWeaponID);
        }
        List<int> ret = enums.ToList();
        return ret;

    }

    /// <summary>
    /// Class and Property must both match, though the error logged on a miss names only the class.
    /// </summary>
    public static tbl_AttrControl GetAttrControl(int Class, int property)
    {
        List<tbl_AttrControl> list = GetData<tbl_AttrControl>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_AttrControl tbl = list[i];
            if (tbl.Class == Class && tbl.Property == property)
                return tbl;
        }
        Debug.LogError("GetAttrControl: " + Class + " Info Faild");
        return null;
    }

    /// <summary>
    /// Linear scan by ID; a miss is logged as an error.
    /// </summary>
    public static tbl_ItemInfo FindItemInfo(int id)
    {
        List<tbl_ItemInfo> list = GetData<tbl_ItemInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ItemInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        Debug.LogError("FindItemInfo: " + id + " faild");
        return null;
    }

    /// <summary>
    /// IDs of zero or below return null without logging. Other IDs go to the dictionary filled by
    /// EquipListToDict, and a miss is logged as an error.
    /// </summary>
    public static tbl_EquipInfo FindEquipInfo(int id)
    {
        if (id <= 0) return null;

        SortedDictionary<int, tbl_EquipInfo> dict = CreateGetFastData<tbl_EquipInfo>();
        if (dict.ContainsKey(id))
        {
            return dict[id];
        }

        Debug.LogError("FindEquipInfo: " + id + " faild");
        return null;
    }
    /// <summary>
    /// The first row matching rarity, class and type wins. The log joins the three numbers with no
    /// separator, so rare 1, class 2 and type 3 print as "123".
    /// </summary>
    public static tbl_EquipInfo FindEquipInfoByRaraClassAndType(int Rara, int Class, int Type)
    {
        List<tbl_EquipInfo> list = GetData<tbl_EquipInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_EquipInfo tbl = list[i];
            if (tbl.Rare == Rara && tbl.Class == Class && tbl.Type == Type)
                return tbl;
        }
        Debug.LogError("Find res lookid: " + Rara + Class + Type + " failed.");
        return null;
    }

    public static List<tbl_EquipInfo> GetEquipAll() {
        return GameData.GetData<tbl_EquipInfo>();
    }

    /// <summary>
    /// Matches on LookID and logs an error when nothing matches.
    /// </summary>
    public static tbl_ResInfo FindResInfo(int lookID)
    {
        List<tbl_ResInfo> list = GetData<tbl_ResInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ResInfo tbl = list[i];
            if (tbl.LookID == lookID)
                return tbl;
        }
        Debug.LogError("Find res lookid: " + lookID + " failed.");
        return null;
    }

    /// <summary>
    /// Class and rarity must both match; null otherwise.
    /// </summary>
    public static tbl_HeroFoodValue FindHeroFoodValue(int classID, int rare)
    {
        List<tbl_HeroFoodValue> list = GetData<tbl_HeroFoodValue>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_HeroFoodValue tbl = list[i];
            if (tbl.Class == classID && tbl.Rare == rare)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Reads the dictionary filled by FoodListToDict; a miss returns null without a log line.
    /// </summary>
    public static tbl_FoodInfo FindFoodInfo(int id)
    {
        SortedDictionary<int, tbl_FoodInfo> dict = CreateGetFastData<tbl_FoodInfo>();
        if (dict.ContainsKey(id))
        {
            return dict[id];
        }
        return null;
    }

    /// <summary>
    /// Until DealLocalText runs again, GetLocalText misses every key and returns string.Empty.
    /// </summary>
    public static void ClearLocalText()
    {
        m_LocalText.Clear();
    }

    /// <summary>
    /// Builds each key from File followed directly by Key, lower-cased with the invariant culture,
    /// so File "GameData" with Key "FuncNotOpen" becomes "gamedatafuncnotopen". No separator is
    /// added, so "ab" plus "c" and "a" plus "bc" give one key, and the later row wins. Entries are
    /// never removed here, so a second call without ClearLocalText merges into the old map.
    /// </summary>
    public static void DealLocalText()
    {
        List<tbl_LocalizationText> list = GetData<tbl_LocalizationText>();
        for (int i = 0; i < list.Count; ++i)
        {
            string lower = list[i].File + list[i].Key;
            lower = lower.ToLowerInvariant();
            m_LocalText[lower] = list[i].Text;
        }
    }

    /// <summary>
    /// Builds the key exactly as DealLocalText does, so the lookup ignores case in both parts. A
    /// miss logs and returns string.Empty rather than null.
    /// </summary>
    public static string GetLocalText(string fileName, string key)
    {
        string lower = fileName + key;
        lower = lower.ToLowerInvariant();
        if (m_LocalText.ContainsKey(lower))
        {
            return m_LocalText[lower];
        }
        Debug.Log("Get local text failed:" + fileName + "-" + key);
        return string.Empty;
    }

    /// <summary>
    /// Sorts names into three pools by NameType: first-name rows, middle-name rows, and every other
    /// type as the last part. It then joins one random name from each pool. The integer form of
    /// Random.Range excludes its upper bound, so every index is valid as long as each pool has at
    /// least one name; an empty pool makes the indexing throw.
    /// </summary>
    public static string GetRandomNickName()
    {
        List<tbl_RandomNickName> list = GetData<tbl_RandomNickName>();
        List<string> list1 = new List<string>();
        List<string> list2 = new List<string>();
        List<string> list3 = new List<string>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_RandomNickName tbl = list[i];
            if (tbl.NameType == (int)RandomNickNameType.firstName)
            {
                list1.Add(tbl.Name);
            }
            else if (tbl.NameType == (int)RandomNickNameType.middleName)
            {
                list2.Add(tbl.Name);
            }
            else
            {
                list3.Add(tbl.Name);
            }
        }

        int index1 = UnityEngine.Random.Range(0, list1.Count);
        int index2 = UnityEngine.Random.Range(0, list2.Count);
        int index3 = UnityEngine.Random.Range(0, list3.Count);

        return list1[index1] + list2[index2] + list3[index3];
    }

    /// <summary>
    /// Matches State with Equals; the first row wins.
    /// </summary>
    public static tbl_HeroStateInfo FindHeroStateInfo(string name)
    {
        List<tbl_HeroStateInfo> list = GetData<tbl_HeroStateInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_HeroStateInfo tbl = list[i];
            if (tbl.State.Equals(name))
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Potential row by ID, or null.
    /// </summary>
    public static tbl_HeroPotentialInfo FindHeroPotentialInfo(int id) {
        List<tbl_HeroPotentialInfo> list = GetData<tbl_HeroPotentialInfo>();
        for (int i = 0; i < list.Count; ++i) {
            tbl_HeroPotentialInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Sums Cost over potential IDs ActiveStar+1 through ActiveStar+time, stopping at the first
    /// missing ID. With ActiveStar 4, time 2 and costs 3 and 4 on IDs 5 and 6, the total is 7, so 6
    /// stage stars gives false and 7 gives true. A total of zero, as when the next ID has no row,
    /// also gives false.
    /// </summary>
    public static bool checkStageStarNum(int time = 1)
    {
        tbl_HeroInfo info = HeroWrapper.FindHeroInfo(HeroWrapper.Player.id);
        int index = (PlayerData.ActiveStar + 1);
        int tot = 0;
        for(int i = 0;i < time;i++)
        {
            tbl_HeroPotentialInfo tbl2 = GameData.FindHeroPotentialInfo(index + i);
            if (tbl2 != null) tot += tbl2.Cost;
            else {
                break;
            }
        }

        if (tot > PlayerData.StageStar || tot == 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns ID modulo 1000 of the first row with the given Star, so an ID of 2005 gives 5; -1
    /// when no row has that star.
    /// </summary>
    public static int GetStarPanelTimes(int Star) {
        List<tbl_HeroPotentialInfo> list = GetData<tbl_HeroPotentialInfo>();
        tbl_HeroInfo info = HeroWrapper.FindHeroInfo(HeroWrapper.Player.id);
        for (int i = 0; i < list.Count; i++) {
            tbl_HeroPotentialInfo tbl = list[i];
                if (tbl.Star == Star)
                    return tbl.ID % 1000;
        }
        return -1;
    }

    /// <summary>
    /// Packs one row's bonuses in the fixed order HP, ATK, DEF, SPD, DAMAGEUP, DAMAGEDOWN, the same
    /// order FindStarPanelTotalBuff and GetStarPanelBuff use.
    /// </summary>
    public static int[] FindStarPanelBuff(int id) {
        List<tbl_HeroPotentialInfo> list = GetData<tbl_HeroPotentialInfo>();
        for (int i = 0; i < list.Count; ++i) {
            tbl_HeroPotentialInfo tbl = list[i];
            if (tbl.ID == id) {
                int[] buff = {tbl.HP, tbl.ATK, tbl.DEF, tbl.SPD, tbl.DAMAGEUP, tbl.DAMAGEDOWN };
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums the six bonuses over every row whose ID is at most id, whatever the table order. With
    /// HP 10, 20 and 30 on IDs 1, 2 and 3, id 2 gives HP 30. The result always has six entries, all
    /// zero when no row qualifies.
    /// </summary>
    public static int[] FindStarPanelTotalBuff(int id) {
        List<tbl_HeroPotentialInfo> list = GetData<tbl_HeroPotentialInfo>();
        int[] buffTot = new int[6];
        for (int i = 0; i < list.Count; ++i) {
            tbl_HeroPotentialInfo tbl = list[i];
            if (tbl.ID <= id) {
                int[] buff = { tbl.HP, tbl.ATK, tbl.DEF, tbl.SPD, tbl.DAMAGEUP, tbl.DAMAGEDOWN };
                for(int y=0;y<buffTot.Length;y++)
                {
                    buffTot[y] += buff[y];
                }
            }
        }
        return buffTot;
    }

    /// <summary>
    /// Unpacks the summed array into named fields: index 0 to HP through index 5 to DAMAGEDOWN.
    /// </summary>
    public static StarPanelBuffs GetStarPanelBuff(int ActivateID) {
        int[] Buff = FindStarPanelTotalBuff(ActivateID);
        StarPanelBuffs tblBuff = new StarPanelBuffs();
        tblBuff.HP = Buff[0];
        tblBuff.ATK = Buff[1];
        tblBuff.DEF = Buff[2];
        tblBuff.SPD = Buff[3];
        tblBuff.DAMAGEUP = Buff[4];
        tblBuff.DAMAGEDOWN = Buff[5];
        return tblBuff;
    }

    /// <summary>
    /// Exact match on GroundType. A miss is logged only when the requested type is null or empty;
    /// other misses return null silently.
    /// </summary>
    public static tbl_GroundEffect FindGroundEffect(string type)
    {
        List<tbl_GroundEffect> list = GameData.GetData<tbl_GroundEffect>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_GroundEffect tbl = list[i];
            if (tbl.GroundType == type)
                return tbl;
        }
        if (string.IsNullOrEmpty(type))
        {
            Debug.LogError("Not find ground type: " + type);
        }
        return null;
    }

    /// <summary>
    /// Matches the lower-case index field and logs an error on a miss.
    /// </summary>
    public static tbl_PlayerGuideArrow FindPlayerGuideArrow(int _index) {
        List<tbl_PlayerGuideArrow> list = GetData<tbl_PlayerGuideArrow>();
        for (int i = 0; i < list.Count; i++) {
            tbl_PlayerGuideArrow tbl = list[i];
            if (tbl.index == _index)
                return tbl;
        }
        Debug.LogError("Arrow Data Not Find. ID:" + _index);
        return null;
    }

    /// <summary>
    /// Same index match as FindPlayerGuideArrow, over the guide NPC rows.
    /// </summary>
    public static tbl_PlayerGuideNpc FindPlayerGuideNpc(int _index) {
        List<tbl_PlayerGuideNpc> list = GetData<tbl_PlayerGuideNpc>();
        for (int i = 0; i < list.Count; ++i) {
            tbl_PlayerGuideNpc tbl = list[i];
            if (tbl.index == _index)
                return tbl;
        }
        Debug.LogError("NPC DATA NOT FIND. ID:" + _index);
        return null;
    }

    /// <summary>
    /// Every guide row for one UI name, in table order.
    /// </summary>
    public static List<tbl_GameGuide> GetGuideByUI(string uiName)
    {
        List<tbl_GameGuide> list = GameData.GetData<tbl_GameGuide>();
        List<tbl_GameGuide> listRet = new List<tbl_GameGuide>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].UI_Name.Equals(uiName))
            {
                listRet.Add(list[i]);
            }
        }
        return listRet;
    }

    /// <summary>
    /// Returns a new list holding the same rows, so callers can reorder or trim it without touching
    /// the table's list.
    /// </summary>
    public static List<tbl_GameCourse> GetGameCourseList()
    {
        List<tbl_GameCourse> list = GetData<tbl_GameCourse>();
        List<tbl_GameCourse> listRet = new List<tbl_GameCourse>();
        for (int i = 0; i < list.Count; ++i)
        {
            listRet.Add(list[i]);
        }
        return listRet;
    }

    /// <summary>
    /// First course row with the ID, or null.
    /// </summary>
    public static tbl_GameCourse GetGameCourseById(int id)
    {
        List<tbl_GameCourse> list = GetData<tbl_GameCourse>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ID == id)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// First course action row with the ID, or null.
    /// </summary>
    public static tbl_GameCourseAction GetGameCourseActionById(int id)
    {
        List<tbl_GameCourseAction> list = GetData<tbl_GameCourseAction>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ID == id)
                return list[i];
        }
        return null;
    }

    public static List<tbl_ArenaReward> GetArenaReward()
    {
        List<tbl_ArenaReward> list = GetData<tbl_ArenaReward>();
        return list;
    }

    /// <summary>
    /// Reads the cost for a purchase count from the row's Value array, counting nextTimes from 1;
    /// counts past the end reuse the last value. With Value [10, 20, 40], nextTimes 2 gives 20 and
    /// nextTimes 5 gives 40. nextTimes must be at least 1, and an unknown itemType returns 0.
    /// </summary>
    public static int GetCostByTypeAndTimes(int itemType, int nextTimes)
    {
        List<tbl_CostGrow> list = GameData.GetData<tbl_CostGrow>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_CostGrow tbl = list[i];
            if (tbl.Index == itemType)
            {
                int[] values = tbl.Value;
                // Clamps to the last entry, so costs stop rising once the listed steps run out.
                if (nextTimes > values.Length)
                {
                    return values[values.Length - 1];
                }
                return values[nextTimes - 1];
            }
        }
        return 0;
    }

    /// <summary>
    /// ConsumerType of the first row with that Index; a miss returns 0, which looks the same as a
    /// stored 0.
    /// </summary>
    public static int GetCostTypeByType(int itemType)
    {
        List<tbl_CostGrow> list = GameData.GetData<tbl_CostGrow>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_CostGrow tbl = list[i];
            if (tbl.Index == itemType)
            {
                return list[i].ConsumerType;
            }
        }
        return 0;
    }

    /// <summary>
    /// Badge NPC row by Index, or null.
    /// </summary>
    public static tbl_BadgeNpcInfo GetBadgeNpcInfoByID(int index)
    {
        List<tbl_BadgeNpcInfo> list = GameData.GetData<tbl_BadgeNpcInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeNpcInfo tbl = list[i];
            if (tbl.Index == index)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Maps the rarity codes 1, 3, 6 and 10 to tier columns 0 to 3 of the row for that level. Any
    /// other code, or a level with no row, yields 0.
    /// </summary>
    public static int GetBadgeExpByLevelAndRare(int level, int Rare)
    {
        List<tbl_BadgeExp> list = GameData.GetData<tbl_BadgeExp>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeExp tbl = list[i];
            if (tbl.Level == level)
            {
                switch (Rare)
                {
                    case 1:
                        return tbl.Rare_Tier0;
                    case 3:
                        return tbl.Rare_Tier1;
                    case 6:
                        return tbl.Rare_Tier2;
                    case 10:
                        return tbl.Rare_Tier3;
                    default:
                        return 0;
                }
            }
        }
        return 0;
    }

    public static tbl_BadgeUpanishadsInfo GetUpanishadsInfo(int ID)
    {
        List<tbl_BadgeUpanishadsInfo> list = GameData.GetData<tbl_BadgeUpanishadsInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeUpanishadsInfo tbl = list[i];
            if (tbl.UpanishadsID == ID)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Rarity codes 0, 1, 4, 8 and 13 select Cost1 to Cost5 for the level. Unknown codes and levels
    /// return a new two-element array of zeros instead of null, so callers can read [0] and [1]
    /// without a check.
    /// </summary>
    public static int[] GetBadgeLevelUpCost(int level, int Rare)
    {
        List<tbl_BadgeLvupInfo> list = GameData.GetData<tbl_BadgeLvupInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeLvupInfo tbl = list[i];
            if (tbl.Lv == level)
            {
                switch (Rare)
                {
                    case 0:
                        return tbl.Cost1;
                    case 1:
                        return tbl.Cost2;
                    case 4:
                        return tbl.Cost3;
                    case 8:
                        return tbl.Cost4;
                    case 13:
                        return tbl.Cost5;
                    default:
                        return new int[2];
                }
            }
        }
        return new int[2];
    }


    /// <summary>
    /// Same rarity mapping and zero-filled default as GetBadgeLevelUpCost, but it reads the
    /// Costtotal columns.
    /// </summary>
    public static int[] GetBadgeBack(int level, int Rare)
    {
        List<tbl_BadgeLvupInfo> list = GameData.GetData<tbl_BadgeLvupInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeLvupInfo tbl = list[i];
            if (tbl.Lv == level)
            {
                switch (Rare)
                {
                    case 0:
                        {
                            return tbl.Costtotal1;
                        }
                    case 1:
                        {
                            return tbl.Costtotal2;
                        }
                    case 4:
                        {
                            return tbl.Costtotal3;
                        }
                    case 8:
                        {
                            return tbl.Costtotal4;
                        }
                    case 13:
                        {
                            return tbl.Costtotal5;
                        }
                    default:
                        {
                            return new int[2];
                        }
                }
            }

        }
        return new int[2];
    }


    /// <summary>
    /// First class-icon row for the class, or null.
    /// </summary>
    public static tbl_ClassIcon GetHeroClassInfo(int _class)
    {
        List<tbl_ClassIcon> list = GetData<tbl_ClassIcon>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_ClassIcon tbl = list[i];
            if (tbl.Class == _class)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// True only when free badge uses remain and the UI_BadgeLock function is open for param -1,
    /// checked without showing a tip.
    /// </summary>
    public static bool isMakeBadgeFree()
    {
        if (PlayerData.FreeBodgeCount > 0 && GetSystemIsOpen<UI_BadgeLock>(-1, false))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Like FindBadgeInfo but with no special case for 0 or -1 and no log line.
    /// </summary>
    public static tbl_BadgeInfo GetBadgeInfoByID(int id)
    {
        List<tbl_BadgeInfo> list = GameData.GetData<tbl_BadgeInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_BadgeInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Attribute index row by ID, or null.
    /// </summary>
    public static tbl_AttrIndexInfo GetAttrIndexInfoByID(int id)
    {
        List<tbl_AttrIndexInfo> list = GameData.GetData<tbl_AttrIndexInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_AttrIndexInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Indexes the VIP table directly by level, so row n must describe VIP level n; a level outside
    /// 0 to Count-1 throws.
    /// </summary>
    public static tbl_VipConfig GetVipConfig(int vipLv)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        return list[vipLv];
    }

    /// <summary>
    /// Highest index GetVipConfig accepts: one less than the row count.
    /// </summary>
    public static int GetVipLvMax()
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        return list.Count - 1;
    }

    /// <summary>
    /// Returns the first VIP level whose BuyPvPTime is positive. When none qualifies it returns 0,
    /// the same value as when level 0 itself qualifies.
    /// </summary>
    public static int GetPvPAddTimeOpenVipLevel()
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        for(int i = 0;i < list.Count;i++)
        {
            tbl_VipConfig tbl = list[i];
            if(tbl.BuyPvPTime > 0)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Open only when SoulBoxOpen is exactly 1; indexing follows GetVipConfig's rule.
    /// </summary>
    public static bool SoulBoxIsOpen(int vipLv)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        if (list[vipLv].SoulBoxOpen == 1)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Maps each VipConfigType to one column of the row for vipLv. ActiveDungeonRefresh2 reads the
    /// same column as ActiveDungeonRefresh, and unlisted types return 0.
    /// </summary>
    public static int GetVipTimes(int vipLv, VipConfigType type)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        tbl_VipConfig tbl = list[vipLv];
        switch (type)
        {
            case VipConfigType.SPMax: return tbl.SPMax;
            case VipConfigType.SPRecoverTime: return tbl.SPRecoverTime;               
            case VipConfigType.AlchemyTimes: return tbl.AlchemyTimes;
            case VipConfigType.RefreshNum: return tbl.RefreshNum;
            case VipConfigType.BuyPvePowerTime: return tbl.BuyPvePowerTime;
            case VipConfigType.BuyRobTargetRefresh: return tbl.BuyRobTargetRefresh;
            case VipConfigType.ActiveDungeonRefresh: return tbl.ActiveDungeonRefresh;    
            case VipConfigType.BuyEliteDungeon: return tbl.BuyEliteTime;
            case VipConfigType.BuyAbyssDungeon: return tbl.BuyAbyssTime;
            case VipConfigType.PetProtectNum: return tbl.PetProtectNum;
            case VipConfigType.PetSkillQueueLimit: return tbl.PetSkillQueueLimit;
            case VipConfigType.EntrustRefresh: return tbl.EntrustRefresh;
            case VipConfigType.EntrustRefreshTime: return tbl.EntrustRefreshTime;
            case VipConfigType.EntrustNum: return tbl.EntrustNum;
            case VipConfigType.ResetRobStateTime: return tbl.ResetRobStateTime;
            case VipConfigType.ActiveDungeonRefresh2: return tbl.ActiveDungeonRefresh;
            case VipConfigType.BuyPVPPower: return tbl.BuyPvPTime;
            case VipConfigType.BuySkillPoint: return tbl.BuySkillPoint;
            case VipConfigType.BuyTowerTimes: return tbl.BuyTowerTimes;
            case VipConfigType.SoulBoxOpen: return tbl.SoulBoxOpen;
            case VipConfigType.BuyHeroicStone: return tbl.BuyHeroicStone;
            case VipConfigType.WorldBossTime: return tbl.WorldBossTime;
            case VipConfigType.DonateCount: return tbl.DonateNum;
            default: return 0;
        }
    }

    /// <summary>
    /// Passes the row's ActiveDungeonCooldown as the last argument of GlobalTools.GetTicksFromNow,
    /// with every other argument zero.
    /// </summary>
    public static long GetActivityCD(int vipLv)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        tbl_VipConfig tbl = list[vipLv];
        return GlobalTools.GetTicksFromNow(0, 0, 0, 0, 0, tbl.ActiveDungeonCooldown);
    }

    /// <summary>
    /// True when the level's MopUpTenTimes is positive.
    /// </summary>
    public static bool CheckCanMopup(int viplv)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        tbl_VipConfig tbl = list[viplv];
        return tbl.MopUpTenTimes > 0;
    }

    /// <summary>
    /// Returns Money from the row at index viplv when that row's VIPLv equals viplv, otherwise -1.
    /// </summary>
    public static int GetVipNeedMoney(int viplv)
    {
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_VipConfig tbl = list[viplv];
            if (tbl.VIPLv == viplv)
            {
                return tbl.Money;
            }
        }
        return -1;
    }

    //vip过了这个等级才可以扫荡
    public static int MopupVipLv()
    {
        // Finds the lowest VIP level whose MopUpTenTimes is positive and caches it in
        // StaticData.s_MopupVipLv. The cache counts as empty while negative, so if no level
        // qualifies, every call repeats the scan and returns the negative value.
        List<tbl_VipConfig> list = GameData.GetData<tbl_VipConfig>();
        if(StaticData.s_MopupVipLv < 0)
        {
            for(int i = 0;i < list.Count;++i)
            {
                if(list[i].MopUpTenTimes > 0)
                {
                    StaticData.s_MopupVipLv = i;
                    break;
                }
            }
        }
        return StaticData.s_MopupVipLv;
    }

    /// <summary>
    /// Number of rows with the given ShopID.
    /// </summary>
    public static int GetShopGridCount(int shopType)
    {
        List<tbl_ShopInfo> list = GetData<tbl_ShopInfo>();
        int count = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ShopID == shopType)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts only shop type 4. A grid counts when GetShopCondition reports it open (slot 1 is 0)
    /// and its slot 4 is at most PlayerData.Diamond. Every other shop type returns 99.
    /// </summary>
    public static int GetCurShopGridCount(int shopType)
    {
        if (shopType == 4)
        {
            List<tbl_ShopInfo> list = GetData<tbl_ShopInfo>();
            int count = 0;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ShopID == shopType)
                {
                    int[] arr = GetShopCondition(shopType, list[i].GridID);
                    if (arr[1] == 0 && arr[4] <= PlayerData.Diamond)
                        count += 1;
                }
            }
            return count;
        }
        return 99;
    }

    /// <summary>
    /// DiamondCost of the matching grid; 0 when no row matches.
    /// </summary>
    public static int GetOpenShopGridCost(int shopType, int gridId)
    {
        List<tbl_ShopInfo> list = GetData<tbl_ShopInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ShopID == shopType && list[i].GridID == gridId)
            {
                return list[i].DiamondCost;
            }
        }
        return 0;
    }

    /// <summary>
    /// Mail row by Index, or null.
    /// </summary>
    public static tbl_MailInfo GetMailInfo(int index)
    {
        List<tbl_MailInfo> list = GetData<tbl_MailInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_MailInfo tbl = list[i];
            if (tbl.Index == index)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// First hero row with that SpiritID. Like FindCharacterInfo, a miss returns a new empty
    /// tbl_HeroInfo rather than null.
    /// </summary>
    public static tbl_HeroInfo FindCharacterBySpiritID(int SpiritID)
    {
        List<tbl_HeroInfo> list = GetData<tbl_HeroInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_HeroInfo tbl = list[i];
            if (tbl.SpiritID == SpiritID)
            {
                return tbl;
            }
        }
        return new tbl_HeroInfo();
    }

    /// <summary>
    /// Describes a grid's unlock state in six slots: [0] gate kind (0 for arena rank, 1 for
    /// level/VIP/guild), [1] 0 for open or 1 for locked, [2] diamond cost, [3] rank or level
    /// requirement, [4] VIP requirement, [5] guild-level requirement. With no matching row, every
    /// slot is zero, which reads as an open rank-gated grid at no cost.
    /// </summary>
    public static int[] GetShopCondition(int shopType, int gridId)
    {
        List<tbl_ShopInfo> list = GetData<tbl_ShopInfo>();
        int[] retValue = new int[6];
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ShopID == shopType && list[i].GridID == gridId)
            {
                // A RankRequest of -1 marks a grid gated by level, VIP or guild level instead of
                // arena rank.
                if (list[i].RankRequest != -1)
                {// 找实例
                    retValue[0] = 0;
                    //判断
                    int playerRank = PlayerData.ArenaTopRank;
                    // Lower rank numbers are better, so the grid opens when the player's best rank
                    // is at or below the request. A request of 100 opens for rank 50 and stays
                    // locked for rank 150.
                    if (list[i].RankRequest >= playerRank)
                    {
                        retValue[1] = 0;//开启
                    }
                    else
                    {
                        retValue[1] = 1;//未开启
                    }
                    retValue[2] = list[i].DiamondCost;
                    retValue[3] = list[i].RankRequest;
                }
                else
                {
                    retValue[0] = 1;
                    retValue[2] = list[i].DiamondCost;
                    retValue[3] = list[i].LevelOrVIPRequest[0];
                    retValue[4] = list[i].LevelOrVIPRequest[1];
                    retValue[5] = list[i].LevelOrVIPRequest[2];

                    // The three requirements are alternatives: the first positive one the player
                    // meets opens the grid, and zero or negative entries are ignored. Requirements
                    // of level 0, VIP 3 and guild 0 open the grid at VIP 3 whatever the hero
                    // level.
                    if (list[i].LevelOrVIPRequest[0] > 0 && list[i].LevelOrVIPRequest[0] <= HeroWrapper.Player.level)
                    {
                        retValue[1] = 0;
                    }
                    else if (list[i].LevelOrVIPRequest[1] > 0 && list[i].LevelOrVIPRequest[1] <= PlayerData.VipLevel)
                    {
                        retValue[1] = 0;
                    }
                    else if (list[i].LevelOrVIPRequest[2] > 0 && list[i].LevelOrVIPRequest[2] <= PlayerData.GuildInfo.GuildLev)
                    {
                        retValue[1] = 0;
                    }
                    else
                    {
                        retValue[1] = 1;
                    }
                }
                // Stops at the first matching row, so later rows with the same shop and grid have
                // no effect.
                break;
            }
        }
        return retValue;
    }

    /// <summary>
    /// Hero ID and rarity must both match; null otherwise.
    /// </summary>
    public static tbl_MorphInfo GetMorphInfoByIdAndRare(int HeroID, int rare)
    {
        List<tbl_MorphInfo> list = GetData<tbl_MorphInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ID == HeroID && list[i].Rare == rare)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Road row by Id; a miss is logged as an error.
    /// </summary>
    public static tbl_GoldRobRoad GetGoldRobRoad(int ID)
    {
        List<tbl_GoldRobRoad> list = GetData<tbl_GoldRobRoad>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_GoldRobRoad tbl = list[i];
            if (tbl.Id == ID)
                return tbl;
        }
        Debug.LogError("Find GoldRobRoad Failed. ID:" + ID);
        return null;
    }

    /// <summary>
    /// Roadpoint row by Id; a miss is logged as an error.
    /// </summary>
    public static tbl_GoldRobRoadpoint GetGoldRobRoadpoint(int ID)
    {
        List<tbl_GoldRobRoadpoint> list = GetData<tbl_GoldRobRoadpoint>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_GoldRobRoadpoint tbl = list[i];
            if (tbl.Id == ID)
                return tbl;
        }
        Debug.LogError("Find GoldRobRoadpoint Failed. ID:" + ID);
        return null;
    }

    /// <summary>
    /// Picks a random tip from index minIndex up to, but excluding, maxIndex; a maxIndex of -1
    /// means the row count. A missing or empty table returns a fixed built-in text. Callers must
    /// keep the range inside the table.
    /// </summary>
    public static string GetRandomGameTip(int minIndex = 0, int maxIndex = -1)
    {
        List<tbl_GameTips> list = GetData<tbl_GameTips>();
        if (list == null || list.Count == 0)
        {
            return "每6分钟回复1点体力和技能点，别忘记哦";
        }
        if (maxIndex == -1)
        {
            maxIndex = list.Count;
        }
        int index = UnityEngine.Random.Range(minIndex, maxIndex);
        return list[index].Description;
    }

    /// <summary>
    /// Builds a ship path from the road's eleven point IDs, Pos1 to Pos11, in order, so list index
    /// 0 is Pos1. If the road or any point is not found, the lookup returns null and the next field
    /// access throws.
    /// </summary>
    public static List<Vector3> GetGoldShipPosList(int id)
    {
        List<Vector3> list = new List<Vector3>();
        tbl_GoldRobRoad tblRoad = GameData.GetGoldRobRoad(id);
        tbl_GoldRobRoadpoint tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos1);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos2);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos3);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos4);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos5);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos6);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos7);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos8);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos9);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos10);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));
        tblRoadpoint = GameData.GetGoldRobRoadpoint(tblRoad.Pos11);
        list.Add(new Vector3(tblRoadpoint.Pos_x, tblRoadpoint.Pos_y, tblRoadpoint.Pos_z));

        return list;
    }

    /// <summary>
    /// Gold for the level; 0 when no row matches.
    /// </summary>
    public static int GetRobGoldConsume(int lv)
    {
        List<tbl_RobGoldConsume> list = GetData<tbl_RobGoldConsume>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Level == lv)
            {
                return list[i].Gold;
            }
        }
        return 0;
    }

    public static List<tbl_LimitedInfo> GetAllLimitedList()
    {
        return GetData<tbl_LimitedInfo>();
    }
    /// <summary>
    /// Rows of one group in table order; empty when the group has none.
    /// </summary>
    public static List<tbl_LimitedInfo> GetLimitedListByGroupID(int GroupID)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        List<tbl_LimitedInfo> listret = new List<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].GroupID == GroupID)
            {
                listret.Add(list[i]);
            }
        }
        return listret;
    }
    /// <summary>
    /// Matches on StageIndex; null when none.
    /// </summary>
    public static tbl_LimitedInfo GetLimitedInfoByIndex(int Index)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].StageIndex == Index)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches each row's StageID array; the first row listing the stage wins.
    /// </summary>
    public static tbl_LimitedInfo GetLimitedInfoByStageID(int StageID)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            for (int j = 0; j < list[i].StageID.Length; j++)
            {
                if (list[i].StageID[j] == StageID)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// GroupID of the first row listing the stage; -1 when none lists it.
    /// </summary>
    public static int GetLimitedGroupIDByStageID(int StageID)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            for (int j = 0; j < list[i].StageID.Length; j++)
            {
                if (list[i].StageID[j] == StageID)
                {
                    return list[i].GroupID;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the first row listing the stage is in group 1; a stage in no row gives false.
    /// </summary>
    public static bool GetLimitedStageIsActivity(int StageID)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            for (int j = 0; j < list[i].StageID.Length; j++)
            {
                if (list[i].StageID[j] == StageID)
                {
                    return list[i].GroupID == 1;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same lookup as GetLimitedStageIsActivity, testing for group 2.
    /// </summary>
    public static bool GetLimitedStageIsKingdomMission(int StageID)
    {
        List<tbl_LimitedInfo> list = GameData.GetData<tbl_LimitedInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            for (int j = 0; j < list[i].StageID.Length; j++)
            {
                if (list[i].StageID[j] == StageID)
                {
                    return list[i].GroupID == 2;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gem row by ID, or null.
    /// </summary>
    public static tbl_GemInfo GetGemInfo(int id)
    {
        List<tbl_GemInfo> list = GameData.GetData<tbl_GemInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_GemInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// Matches rows whose FuncName contains btnDes as a substring, so a short btnDes can hit a
    /// longer name. OpenType 0 gates on hero level and OpenType 1 on main-quest progress. While
    /// locked it returns the formatted not-open text, and once open it returns null. Rows with
    /// other open types are skipped, and the scan continues.
    /// </summary>
    public static string GetFunBtnTips(string btnDes)
    {
        List<tbl_MainUIControl> list = GameData.GetData<tbl_MainUIControl>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].FuncName.Contains(btnDes))
            {
                if (list[i].OpenType == 0)
                {
                    if (list[i].OpenParam > HeroWrapper.Player.level)
                    {
                        return string.Format(GetLocalText("GameData", "FuncNotOpen"), list[i].Name, list[i].Tips);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (list[i].OpenType == 1)
                {
                    int MainQuestId = QuestWrapper.MainQuestID;
                    // The quest gate passes once the current main quest is past OpenParam, or
                    // equals it and is finished. With OpenParam 105, quest 106 opens it and quest
                    // 105 still in progress does not.
                    if (list[i].OpenParam < MainQuestId || (list[i].OpenParam == MainQuestId && QuestWrapper.MainQuestState == QuestState.Finished))
                    {
                        return null;
                    }
                    else
                    {
                        return string.Format(GetLocalText("GameData", "FuncNotOpen"), list[i].Name, list[i].Tips);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only row 0 of gold_rob_configure is read; an empty table throws.
    /// </summary>
    public static tbl_RobGoldConfigure GetRobGoldConfigure()
    {
        List<tbl_RobGoldConfigure> list = GetData<tbl_RobGoldConfigure>();
        return list[0];
    }

    /// <summary>
    /// Splits the totals across up to three rounds using percentage columns chosen by roundTot 1, 2
    /// or 3; other values give two empty lists. The result is [gold shares, jade shares]. Each
    /// share is total times percent over 100, truncated: 1000 at 50/30/20 gives 500, 300 and 200,
    /// while 999 at 33 gives 329. Shares therefore need not add up to the total.
    /// </summary>
    public static List<List<int>> GetRobGoldEveryRound(int roundTot, int totGold, int totJade)
    {
        List<List<int>> listRet = new List<List<int>>();
        List<int> goldShares = new List<int>();
        List<int> jadeShares = new List<int>();
        listRet.Add(goldShares);
        listRet.Add(jadeShares);
        int def1 = 0;
        int def2 = 0;
        int def3 = 0;
        switch (roundTot)
        {
            case 1:
                def1 = GameData.GetRobGoldConfigure().OneDefArray1;
                break;
            case 2:
                def1 = GameData.GetRobGoldConfigure().TwoDefArray1;
                def2 = GameData.GetRobGoldConfigure().TwoDefArray2;
                break;
            case 3:
                def1 = GameData.GetRobGoldConfigure().DefArray1;
                def2 = GameData.GetRobGoldConfigure().DefArray2;
                def3 = GameData.GetRobGoldConfigure().DefArray3;
                break;
        }
        // A zero percentage adds no entry, shortening both lists together so their indexes stay
        // aligned.
        if (def1 > 0)
        {
            goldShares.Add((int)((float)totGold * (float)def1 / 100.0f));
            jadeShares.Add((int)((float)totJade * (float)def1 / 100.0f));
        }
        if (def2 > 0)
        {
            goldShares.Add((int)((float)totGold * (float)def2 / 100.0f));
            jadeShares.Add((int)((float)totJade * (float)def2 / 100.0f));
        }
        if (def3 > 0)
        {
            goldShares.Add((int)((float)totGold * (float)def3 / 100.0f));
            jadeShares.Add((int)((float)totJade * (float)def3 / 100.0f));
        }
        return listRet;
    }

    //得到功能开启参数
    public static int GetSystemOpenParam<T>() where T : MonoBehaviour
    {
        // Matches typeof(T).ToString(), the type's full name, against FuncName, ignoring
        // FuncParam. Returns the first matching row's OpenParam, or -1 when no row names the type.
        string function = typeof(T).ToString();
        List<tbl_SystemOpenInfo> list = GetData<tbl_SystemOpenInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (function == list[i].FuncName) {
                    return list[i].OpenParam;
                }
            }
        }
        return -1;
    }

    //判断时候开启某功能
    public static bool GetSystemIsOpen(string name, int param = -1, bool isShowTips = false)
    {
        // No row for the name and param means open. A row flagged closed is shut whatever the
        // progress and shows NotOpenTips. Otherwise OpenType picks the test: player level,
        // main-quest progress or a red point. Failing that test, or having another OpenType,
        // returns false and shows NotOpenTips2. Only the first row matching both name and param
        // counts.
        string function = name;
        List<tbl_SystemOpenInfo> list = GetData<tbl_SystemOpenInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (function == list[i].FuncName && list[i].FuncParam == param)
                {

                    if (list[i].IsOpen == (int)isOpen.isClosed)
                    {
                        if (isShowTips)
                        {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips);
                        }
                        return false; //关闭的就不开啦
                    }

                    switch(list[i].OpenType)
                    {
                        case (int)OpenType.Level:
                            if (PlayerData.GetPlayerLv() >= list[i].OpenParam)
                            {
                                return true;
                            }
                            break;
                        case (int)OpenType.MainLineQuest:
                            // Past OpenParam, or at it with the quest finished, counts as reached.
                            if (QuestWrapper.MainQuestID > list[i].OpenParam || (QuestWrapper.MainQuestID == list[i].OpenParam && QuestWrapper.MainQuestState == QuestState.Finished))
                            {
                                return true;
                            }
                            break;
                        case (int)OpenType.SystemRedPoint:
                            if (UIPoint.CheckRedPoint(list[i].OpenParam))
                            {
                                return true;
                            }
                            break;
                    }
                    if (isShowTips)
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips2);
                    }
                    return false;
                }
            }
        }

        return true;
    }

    //查询功能是否开启（family）
    public static bool GetGuildSystemIsOpen(string name,int guildLv, bool isShowTips = false)
    {
        // No row means open, and a closed row is shut with NotOpenTips. Otherwise the function
        // opens when guildLv reaches OpenParam. FuncParam plays no part.
        string function = name;
        List<tbl_GuildSequenceInfo> list = GetData<tbl_GuildSequenceInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (function == list[i].FuncName)
                {
                    if (list[i].IsOpen == (int)isOpen.isClosed)
                    {
                        if (isShowTips)
                        {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips);
                        }
                        return false; //关闭的就不开啦
                    }
                    if (guildLv >= list[i].OpenParam)
                    {
                        return true;
                    }
                    if (isShowTips)
                    {
                        // A guild level of 0 shows the joinGuild text in place of NotOpenTips2.
                        if(guildLv == 0)
                        {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GetLocalText("GameData", "joinGuild"));
                        }
                        else
                        {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips2);
                        }
                        
                    }
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Lays guild skills on a grid three cells wide: a skill at Coordinate (x, y) goes to index
    /// (x-1) + (y-1)*3, so (2, 3) lands at 7. The list is prefilled with empty tbl_GuildSkill
    /// placeholders, one per row, so unused cells hold a placeholder rather than null. Every
    /// coordinate must map below the row count, or the assignment throws.
    /// </summary>
    public static List<tbl_GuildSkill> GetAllGuildSkill()
    {
        List<tbl_GuildSkill> list= GetData<tbl_GuildSkill>();
        List<tbl_GuildSkill> listSort = new List<tbl_GuildSkill>();
 
        for(int j=0;j<list.Count;j++)
        {
            listSort.Add(new tbl_GuildSkill());
        }
 
        for (int i = 0; i < list.Count; i++)
        {
            int index = list[i].Coordinate[0] - 1 + (list[i].Coordinate[1] - 1) * 3;
            listSort[index] = list[i];
        }
        return listSort;
    }

    /// <summary>
    /// Both coordinates must match; null otherwise.
    /// </summary>
    public static tbl_GuildSkill GetGuildSkillByCoordinate(int x, int y)
    {
        List<tbl_GuildSkill> list = GetData<tbl_GuildSkill>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Coordinate[0] == x && list[i].Coordinate[1] == y)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// First guild skill with the SkillID, or null.
    /// </summary>
    public static tbl_GuildSkill GetGuildSkillBySkillID(int SkillID)
    {
        List<tbl_GuildSkill> list = GetData<tbl_GuildSkill>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].SkillID == SkillID)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only row 0 is read; an empty table throws.
    /// </summary>
    public static tbl_GuildResetConsumption GetGuildResetConsumption()
    {
        List<tbl_GuildResetConsumption> list = GetData<tbl_GuildResetConsumption>();
        return list[0];
    }

    /// <summary>
    /// Returns the table's own list rather than a copy, as do the arena, expedition and sign
    /// getters below.
    /// </summary>
    public static List<tbl_GemFragmentInfo> GetAllGemFragmentInfo()
    {
        List<tbl_GemFragmentInfo> list = GetData<tbl_GemFragmentInfo>();
        return list;
    }

    public static List<tbl_ArenaScoreReward> GetAllArenaScoreReward()
    {
        List<tbl_ArenaScoreReward> list = GetData<tbl_ArenaScoreReward>();
        return list;
    }

    public static List<tbl_ArenaRankReward> GetAllArenaRankReward()
    {
        List<tbl_ArenaRankReward> list = GetData<tbl_ArenaRankReward>();
        return list;
    }

    public static List<tbl_ExpeditionRrankReward> GetAllExpeditionRankReward()
    {
        List<tbl_ExpeditionRrankReward> list = GetData<tbl_ExpeditionRrankReward>();
        return list;
    }


    public static List<tbl_SignAccumulation> GetAllSignAccumulation()
    {
        List<tbl_SignAccumulation> list = GetData<tbl_SignAccumulation>();
        return list;
    }

    /// <summary>
    /// Generic form of the string overload, keyed by typeof(T).ToString(), with the same
    /// default-open rule and the same tips.
    /// </summary>
    public static bool GetSystemIsOpen<T>(int param = -1, bool isShowTips = false) where T : MonoBehaviour
    {
        string function = typeof(T).ToString();
        List<tbl_SystemOpenInfo> list = GetData<tbl_SystemOpenInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (function == list[i].FuncName && list[i].FuncParam == param)
                {

                    if (list[i].IsOpen == (int)isOpen.isClosed)
                    {
                        if (isShowTips)
                        {
                            UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips);
                        }
                        return false; //关闭的就不开啦
                    }

                    switch (list[i].OpenType)
                    {
                        case (int)OpenType.Level:
                            if (PlayerData.GetPlayerLv() >= list[i].OpenParam)
                            {
                                return true;
                            }
                            break;
                        case (int)OpenType.MainLineQuest:
                            if (QuestWrapper.MainQuestID > list[i].OpenParam || (QuestWrapper.MainQuestID == list[i].OpenParam && QuestWrapper.MainQuestState == QuestState.Finished))
                            {
                                return true;
                            }
                            break;
                        case (int)OpenType.SystemRedPoint:
                            if (UIPoint.CheckRedPoint(list[i].OpenParam))
                            {
                                return true;
                            }
                            break;
                    }

                    if (isShowTips)
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, list[i].NotOpenTips2);
                    }
                    return false;
                }
            }
        }

        return true;

    }

    /// <summary>
    /// Looks only at the IsOpen flag of the first row with the name, ignoring FuncParam and player
    /// progress: 1 means open, any other value means closed, and no row means open.
    /// </summary>
    public static bool SystemIsOpen(string FuncName)
    {
        List<tbl_SystemOpenInfo> list = GetData<tbl_SystemOpenInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].FuncName == FuncName)
                {
                    if (list[i].IsOpen == 1)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Defers to GetSystemIsOpen only when main_ui_control has a row with this name and param.
    /// Without such a row the answer is false, whereas GetSystemIsOpen defaults to open.
    /// </summary>
    public static bool GetMainUISystemIsOpen(string typeName, int param, bool isShowTips = false)
    {
        List<tbl_MainUIControl> list = GetData<tbl_MainUIControl>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].FuncName == typeName && list[i].FuncParam == param)
            {
                return GetSystemIsOpen(typeName, param, isShowTips);
            }
        }

        return false;

    }

    /// <summary>
    /// Generic form of GetMainUISystemIsOpen, keyed by typeof(T).ToString().
    /// </summary>
    public static bool GetMainUISystemIsOpen<T>(int param = -1, bool isShowTips = false) where T : MonoBehaviour
    {
        string function = typeof(T).ToString();
        List<tbl_MainUIControl> list = GetData<tbl_MainUIControl>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].FuncName == function && list[i].FuncParam == param)
            {
                return GetSystemIsOpen(function, param, isShowTips);
            }
        }
        return false;
    }

    public static List<tbl_BtnTipInfo> GetBtnTipInfo()
    {
        return GameData.GetData<tbl_BtnTipInfo>();
    }

    public static List<tbl_GuildDonate> GetGuildDonate()
    {
        return GameData.GetData<tbl_GuildDonate>();
    }

    public static List<tbl_GuildStage> GetGuildStageList()
    {
        return GameData.GetData<tbl_GuildStage>();
    }

    public static tbl_GuildStage GetGuildStageByID(int id)
    {
        List<tbl_GuildStage> list = GameData.GetData<tbl_GuildStage>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ID == id)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Exact match on Sprname; the first row wins.
    /// </summary>
    public static tbl_PackageControl GetPackageBySpriteName(string spriteName)
    {
        List<tbl_PackageControl> list = GameData.GetData<tbl_PackageControl>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].Sprname.Equals(spriteName))
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Every package row whose lower-case index field matches, in table order.
    /// </summary>
    public static List<tbl_PackageControl> GetPackageListByIndex(int index)
    {
        List<tbl_PackageControl> listRet = new List<tbl_PackageControl>();
        List<tbl_PackageControl> list = GameData.GetData<tbl_PackageControl>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].index == index)
                listRet.Add(list[i]);
        }
        return listRet;
    }

    /// <summary>
    /// Matches TagID; null when none.
    /// </summary>
    public static tbl_HeroTagInfo GetHeroTagByID(int id)
    {
        List<tbl_HeroTagInfo> list = GameData.GetData<tbl_HeroTagInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].TagID == id)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Button tip row by Index, or null.
    /// </summary>
    public static tbl_BtnTipInfo GetBtnTipInfoByIndex(int index)
    {
        List<tbl_BtnTipInfo> list = GameData.GetData<tbl_BtnTipInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Index == index)
            {
                return list[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Matches the trigger's Index field against the ID.
    /// </summary>
    public static tbl_BtnTipTrigger GetBtnTipTriggerByID(int id)
    {
        List<tbl_BtnTipTrigger> list = GameData.GetData<tbl_BtnTipTrigger>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Index == id)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lookup by numeric ID; a miss is logged as an error.
    /// </summary>
    public static tbl_AbnormalStateInfo GetAbnormalStateInfo(int stateID)
    {
        List<tbl_AbnormalStateInfo> list = GameData.GetData<tbl_AbnormalStateInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == stateID)
            {
                return list[i];
            }
        }
        Debug.LogError("GetAbnormalStateInfo failed " + stateID);
        return null;
    }

    /// <summary>
    /// Lookup by the State name; unlike the ID overload, a miss is not logged.
    /// </summary>
    public static tbl_AbnormalStateInfo GetAbnormalStateInfo(string state)
    {
        List<tbl_AbnormalStateInfo> list = GameData.GetData<tbl_AbnormalStateInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].State == state)
            {
                return list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Pet row by ID, or null.
    /// </summary>
    public static tbl_PetAttr GetPetAttrInfo(int petID)
    {
        List<tbl_PetAttr> list = GameData.GetData<tbl_PetAttr>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == petID)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Pet skill row by SkillID, or null.
    /// </summary>
    public static tbl_PetSkill GetPetSkillInfo(int SkillID)
    {
        List<tbl_PetSkill> list = GameData.GetData<tbl_PetSkill>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].SkillID == SkillID)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// First pet row with that SpiritID, or null.
    /// </summary>
    public static tbl_PetAttr FindPetInfoBySpiritID(int SpiritID)
    {
        List<tbl_PetAttr> list = GetData<tbl_PetAttr>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_PetAttr tbl = list[i];
            if (tbl.SpiritID == SpiritID)
            {
                return tbl;
            }
        }
        return null;
    }

    /// <summary>
    /// mission_info row by ID, or null.
    /// </summary>
    public static tbl_ConsignationInfo GetConsignationInfo(int ID)
    {
        List<tbl_ConsignationInfo> list = GetData<tbl_ConsignationInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ConsignationInfo tbl = list[i];
            if (tbl.ID == ID)
            {
                return tbl;
            }
        }
        return null;
    }

    /// <summary>
    /// mission_reward_group row by ID, or null.
    /// </summary>
    public static tbl_ConsignationReward GetConsignationReward(int ID)
    {
        List<tbl_ConsignationReward> list = GetData<tbl_ConsignationReward>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ConsignationReward tbl = list[i];
            if (tbl.ID == ID)
            {
                return tbl;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the lower-case id field of mission_description rows.
    /// </summary>
    public static tbl_ConsignationConfig GetConsignationConfig(int ID)
    {
        List<tbl_ConsignationConfig> list = GetData<tbl_ConsignationConfig>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ConsignationConfig tbl = list[i];
            if (tbl.id == ID)
            {
                return tbl;
            }
        }
        return null;
    }

    /// <summary>
    /// mission_requirement row by ID, or null.
    /// </summary>
    public static tbl_ConsignationCondition GetConsignationCondition(int ID)
    {
        List<tbl_ConsignationCondition> list = GetData<tbl_ConsignationCondition>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_ConsignationCondition tbl = list[i];
            if (tbl.ID == ID)
            {
                return tbl;
            }
        }
        return null;
    }

    public static List<tbl_FundInfo> GetFundInfoListByGroup(int Group)//群组的福利
    {
        List<tbl_FundInfo> list = GetData<tbl_FundInfo>();
        List<tbl_FundInfo> listret = new List<tbl_FundInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].Group == Group)//只需要传入群组
            {
                listret.Add(list[i]);
            }
        }
        return listret;
    }

    /// <summary>
    /// Every gem effect for the hero whose inclusive Level range holds weaponStar; with Level [3,
    /// 5], stars 3 to 5 match.
    /// </summary>
    public static List<tbl_HeroGemEffect> GetHeroGemEffect(int heroID, int weaponStar)
    {
        List<tbl_HeroGemEffect> listRet = new List<tbl_HeroGemEffect>();
        List<tbl_HeroGemEffect> list = GameData.GetData<tbl_HeroGemEffect>();
        for (int i = 0; i < list.Count; ++i)
        {
            tbl_HeroGemEffect tbl = list[i];
            if (tbl.HeroID == heroID && weaponStar >= tbl.Level[0] && weaponStar <= tbl.Level[1])
            {
                listRet.Add(tbl);
            }
        }
        return listRet;
    }

    /// <summary>
    /// Bottle row by ID, or null.
    /// </summary>
    public static tbl_DriftBottleInfo GetDriftBottleInfo(int id)
    {
        List<tbl_DriftBottleInfo> list = GameData.GetData<tbl_DriftBottleInfo>();
        for(int i = 0;i < list.Count;i++)
        {
            tbl_DriftBottleInfo tbl = list[i];
            if (tbl.ID == id)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// ID, Progress and Star must all match; null otherwise.
    /// </summary>
    public static tbl_CannonCost GetCannonCost(int id, int progress, int star)
    {
        List<tbl_CannonCost> list = GameData.GetData<tbl_CannonCost>();
        for(int i=0; i < list.Count;i++)
        {
            tbl_CannonCost tbl = list[i];
            if (tbl.ID == id && tbl.Progress == progress && tbl.Star == star)
                return tbl;
        }
        return null;
    }

    /// <summary>
    /// First title whose inclusive ShowRank range holds the rank.
    /// </summary>
    public static tbl_RobTitle GetRobTitleByHonor(int rank)
    {
        List<tbl_RobTitle> list = GameData.GetData<tbl_RobTitle>();
        for(int i = 0;i < list.Count;i++)
        {
            if (list[i].ShowRank[0] <= rank && rank <= list[i].ShowRank[1])
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Like GetWorldBossRankReward2: returns the title just before the one whose range holds the
    /// rank. It returns null when that match is the first row or when no range matches.
    /// </summary>
    public static tbl_RobTitle GetNextRobTileByHonor(int rank)
    {
        List<tbl_RobTitle> list = GameData.GetData<tbl_RobTitle>();
        for(int i = 0;i < list.Count;i++)
        {
            if (list[i].ShowRank[0] <= rank && rank <= list[i].ShowRank[1])
            {
                if(i > 0)
                {
                    return list[i - 1];
                }
                else
                {
                    return null;
                }
            }
        }
            return null;
    }

    public static List<tbl_RobTitle> GetRobTile()
    {
        List<tbl_RobTitle> list = GameData.GetData<tbl_RobTitle>();
        return list;
    }

    /// <summary>
    /// Main-UI control row by ID, or null.
    /// </summary>
    public static tbl_MainUIControl GetMainUIControlByID(int id)
    {
        List<tbl_MainUIControl> list = GameData.GetData<tbl_MainUIControl>();
        for(int i = 0;i < list.Count;i++)
        {
            if (list[i].ID == id)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Matches ItemID; null when none.
    /// </summary>
    public static tbl_ItemConfig GetItemConfigByID(int id)
    {
        List<tbl_ItemConfig> list = GameData.GetData<tbl_ItemConfig>();
        for(int i = 0;i < list.Count;i++)
        {
            if (list[i].ItemID == id)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Only row 0 is read; an empty table throws.
    /// </summary>
    public static tbl_FirstPay GetFirstPay()
    {
        List<tbl_FirstPay> list = GameData.GetData<tbl_FirstPay>();
        return list[0];
    }

    /// <summary>
    /// Exact match on PrefabName.
    /// </summary>
    public static tbl_worldMapControl GetWorldMapControl(string prefabName)
    {
        List<tbl_worldMapControl> list = GameData.GetData<tbl_worldMapControl>();
        for(int i = 0;i < list.Count;i++)
        {
            if (list[i].PrefabName == prefabName)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// Replaces every occurrence of each block word, in table order, with a single "*" whatever the
    /// word's length, using case-sensitive ordinal matching. With the list ["ab"], "xaby" becomes
    /// "x*y". A missing list returns the input unchanged.
    /// </summary>
    public static string CheckBlockWord(string word)
    {
        List<string> list = GameData.GetData<string>();
        if (list == null) return word;
        for (int i = 0; i < list.Count; i++)
        {
            if (word.Contains(list[i]))
            {
                word = word.Replace(list[i], "*");
            }
        }
        return word;
    }

    /// <summary>
    /// First common sprite row with that Spname; null when the table is missing or nothing matches.
    /// </summary>
    public static tbl_common_spr GetCommonSpr(string spname) {
        List<tbl_common_spr> list = GameData.GetData<tbl_common_spr>();
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].Spname == spname) {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the lower-case id field; null when the table is missing or nothing matches.
    /// </summary>
    public static tbl_Notification GetNotification(int id) {
        List<tbl_Notification> list = GameData.GetData<tbl_Notification>();
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].id == id) {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Exact match on KEY; null when the table is missing or nothing matches.
    /// </summary>
    public static tbl_PsdText GetPsdText(string key)
    {
        List<tbl_PsdText> list = GameData.GetData<tbl_PsdText>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].KEY == key)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// First world-boss row whose OpenWeek equals the day value.
    /// </summary>
    public static tbl_WorldBossInfo GetWorldBossInfo(int weekDay)
    {
        List<tbl_WorldBossInfo> list = GameData.GetData<tbl_WorldBossInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].OpenWeek == weekDay)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same OpenWeek match as GetWorldBossInfo.
    /// </summary>
    public static tbl_WorldBossInfo GetWorldBossInfoByWeekDay(int week)
    {
        List<tbl_WorldBossInfo> list = GameData.GetData<tbl_WorldBossInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].OpenWeek == week)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every guild badge of the type; empty rather than null when none match.
    /// </summary>
    public static List<tbl_GuildBadge> GetGuildBadgeByType(int _type)
    {
        List<tbl_GuildBadge> list = GameData.GetData<tbl_GuildBadge>();
        List<tbl_GuildBadge> listRet = new List<tbl_GuildBadge>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Type == _type)
                {
                    listRet.Add(list[i]);
                }
            }
        }
        return listRet;
    }

    /// <summary>
    /// Every rank row in one BigID group, in table order.
    /// </summary>
    public static List<tbl_RankInfo> GetRankInfoByBigID(int BigID)
    {
        List<tbl_RankInfo> list = new List<tbl_RankInfo>();
        List<tbl_RankInfo> listRet = GameData.GetData<tbl_RankInfo>();
        if (listRet != null)
        {
            for (int i = 0; i < listRet.Count; ++i)
            {
                if (listRet[i].BigID == BigID)
                {
                    list.Add(listRet[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// BigID and ID must both match.
    /// </summary>
    public static tbl_RankInfo GetRankInfoByBigIDAndID(int BigID,int ID)
    {
        List<tbl_RankInfo> list = GameData.GetData<tbl_RankInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].BigID == BigID && list[i].ID == ID)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Chest row by ID, or null.
    /// </summary>
    public static tbl_StarBoxInfo GetStarBoxInfo(int ID)
    {
        List<tbl_StarBoxInfo> list = GameData.GetData<tbl_StarBoxInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ID == ID)
                {
                    return list[i];
                }
            }
        }
       
        return null;
    }
    /// <summary>
    /// Team row by ID, or null.
    /// </summary>
    public static tbl_FightTeamInfo GetFightTeamInfoByID(int ID)
    {
        List<tbl_FightTeamInfo> list = GameData.GetData<tbl_FightTeamInfo>();
        if (list != null)
        {
            for(int i = 0; i < list.Count; ++i)
            {
                if (list[i].ID == ID)
                {
                    return list[i];
                }
            }
           
        }
        return null;
    }

    /// <summary>
    /// Looks up the player's equipment at EquipIndex, takes its equipment type, and returns the
    /// first team row that lists HeroID and has that type. The equipment is read before the table
    /// is checked, so an empty slot makes the call throw.
    /// </summary>
    public static tbl_FightTeamInfo GetFightTeamInfoByHeroIDendEquipIndex(int HeroID,int EquipIndex)
    {
        List<tbl_FightTeamInfo> list = GameData.GetData<tbl_FightTeamInfo>();
        NTM_Equipment nTM_Equipment = EquipWrapper.GetPlayerEquipByIndex(EquipIndex);
        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(nTM_Equipment.id);
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                for (int j = 0; j < list[i].HeroID.Length; j++)
                {
                    if (list[i].HeroID[j] == HeroID && list[i].Type == equipInfo.Type)
                    {
                        return list[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Collects team rows that include HeroID. A row that also lists hero 10001 or 10003 is kept
    /// only when the hero at index 1 has that same ID. If both appear, the later one in the HeroID
    /// array is the one compared.
    /// </summary>
    public static List<tbl_FightTeamInfo> GetCombinesByHero(int HeroID)
    {
        List<tbl_FightTeamInfo> list = GameData.GetData<tbl_FightTeamInfo>();
        List<tbl_FightTeamInfo> Info = new List<tbl_FightTeamInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                tbl_FightTeamInfo fightInfo = null;
                int mainHeroId = 0;
                for (int j = 0; j < list[i].HeroID.Length; j++)
                {
                    if (list[i].HeroID[j] == HeroID)
                    {
                        fightInfo = list[i];
                    }
                    if(list[i].HeroID[j] == 10001 || list[i].HeroID[j] == 10003)
                    {
                        mainHeroId = list[i].HeroID[j];
                    }
                }
                if(mainHeroId > 0)
                {
                    if(HeroWrapper.GetHeroByIndex(1).id != mainHeroId)
                    {
                        continue;
                    }
                }
                if (fightInfo != null)
                {
                    Info.Add(fightInfo);
                }
            }
        }
        return Info;
    }

    /// <summary>
    /// Same collection as GetCombinesByHero but without the index-1 hero filter.
    /// </summary>
    public static List<tbl_FightTeamInfo> GetCombinesByHeroEx(int HeroID)
    {
        List<tbl_FightTeamInfo> list = GameData.GetData<tbl_FightTeamInfo>();
        List<tbl_FightTeamInfo> Info = new List<tbl_FightTeamInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                tbl_FightTeamInfo fightInfo = null;
                for (int j = 0; j < list[i].HeroID.Length; j++)
                {
                    if (list[i].HeroID[j] == HeroID)
                    {
                        fightInfo = list[i];
                    }
                }
                if (fightInfo != null)
                {
                    Info.Add(fightInfo);
                }
            }
        }
        return Info;
    }

    public static List<tbl_FightTeamInfo> GetFightTeamInfoAll()
    {
        List<tbl_FightTeamInfo> list = GameData.GetData<tbl_FightTeamInfo>();
        if (list != null)
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// Every damage-reward row for the stage, in table order.
    /// </summary>
    public static List<tbl_GuildDamageRewardInfo> GetGuildDamageRewardByStageID(int stageID)
    {
        List<tbl_GuildDamageRewardInfo> list = GameData.GetData<tbl_GuildDamageRewardInfo>();
        List<tbl_GuildDamageRewardInfo> Info = new List<tbl_GuildDamageRewardInfo>();
        if (list != null)
        {
            for(int i = 0; i < list.Count; ++i)
            {
                if(list[i].Stage == stageID)
                {
                    Info.Add(list[i]);
                }
            }
        }
        return Info;
    }

    /// <summary>
    /// Description of the first log row with that Type; null when none.
    /// </summary>
    public static string GetGuildLogDesByType(int type)
    {
        List<tbl_GuildLogInfo> list = GameData.GetData<tbl_GuildLogInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Type == type)
                    return list[i].Description;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches EquipID; null when none.
    /// </summary>
    public static tbl_EquipRecast GetEquipRecastInfo(int id)
    {
        List<tbl_EquipRecast> list = GameData.GetData<tbl_EquipRecast>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].EquipID == id)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Items of one box, limited to rows whose HeroID resolves to a hero through
    /// HeroWrapper.GetHeroByID.
    /// </summary>
    public static List<tbl_SoulBox> GetSoulBoxInfoByID(int ItemID)
    {
        List<tbl_SoulBox> list = GameData.GetData<tbl_SoulBox>();
        List<tbl_SoulBox> info = new List<tbl_SoulBox>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if(list[i].BoxID == ItemID && HeroWrapper.GetHeroByID(list[i].HeroID) != null)
                    info.Add(list[i]);
            }
        }
        return info;
    }

    /// <summary>
    /// A count past the row count returns the last row, so with five rows, times 8 gives the fifth.
    /// Otherwise it returns the row whose Times field equals the count.
    /// </summary>
    public static tbl_SoulShop GetSoulShopInfoByTimes(int times)
    {
        List<tbl_SoulShop> list = GameData.GetData<tbl_SoulShop>();

        if (list != null)
        {
            if (times > list.Count)
            {
                return list[list.Count - 1];
            }
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Times == times)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reward row by Index, or null.
    /// </summary>
    public static tbl_SoulRankListReward GetSoulRankListRewardInfoByIndex(int index)
    {
        List<tbl_SoulRankListReward> list = GameData.GetData<tbl_SoulRankListReward>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Index == index)
                    return list[i];
            }
        }
        return null;
    }


    public static List<tbl_HeroCollectInfo> GetHeroCollectInfoAll()
    {
        List<tbl_HeroCollectInfo> list = GameData.GetData<tbl_HeroCollectInfo>();
        if (list != null)
            return list;
        return null;
    }

    /// <summary>
    /// Collection row by ID, or null.
    /// </summary>
    public static tbl_HeroCollectInfo GetHeroCollectInfo(int tagid)
    {
        List<tbl_HeroCollectInfo> list = GameData.GetData<tbl_HeroCollectInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ID == tagid)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Unlock condition row by ID, or null.
    /// </summary>
    public static tbl_UnlockCondition GetUnlockCondition(int id)
    {
        List<tbl_UnlockCondition> list = GameData.GetData<tbl_UnlockCondition>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ID == id)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the combo skill's UnlockID list up to the first negative entry. Each unlock row goes
    /// to CheckUnlockCondition, with its first type and number as the main test and the full arrays
    /// as extra filters. Any result below zero fails the whole check, while an empty list or a
    /// leading negative ID passes.
    /// </summary>
    public static bool CheckUnlock(int comboSkillID)
    {
        tbl_SickSkillInfo badgeInfo = ItemWrapper.GetSickSkillInfo(comboSkillID);
        for(int i = 0;i < badgeInfo.UnlockID.Length;i ++)
        {
            if (badgeInfo.UnlockID[i] < 0) break;
            tbl_UnlockCondition unlocks = GameData.GetUnlockCondition(badgeInfo.UnlockID[i]);
            int tot = GameData.CheckUnlockCondition(unlocks.Unlocktype[0], unlocks.Unlocknum[0], new List<int>(unlocks.Unlocktype), new List<int>(unlocks.Unlocknum));
            if(tot < 0)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Like CheckUnlock, but returns false at once when SkillWrapper already holds the combo skill,
    /// so true means not yet owned and all conditions met.
    /// </summary>
    public static bool CheckUnlock2(int comboSkillID)
    {
        tbl_SickSkillInfo badgeInfo = ItemWrapper.GetSickSkillInfo(comboSkillID);
        NTM_ComboSkill skillinfo = SkillWrapper.GetComboSkillByID(comboSkillID);
        if (skillinfo != null)
        {
            return false;
        }
        for (int i = 0; i < badgeInfo.UnlockID.Length; i++)
        {
            if (badgeInfo.UnlockID[i] < 0) break;
            tbl_UnlockCondition unlocks = GameData.GetUnlockCondition(badgeInfo.UnlockID[i]);
            int tot = GameData.CheckUnlockCondition(unlocks.Unlocktype[0], unlocks.Unlocknum[0], new List<int>(unlocks.Unlocktype), new List<int>(unlocks.Unlocknum));
            if (tot < 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ID and EquipType must both match.
    /// </summary>
    public static tbl_EquipStarCost GetEquipStarCost(int id,int type)
    {
        List<tbl_EquipStarCost> list = GameData.GetData<tbl_EquipStarCost>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ID == id && list[i].EquipType == type)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns how far the player exceeds a requirement; zero or more means met. Type 1 compares
    /// the level of the hero at index 1, so level 23 against 20 gives 3. Types 5, 6, 8 and 9
    /// subtract param from stage stars, consumed money, guild level and VIP level. Unknown types
    /// return -1 and so fail.
    /// </summary>
    public static int CheckUnlockCondition(int type, int param, List<int> type1 = null, List<int> param1 = null)
    {
        switch (type)
        {
            case 1:
                return HeroWrapper.GetHeroByIndex(1).level - param;
            case 2:
                // With no extra filters, type 2 compares the whole hero count with param.
                if (type1 == null || type1.Count < 2)
                {
                    return HeroWrapper.Heros.Count - param;
                }
                List<NTM_Hero> herolist = new List<NTM_Hero>();
                // Entry 0 of the arrays is the main test itself, so filters start at index 1.
                // Rarity and star filters pass the list built so far to HeroWrapper. A tag filter
                // either starts the list, at index 1, or keeps only heroes already in it, matched
                // by id.
                for (int i = 1; i < type1.Count; i++)
                {
                    switch (type1[i])
                    {
                        case 3://稀有度
                            herolist = HeroWrapper.GetHerosByRare(param1[i], herolist);
                            break;
                        case 4://星级
                            herolist = HeroWrapper.GetHerosByStar(param1[i], herolist);
                            break;
                        case 7://tag
                            List<NTM_Hero> tagList = new List<NTM_Hero>(HeroWrapper.GetHeroListByTagID(param1[i]));
                            herolist = i == 1 ? tagList : tagList.FindAll(h => herolist.Exists(x => x.id == h.id));
                            break;
                    }
                }
                return herolist.Count - param;
            case 3:
                return HeroWrapper.GetHerosByRare(param, null).Count;
            case 4:
                return HeroWrapper.GetHerosByStar(param, null).Count;
            case 5:
                return StageWrapper.GetStageAllStar() - param;
            case 6:
                return PlayerData.ConsumeMoney-param;
            case 8:
                return PlayerData.GuildInfo.GuildLev - param;
            case 9:
                return PlayerData.VipLevel - param;
            default:
                return -1;
        }

    }


    /// <summary>
    /// First row whose inclusive ShowParam range holds the level.
    /// </summary>
    public static tbl_NewFucInfo GetNewFucInfoByLv(int lv)
    {
        List<tbl_NewFucInfo> list = GameData.GetData<tbl_NewFucInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (lv >= list[i].ShowParam[0] && lv <= list[i].ShowParam[1])
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches ChestID; null when none.
    /// </summary>
    public static tbl_Elite_Box GetEliteBoxByID(int id)
    {
        List<tbl_Elite_Box> list = GameData.GetData<tbl_Elite_Box>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (id == list[i].ChestID)
                    return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Boss introduction row by Index, or null.
    /// </summary>
    public static tbl_BossIntroduction GetBossIntroduction(int index)
    {
        List<tbl_BossIntroduction> list = GameData.GetData<tbl_BossIntroduction>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (index == list[i].Index)
                    return list[i];
            }
        }
        return null;
    }

    public static string GetRandomMainUITip()
    {
        List<tbl_MainUITip> list = GameData.GetData<tbl_MainUITip>();
        if (list != null)
        {
            int index = UnityEngine.Random.Range(1, list.Count - 1);
            return list[index].Tips;
        }
        return null;
    }

    /// <summary>
    /// For each row in order, a row with the given Type and Param equal to RewardID gives the text
    /// formatted with the player name and the item's name. When type is 2, a row whose Param equals
    /// star gives the text with the hero's name instead. Whichever match comes first wins, and no
    /// match gives null.
    /// </summary>
    public static string GetRewardWorldNoticebyTypeendID(int type,int RewardID,string PlayerName, int star = 0)
    {
        List<tbl_RollingNotice> list = GameData.GetData<tbl_RollingNotice>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Type == type && list[i].Param == RewardID)
                {

                    return string.Format(list[i].Des, PlayerName, ItemWrapper.FindItemInfo(RewardID).Name);
                }
                if (type == 2)
                {
                    if (list[i].Type == type && list[i].Param == star)
                    {
                        return string.Format(list[i].Des, PlayerName, HeroWrapper.FindHeroInfo(RewardID).Name);
                    }
                }
             
            }
        }
        return null;
    }

    /// <summary>
    /// Robot row by Level, or null.
    /// </summary>
    public static tbl_GolbalRobot GetGolbalRobot(int lv)
    {
        List<tbl_GolbalRobot> list = GameData.GetData<tbl_GolbalRobot>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Level == lv)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Cannon level-up row by Lv, or null.
    /// </summary>
    public static tbl_Cannon_Lvup GetCannonLvup(int lv)
    {
        List<tbl_Cannon_Lvup> list = GameData.GetData<tbl_Cannon_Lvup>();
        if (list != null)
        {
            for(int i = 0; i < list.Count; i++)
            {
                if(list[i].Lv == lv)
                {
                    return list[i];
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Cannon rarity-up row by Rare, or null.
    /// </summary>
    public static tbl_Cannon_Rareup GetCannonRareup(int rare)
    {
        List<tbl_Cannon_Rareup> list = GameData.GetData<tbl_Cannon_Rareup>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Rare == rare)
                {
                    return list[i];
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Activity row by Index, or null.
    /// </summary>
    public static tbl_ExChangeCondition GetExChangeConditionByIndex(int index)
    {
        List<tbl_ExChangeCondition> list = GameData.GetData<tbl_ExChangeCondition>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Index == index)
                {
                    return list[i];
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Collects dialogue rows of Type 23 and returns the content of a randomly chosen one; null
    /// when none exist.
    /// </summary>
    public static string GetBadgeTalk()
    {
        List<tbl_DialogInfo> tblList = GameData.GetData<tbl_DialogInfo>();
        List<tbl_DialogInfo> retList = new List<tbl_DialogInfo>();
        for(int i = 0;i < tblList.Count;i++)
        {
            if(tblList[i].Type == 23)
            {
                retList.Add(tblList[i]);
            }
        }
        if (retList.Count == 0) return null;
        int index = UnityEngine.Random.Range(0, retList.Count - 1);
        return retList[index].Content;
    }

    /// <summary>
    /// Matches the Index field against the count of times.
    /// </summary>
    public static tbl_LuckeyCat GetLuckeyCatCostByTimes(int times)
    {
        List<tbl_LuckeyCat> list = GameData.GetData<tbl_LuckeyCat>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Index == times)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches Index; null when none.
    /// </summary>
    public static tbl_EntrustInfo GetEntrustInfoByIndex(int index)
    {
        List<tbl_EntrustInfo> list = GameData.GetData<tbl_EntrustInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Index == index)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only row 0 is read; a present but empty table throws.
    /// </summary>
    public static tbl_EntrustAnim GetEntrustAnim()
    {
        List<tbl_EntrustAnim> list = GameData.GetData<tbl_EntrustAnim>();
        if (list != null)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// Matches Ranking against the index.
    /// </summary>
    public static tbl_GuildRankReward GetGuildRankRewardByIndex(int index)
    {
        List<tbl_GuildRankReward> list = GameData.GetData<tbl_GuildRankReward>();
        if(list != null)
        {
            for(int i = 0; i < list.Count; i++)
            {
                if(list[i].Ranking == index)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    public static List<tbl_KK_InviteReward> GetKKInviteReward() {
        return GameData.GetData<tbl_KK_InviteReward>();
    }
}
