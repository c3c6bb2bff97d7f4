/*
 * Decides which UI elements carry a small badge sprite named "tipPoint", driven by rows of the
 * button-tip table. ErgodicPointTbl walks every row, finds the row's target under the UI root or
 * the curtain, and either removes the badge or hands off to ShowPoint. Paths containing ".." are
 * expanded by ComTargetPath over numerically named children, filling a 17-slot context list on the
 * way. ShowPoint asks CheckPoint, which maps trigger ids to game-state queries, and then creates,
 * keeps or destroys the badge. A "Current_Id" object under the UI root, managed by CreateIdObj and
 * DelIdObj, carries one id that ShowPoint and CheckRedPoint copy into context slots.
 * m_RedPointDict records the last badge made per tip row, for close-condition checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPoint
{
	// Kinds of notices (PELVATIA_Notice.type), by the numbers of NoticePanelType that HeroWrapper reads
	public enum HintType
	{
		/// <summary>
		/// Later members take the next integer, so the values run 1 to 4.
		/// </summary>
		HINT_CHATBOX = 1,
		HINT_ANOUCEMENT,
		HINT_NOTICE,
		HINT_EVENT,
	}

	private static int m_CheckFps = 0;
	private static float[] m_FuncTime = new float[60];
	
	/// <summary>
	/// Maps a tip row's Index to the badge GameObject most recently created for it in ShowPoint; a
	/// later creation overwrites the entry. A destroyed badge compares equal to null through
	/// Unity's overloaded equality, which is why CheckCloseCondition tests for null before reading
	/// activeInHierarchy.
	/// </summary>
	private static Dictionary<int,GameObject> m_RedPointDict = new Dictionary<int, GameObject>();
	
	public static void Init()
	{
		// Resets all 60 timing slots to zero; LogTime then prints each one as "index: value".
		for (int i = 0; i < 60; i++) {
			m_FuncTime[i] = 0.0f;
		}
	}
	
	public static void LogTime()
	{
		for (int i = 0; i < 60; i++) {
			UnityEngine.Debug.Log(i + ": " + m_FuncTime[i]);
		}
	}
	
	public static void ErgodicPointTbl()
	{
		// A null list makes the loop below do nothing, because the null test sits in the loop
		// condition.
		List<tbl_BtnTipInfo> tipInfoList = GameData.GetBtnTipInfo();
		
		GameObject rootObj = UIManager.GetUIRoot().gameObject;
		GameObject curtainObj = UIManager.GetCurtain();
		
		for (int i = 0; tipInfoList!= null && i < tipInfoList.Count; i++) {
			if (tipInfoList[i].TargetPath.Contains("..")) {
				string baseTarget = string.Empty;
				// The ".." separator splits a templated path. For example "Panel/Grid..Btn" gives
				// ["Panel/Grid", "Btn"]. The first piece is found directly, and each later piece
				// becomes a suffix appended to a numeric child name. RemoveEmptyEntries drops
				// empty pieces, so "A....B" also yields two parts.
				string[] pathArr = tipInfoList[i].TargetPath.Split(new string[]{".."},System.StringSplitOptions.RemoveEmptyEntries);
				baseTarget = pathArr[0];
				Transform baseTargetTrans = CheckUIExist(baseTarget, rootObj, curtainObj);
				if (baseTargetTrans == null) {
					continue;
				}
				// Seventeen slots, each -1 meaning "no specific entity". CheckPoint reads these
				// slots by fixed index, so the list must hold at least 17 entries. ComTargetPath
				// fills slot k-1 when it meets TargetType value k.
				List<int> typeDataList = new List<int>();
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				// The walk starts at depth 0. Templated rows skip the CloseCondition check;
				// ShowPoint runs once for each leaf the walk reaches.
				ComTargetPath(tipInfoList[i].Index, baseTargetTrans, tipInfoList[i].Trigger, tipInfoList[i].Offset, 0, 
					pathArr, tipInfoList[i].TargetType, typeDataList, tipInfoList[i].DifferentID);
			} else {
				Transform targetTrans = CheckUIExist(tipInfoList[i].TargetPath, rootObj, curtainObj);
				if (targetTrans == null) {
					continue;
				}
				
				// The badge is removed as soon as any listed close condition holds. Otherwise
				// ShowPoint gets a null context list, so triggers are judged across all entities
				// unless DifferentID fills slots from Current_Id.
				bool isClose = false;
				for (int j = 0; j < tipInfoList[i].CloseCondition.Length; j++) {
					if (CheckCloseCondition(tipInfoList[i].CloseCondition[j], rootObj, curtainObj)) {
						isClose = true;
						break;
					}
				}
				if (isClose) {
					CloseRedPoint(targetTrans);
				} else {
					ShowPoint(tipInfoList[i].Index, targetTrans, tipInfoList[i].Offset, tipInfoList[i].Trigger, null, tipInfoList[i].DifferentID);
				}
			}
		}
	}
	
	private static Transform CheckUIExist(string targetStr, GameObject rootObj, GameObject curtainObj)
	{
		// Transform.Find takes a "/"-separated path relative to the root. The curtain is searched
		// only when the root has no match, and a missing curtain yields null.
		Transform targetTrans = rootObj.transform.Find(targetStr);
		if (targetTrans == null) {
			if (curtainObj == null) {
				return null;
			}
			targetTrans = curtainObj.transform.Find(targetStr);
			if (curtainObj.transform.Find(targetStr) == null) {
				return null;
			}
		}
		return targetTrans;
	}
	
	private static void CloseRedPoint(Transform target)
	{
		// The badge lives in the same place ShowPoint parents it: under "Background" for objects
		// with a UIButton, and directly under the target otherwise. Object.Destroy takes effect at
		// the end of the frame, so a Find in the same frame can still see the badge.
		if (target.GetComponent<UIButton>() != null) {
			if (target.Find("Background/tipPoint") != null) {
				Object.Destroy(target.Find("Background/tipPoint").gameObject);
			}
		} else {
			if (target.Find("tipPoint") != null) {
				Object.Destroy(target.Find("tipPoint").gameObject);
			}
		}
	}
	private static bool CheckCloseCondition(int index, GameObject rootObj, GameObject curtainObj)
	{
		//强制引导中
		if(GameCourse.GetCourseObj() != null && GameCourse.GetCourseObj().IsDoingCourse())
			return true;
		
		// The returned value means "close the other row's badge". While a guided course runs,
		// every condition counts as met. An unknown index never closes anything.
		tbl_BtnTipInfo tipInfo = GameData.GetBtnTipInfoByIndex(index);
		if (tipInfo == null) {
			return false;
		}
		
		// When the referenced row already shows an active badge, the condition holds without any
		// path lookup.
		if (m_RedPointDict.ContainsKey(tipInfo.Index) && m_RedPointDict[tipInfo.Index] != null && m_RedPointDict[tipInfo.Index].activeInHierarchy) {
			return true;
		}
		
		// This is the same root-then-curtain lookup as CheckUIExist. A missing or inactive target
		// does not count, and an active target does. For example, a row with CloseCondition {7}
		// loses its badge whenever row 7's target is visible.
		Transform targetTrans = rootObj.transform.Find(tipInfo.TargetPath);
		if (targetTrans == null) {
			if (curtainObj == null) {
				return false;
			}
			targetTrans = curtainObj.transform.Find(tipInfo.TargetPath);
			if (curtainObj.transform.Find(tipInfo.TargetPath) == null) {
				return false;
			}
		}
		
		if (targetTrans != null && targetTrans.gameObject.activeInHierarchy == false) {
			return false;
		}
		
		return true;
	}
	
	private static void ComTargetPath(int _id, Transform target, int[] triggerArr, int[] offset, int index, string[] pathArr, int[] targetTypeArr, List<int> typeDataList,int[] differentID = null)
	{
		// Recursion stops when the depth has used every TargetType entry or no further path piece
		// remains, and ShowPoint then judges the current context. Example: pathArr ["Root/Grid",
		// "_btn"] with TargetType {1}. At depth 0, child "1001" sets slot 0 to 1001 and "1001_btn"
		// is looked up under Grid. At depth 1 the limit is reached, so ShowPoint runs with slot 0
		// = 1001.
		if (index >= targetTypeArr.Length || index + 1 >= pathArr.Length) {
			ShowPoint(_id, target, offset, triggerArr, typeDataList, differentID);
		} else {
			// Children whose names do not parse as integers, such as "1001_btn" itself, are
			// skipped.
			for (int i = 0; i < target.GetChildCount(); i++) {
				int datatype;
				if (!int.TryParse(target.GetChild(i).name, out datatype)) {
					continue;
				}
			
				// TargetType value k writes slot k-1. Values outside 1 to 17 leave the list
				// unchanged. The same list instance is mutated in place throughout the walk, and
				// ShowPoint reads it at each leaf before the walk moves on.
				switch(targetTypeArr[index]) {
				case 1:
					typeDataList[0] = datatype;
						break;
				case 2:
					typeDataList[1] = datatype;
					break;	
				case 3:
					typeDataList[2] = datatype;
					break;	
				case 4:
					typeDataList[3] = datatype;
					break;	
				case 5:
					typeDataList[4] = datatype;
					break;	
				case 6:
					typeDataList[5] = datatype;
					break;		
				case 7:
					typeDataList[6] = datatype;
					break;
				case 8:
					typeDataList[7] = datatype;
					break;
				case 9:
					typeDataList[8] = datatype;
					break;
				case 10:
					typeDataList[9] = datatype;
					break;
				case 11:
					typeDataList[10] = datatype;
					break;
				case 12:
					typeDataList[11] = datatype;
					break;
				case 13:
					typeDataList[12] = datatype;
					break;
				case 14:
					typeDataList[13] = datatype;
					break;
				case 15:
					typeDataList[14] = datatype;
					break;
				case 16:
					typeDataList[15] = datatype;
					break;
				case 17:
					typeDataList[16] = datatype;
					break;
				}
				
				// The next node is a sibling under the same target, not a child of the numeric
				// object: its name is the number followed by the next path piece.
				string targetStr = datatype + pathArr[index+1];
				Transform tempTran = target.Find(targetStr);
				if (tempTran != null) {
					ComTargetPath(_id,tempTran, triggerArr, offset, index + 1, pathArr, targetTypeArr, typeDataList, differentID);
				}
			}
		}
	}

    public static bool CheckPoint(int trigger, List<int> typeDataList)
    {
        //强制引导中
        if(GameCourse.GetCourseObj() != null && GameCourse.GetCourseObj().IsDoingCourse())
            return false;
       
        // Returns false while a guided course runs or for an unknown trigger id. Otherwise each
        // TriggerID entry is tried in order, and only when its system is open for the paired
        // FunctionName and FuncParam. The first entry that returns ends the call. Cases that
        // return false directly, and the equipment-closed guards, also stop the remaining entries.
        // Most cases test one entity when their context slot is not -1, and otherwise scan a whole
        // collection; a null list always means scan.
        tbl_BtnTipTrigger triggerInfo = GameData.GetBtnTipTriggerByID(trigger);
		if(triggerInfo == null)
		{
			return false;
		}
		
		for (int j = 0; j < triggerInfo.TriggerID.Length; j++) {
			if (!GameData.GetSystemIsOpen(triggerInfo.FunctionName[j], triggerInfo.FuncParam[j], false)) {
				continue;
			}
			// Slot use below: 0 hero or cannon ids, 1 equipment indices, 2 mail ids, 3 sign-in
			// days, 4 pet ids, 5 notice ids, 6 event indices, 7 VIP levels, 8 item values, 9 combo
			// skill ids, 10 seven-day day numbers, 11 and 12 rank reward indices, 13 score reward
			// index, 14 medal index, 15 collection id. Slot 16 is not read.
			switch (triggerInfo.TriggerID[j]) {
			case 1:
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.IsHaveHeroCanMadeById(typeDataList[0])) {
						return true;
					}
				} else {
					List<tbl_HeroInfo> tblyList = GameData.FindAllCharacterInfo();
				
					for (int k = 0; k < tblyList.Count; k++) {
						// The aggregate scan only considers table entries with ID below 20000.
						if (tblyList[k].ID < 20000 && HeroWrapper.IsHaveHeroCanMadeById(tblyList[k].ID)) {
							return true;
						}
					}
				}
				
				break;
			case 2:
				break;
			case 3:
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.IsHeroRareUp(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (HeroWrapper.IsHeroRareUp(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 4:
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.IsHeroCanStarUpById(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (HeroWrapper.IsHeroCanStarUpById(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 5:
				// This check passes either when there is no player object yet or when the combo
				// skill system is open.
				if (HeroWrapper.Player == null || GameData.GetSystemIsOpen<UI_ComboSkill>(-1)) {
					if (typeDataList != null && typeDataList[0] != -1) {
						if (HeroWrapper.IsHeroCanEquipComboSkillById(typeDataList[0])) {
							return true;
						}
					} else {
						for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
							if (HeroWrapper.IsHeroCanEquipComboSkillById(HeroWrapper.Heros[k].id)) {
								return true;
							}
						}
					}
				}
				break;
			case 6:
				if (typeDataList != null && typeDataList[0] != -1) {
					// Ids of 19000 or more never pass. Badge positions 0 to 3 are tested in order,
					// and any one that is on is enough.
					if (typeDataList[0] < 19000) {
						if (SkillWrapper.GetIsBadgeOn(typeDataList[0], 0)) {
							return true;
						} else if (SkillWrapper.GetIsBadgeOn(typeDataList[0], 1)) {
							return true;
						} else if (SkillWrapper.GetIsBadgeOn(typeDataList[0], 2)) {
							return true;
						} else if (SkillWrapper.GetIsBadgeOn(typeDataList[0], 3)) {
							return true;
						}
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (HeroWrapper.Heros[k].id < 19000) {
							if (SkillWrapper.GetIsBadgeOn(HeroWrapper.Heros[k].id, 0)) {
								return true;
							} else if (SkillWrapper.GetIsBadgeOn(HeroWrapper.Heros[k].id, 1)) {
								return true;
							} else if (SkillWrapper.GetIsBadgeOn(HeroWrapper.Heros[k].id, 2)) {
								return true;
							} else if (SkillWrapper.GetIsBadgeOn(HeroWrapper.Heros[k].id, 3)) {
								return true;
							}
						}
					}
				}
				break;
			case 7:
				// Returning false here ends the whole trigger loop, so later entries of the same
				// trigger are not tried.
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
					
				int searchType = (int)EquipWrapper.EquipOperateType.LV;
				if (typeDataList != null && typeDataList[0] != -1) {
					if (EquipWrapper.IsHaveEquipCanLvUp(typeDataList[0], searchType)) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (EquipWrapper.IsHaveEquipCanLvUp(HeroWrapper.Heros[k].id, searchType)) {
							return true;
						}
					}
				}
				break;
			case 8:
				if (HeroWrapper.IsHaveFriendApply()) {
					return true;
				}
				break;
			case 9:
				if (HeroWrapper.IsGetFriendPVEPower()) {
					return true;
				}
				break;
			case 10:
				if (PlayerData.IsHaveArenaReward()) {
					return true;
				}
				break;
			case 11:
				if (PlayerData.IsHavePvPReports()) {
					return true;
				}
				break;
			case 12:
				if (HeroWrapper.IsHaveGoldPubs()) {
					return true;
				}
				break;
			case 13:
				if (HeroWrapper.IsHaveDiamondPubs()) {
					return true;
				}
				break;
			case 14:
				// The stage value depends on player level: up to 25 gives 5, 26 to 40 gives 3, and
				// above 40 gives 1. For example, level 30 checks stage 3.
				int stage = 1;
				if (HeroWrapper.Player.level <= 25) {
					stage = 5;
				} else if (HeroWrapper.Player.level <= 40) {
					stage = 3;
				} else {
					stage = 1;
				}
					
				if (GameData.checkStageStarNum(stage)) {
					return true;
				}
				break;
			case 15:
				if (UI_StarPanel.IsCanMainHeroTransform()) {
					return true;
				}
				break;
			case 16:
				if (typeDataList != null && typeDataList[2] != -1) {
					if (HeroWrapper.IsNewSystemMailByID(typeDataList[2])) {
						return true;
					}
				} else if (HeroWrapper.IsNewSystemMail()) {
					return true;
				}
				break;
			case 17:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[1] != -1) {
					if (EquipWrapper.EquipIsEvoUp(typeDataList[1])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Equips.Count; k++) {
						if (EquipWrapper.EquipIsEvoUp(PlayerData.Equips[k].index)) {
							return true;
						}
					}
				}
				break;
			case 20:
				if (QuestWrapper.IsHaveDailyMailReward()) {
					return true;
				}
				break;
			case 21:
				if (QuestWrapper.IsHaveAchievementMailReward()) {
					return true;
				}
				break;
			case 22:
				if (GameData.isMakeBadgeFree()) {
					return true;
				}
				break;
			case 23:
				break;
			case 24:
				break;
			case 25:
				break;
			case 26:
				if (HeroWrapper.PreciousShopIsFirstOpen()) {
					return true;
				}
				break;
			case 27:
                if (typeDataList != null && typeDataList[2] != -1) {
					if (HeroWrapper.IsNewPlunderMailByID(typeDataList[2])) {
						return true;
					}
				} else if (HeroWrapper.IsNewPlunderMail()) {
					return true;
				}
				break;
			case 28:
				break;
			case 29:
				if (HeroWrapper.IsHaveNewMail()) {
					return true;
				}
				break;
			case 30:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Weapon)) {
					return true;
				}
				break;
			case 31:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Armor)) {
					return true;
				}
				break;
			case 32:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Boot)) {
					return true;
				}
				break;
			case 33:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Necklace)) {
					return true;
				}
				break;
			case 34:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Ring)) {
					return true;
				}
				break;
			case 35:
				if (EquipWrapper.IsHaveEquipCanForgeByType(EquipType.Helmet)) {
					return true;
				}
				break;
			case 36:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(5)) {
					return true;
				}
				break;
			case 37:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(1)) {
					return true;
				}
				break;
			case 38:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(3)) {
					return true;
				}
				break;
			case 39:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(4)) {
					return true;
				}
				break;
			case 40:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(2)) {
					return true;
				}
				break;
			case 41:
				if (EquipWrapper.IsEquipTypeCanOpenSlot(0)) {
					return true;
				}
				break;
			case 48:
				if ((HeroWrapper.Player == null || GameData.GetSystemIsOpen<UI_ComboSkill>(-1)) && ItemWrapper.IsHaveComboSkillUnLockFlag()) {
					return true;
				}
				break;
			case 52:
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.Player != null && typeDataList[0] == HeroWrapper.Player.id && HeroWrapper.IsPlayerStarUp()) {
						return true;
					}
				} else {
					// In the aggregate form the result is returned directly, ending the loop
					// whether it is true or false.
					return HeroWrapper.IsPlayerStarUp();
				}
				break;
			case 53:
				if (typeDataList != null && typeDataList[3] != -1) {
					if (UI_DailyReward.isCanGetSigninReward(typeDataList[3])) {
						return true;
					}
				} else if (UI_DailyReward.isCanSigninReward()) {
					return true;
				}
				break;
			case 54:
				if (typeDataList != null && typeDataList[3] != -1) {
					if (UI_DailyReward.isCanResigninByDay(typeDataList[3])) {
						return true;
					}
				} else {
					// Without a specific day, days 0 to 30 are tried.
					for (int k = 0; k < 31; k++) {
						if (UI_DailyReward.isCanResigninByDay(k)) {
							return true;
						}
					}
				}
				break;
			case 55:
				if (typeDataList != null && typeDataList[4] != -1) {
					if (UI_Pet.CheckIsCanUnlock(typeDataList[4])) {
						return true;
					}
				} else {
					List<tbl_PetAttr> tempList = GameDataBase.GetData<tbl_PetAttr>();
					for (int k = 0; k < tempList.Count; k++) {
						if (UI_Pet.CheckIsCanUnlock(tempList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 56:
				if (typeDataList != null && typeDataList[4] != -1) {
					if (HeroWrapper.IsPetSkillCanChangeById(typeDataList[4])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Pets.Count; k++) {
						if (HeroWrapper.IsPetSkillCanChangeById(PlayerData.Pets[k].id)) {
							return true;
						}
					}
				}
				break;
			case 57:
				if (typeDataList != null && typeDataList[4] != -1) {
					if (HeroWrapper.IsPetCanStarUpById(typeDataList[4])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Pets.Count; k++) {
						if (HeroWrapper.IsPetCanStarUpById(PlayerData.Pets[k].id)) {
							return true;
						}
					}
				}
				break;
			case 58:
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.HeroSkillPointCanLvUpById(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Heros.Count; k++) {
						if (HeroWrapper.HeroSkillPointCanLvUpById(PlayerData.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 59:
				if (typeDataList != null && typeDataList[5] != -1) {
					if (HeroWrapper.IsHaveNewNoticeById(typeDataList[5])) {
						return true;
					}
				} else {
					if (PlayerData.LoginNotice != null) {
						for (int k = 0; k < PlayerData.LoginNotice.Count; k++) {
							if (HeroWrapper.IsHaveNewNoticeById(PlayerData.LoginNotice[k].id)) {
								return true;
							}
						}
					}
				}
				break;
			case 60:
				if (HeroWrapper.IsHaveNewEntrust()) {
					return true;
				}
				break;
			case 61:
				if (HeroWrapper.IsHaveCompletedEntrust()) {
					return true;
				}
				break;
			case 62:
				if (HeroWrapper.Player != null && GameData.GetSystemIsOpen<UI_ComboSkill>()) {
					if (typeDataList != null && typeDataList[9] != -1) {
						if (HeroWrapper.IsComboRareUp(typeDataList[9])) {
							return true;
						}
					} else {
						List<tbl_SickSkillInfo> tblList = ItemWrapper.GetSickItemList();
						for (int k = 0; k < tblList.Count; k++) {
							if (HeroWrapper.IsComboRareUp(tblList[k].ID)) {
								return true;
							}
						}
					}
				}
				break;
			case 63:
				if (HeroWrapper.IsHaveNewOpenedGrid()) {
					return true;
				}
				break;
			case 64:
				if (HeroWrapper.PreciousShopIsOpen()) {
					return true;
				}
				break;
			case 65:
				if (PlayerData.NewMailState > 0) {
					return true;
				}
				break;
			case 67:
				if (typeDataList != null && typeDataList[6] != -1) {
					if (UI_Events.IsCanGetAward(typeDataList[6])) {
						return true;
					}
				} else {
					if (PlayerData.EventsA != null) {
						for (int k = 0; k < PlayerData.EventsA.Length; k++) {
							// The aggregate scan also requires the event to have started before
							// the current system time. The fixed indices 100 and 101 are tried
							// afterwards.
							if (UI_Events.IsCanGetAward(PlayerData.EventsA[k].EventIndex) && PlayerData.EventsA[k].StartTime < PlayerData.SystemTime) {
								return true;
							}
						}
					}
					
					if (PlayerData.EventsE != null) {
						for (int k = 0; k < PlayerData.EventsE.Length; k++) {
							if (UI_Events.IsCanGetAward(PlayerData.EventsE[k].EventIndex) && PlayerData.EventsE[k].StartTime < PlayerData.SystemTime) {
								return true;
							}
						}
					}
					
					if (UI_Events.IsCanGetAward(100)) {
						return true;
					}
					if (UI_Events.IsCanGetAward(101)) {
						return true;
					}
				}
				break;
			case 68:
				if (typeDataList != null && typeDataList[7] != -1) {
					if (UI_Recharge.IsHaveVipGiftByVipLv(typeDataList[7])) {
						return true;
					}
				} else if (UI_Recharge.IsHaveVipGift()) {
					return true;
				}
				break;
			case 69:
				if (PlayerData.RechargeMoney == 0) {
					return true;
				}
				break;
			case 71:
				if (typeDataList != null && typeDataList[8] != -1) {
					// Slot 8 carries two numbers packed as value/100 and value%100. For example,
					// 12305 splits into 123 and 5. There is no aggregate form, so an empty slot
					// never passes.
					List<NTM_Hero> tmpList = ItemWrapper.Point_IsFoodEatHeroRareUp(typeDataList[8] / 100, typeDataList[8] % 100);
					if (tmpList.Count > 0) {
						return true;
					}
				}
				break;
			case 72:
				if (typeDataList != null && typeDataList[10] != -1) {
					return UI_SevenDay.CheckDayPointByDay(typeDataList[10]);
				} else {
					// Without a specific day, days 1 to 7 are tried.
					for (int k = 1; k <= 7; k++) {
						if (UI_SevenDay.CheckDayPointByDay(k)) {
							return true;
						}
					}
				}
				break;
			case 73:
				// This case and the next several return directly, so entries after them are never
				// tried.
				return UI_LuxuryReward.LuxuryRewardState();
			case 74:
				return UI_SevenDay.CheckDayPointByTabs(1);
			case 75:
					return UI_SevenDay.CheckDayPointByTabs(2);
			case 76:
					return UI_SevenDay.CheckDayPointByTabs(3);
			case 77:
					return UI_SevenDay.CheckDayPointByTabs(4);
			case 78:
					return PlayerData.WorldMessage > 0;
			case 79:
					return PlayerData.PrivateMessage > 0;
			case 80:
					return PlayerData.GuildMessage > 0;
			case 81:
				if (typeDataList != null && typeDataList[7] != -1) {
					return UI_VipTimelimitPackage.IsCanBuy(typeDataList[7]);
				} else {
					// The loop is inclusive of VipMax, so levels 0 through VipMax are tried.
					for (int k = 0; k <= UI_Recharge.VipMax; k++) {
						if (UI_VipTimelimitPackage.IsCanBuy(k)) {
							return true;
						}
					}
				}
				break;
			case 82:
				if (typeDataList != null && typeDataList[8] != -1) {
					return UI_BackpackList.CheckBoxPoint(typeDataList[8]);
				} else {
					// Without a specific item, the counts of the fixed ids 55009 to 55013 and then
					// 55053 are checked.
					for (int k = 55009; k < 55014; k++) { 
						if (ItemWrapper.GetItemCount(k) > 0) {
							return true;
						}
					}
					
					if (ItemWrapper.GetItemCount(55053) > 0) {
						return true;
					}
				}
				break;
			case 83:
				if (typeDataList != null && typeDataList[0] != -1) {
					return HeroWrapper.CheckCannonUnlock(typeDataList[0]);
				} else {
					List<tbl_CannonInfo> tempCannonList = GameData.FindCannonInfo();
					for (int k = 0; k < tempCannonList.Count; k++) {
						if (HeroWrapper.CheckCannonUnlock(tempCannonList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 84:
				if (typeDataList != null && typeDataList[0] != -1) {
					return HeroWrapper.CheckCannonStarUp(typeDataList[0]);
				} else {
					List<tbl_CannonInfo> tempCannonList = GameData.FindCannonInfo();
					for (int k = 0; k < tempCannonList.Count; k++) {
						if (HeroWrapper.CheckCannonStarUp(tempCannonList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 85:
				// These fixed results end the loop: 85, 92 and 93 always give false and 90 always
				// gives true.
				return false;
			case 86:
				if (typeDataList != null && typeDataList[0] != -1) {
					return UI_ComboSkillSet.IsHeroComboSkillCanUp(typeDataList[0]);
				} else {
					for (int k = 0; k < PlayerData.Heros.Count; k++) {
						if (UI_ComboSkillSet.IsHeroComboSkillCanUp(PlayerData.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 87:
				return UI_BigWheel.IsFree();
			case 88:
				return UI_EchoChromeMain.IsCanReset();
			case 89:
				return UI_EchoChromeMain.IsCanSweep();
			case 90:
				return true;
			case 91:
				if (QuestWrapper.IsHaveHeroCollectReward()) {
					return true;
				}
				break;
			case 92:
				return false;
			case 93:
				return false;
			case 94:
				return UI_UnionMain.GetUnionContribute();
			case 95:
				if (typeDataList != null && typeDataList[2] != -1) {
					if (HeroWrapper.IsNewGuildMailByID(typeDataList[2])) {
                        return true;
                    }
                } else if (HeroWrapper.IsNewGuildMailByID()) {
                    return true;
                }
				break;
			case 96:
				return UI_UnionMain.GetUnionApplyNum();
			case 97:
				if (HeroWrapper.IsGetKakaoFriendPVEPowerInKaKaoPage()) {
					return true;
				}
				break;
			case 98:
				if (HeroWrapper.IsGetKakaoFriendPVEPower()) {
					return true;
				}
				break;
			case 99:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[0] != -1) {
					if (EquipWrapper.IsHaveRingLvUp(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (EquipWrapper.IsHaveRingLvUp(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 100:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[0] != -1) {
					if (EquipWrapper.IsNecklaceLvUp(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (EquipWrapper.IsNecklaceLvUp(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 101:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[0] != -1) {
					if (EquipWrapper.IsHasEquipStarUp(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (EquipWrapper.IsHasEquipStarUp(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 102:
				if (typeDataList != null && typeDataList[9] != -1) {
					if (SkillWrapper.IsHasComboSkillStarUp(typeDataList[9])) {
						return true;
					}
				} else {
					List<int> tmpList = SkillWrapper.GetComboSkillIDList();
					for (int k = 0; k < tmpList.Count; k++) {
						if (SkillWrapper.IsHasComboSkillStarUp(tmpList[k])) {
							return true;
						}
					}
				}
				break;
			case 103:
				if (typeDataList != null && typeDataList[11] != -1) {
					if(UI_ArenaRankReward.HasArenaRewardGet(typeDataList[11])) {
						return true;
					}
				} else {
					List<tbl_ArenaRankReward> rankInfo = GameData.GetAllArenaRankReward();
					for (int i = 0; i < rankInfo.Count; i++) {
						// The aggregate form passes the list position i, while the specific form
						// passes the slot value as given.
						if (UI_ArenaRankReward.HasArenaRewardGet(i)) {
							return true;
						}
					}
				}
				break;
			case 104:
				if (typeDataList != null && typeDataList[12] != -1) {
					if (UI_ArenaRankReward.HasExpeditionRewardGet(typeDataList[12])) {
						return true;
					}
				} else {
					List<tbl_ExpeditionRrankReward> rankInfo = GameData.GetAllExpeditionRankReward();
					for (int i = 0; i < rankInfo.Count; i++) {
						if (UI_ArenaRankReward.HasExpeditionRewardGet(i)) {
							return true;
						}
					}
				}
				break;
			case 105:
				if (typeDataList != null && typeDataList[9] != -1) {
					if (GameData.CheckUnlock2(typeDataList[9])) {
						return true;
					}
				} else {
					List<tbl_SickSkillInfo> tmpList = ItemWrapper.GetSickItemList();
					for (int k = 0; k < tmpList.Count; k++) {
						if (GameData.CheckUnlock2(tmpList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 106:
				if (typeDataList != null && typeDataList[0] != -1) {
					return HeroWrapper.CheckCannonLvUp(typeDataList[0]);
				} else {
					List<tbl_CannonInfo> tempCannonList = GameData.FindCannonInfo();
					for (int k = 0; k < tempCannonList.Count; k++) {
						if (HeroWrapper.CheckCannonLvUp(tempCannonList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 107:
				if (typeDataList != null && typeDataList[0] != -1) {
					return HeroWrapper.CheckCannonRareUp(typeDataList[0]);
				} else {
					List<tbl_CannonInfo> tempCannonList = GameData.FindCannonInfo();
					for (int k = 0; k < tempCannonList.Count; k++) {
						if (HeroWrapper.CheckCannonRareUp(tempCannonList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 108:
				if (UI_BoxShop.IsBoxShopPickFreeChest()) {
					return true;
				}
				break;
			case 109:
				List<tbl_ArenaScoreReward> list = GameData.GetAllArenaScoreReward();
				if (typeDataList != null && typeDataList[13] != -1) {
					// The specific form needs the slot index inside the list and enough
					// ArenaPoint. The aggregate form also skips entries whose flag under key 104
					// is set. Example: scores {100, 300}, ArenaPoint 250 and the flag for 0 set.
					// Entry 0 is skipped and 300 is not reached, so the result is false.
					if (list.Count > typeDataList[13] && PlayerData.ArenaPoint >= list[typeDataList[13]].Score) {
						return true;
					}
				} else {
					for (int k = 0; k < list.Count; k++) {
						if (PlayerData.ArenaPoint >= list[k].Score && !PlayerData.GetFlagByKeyAndId(104, k)) {
							return true;
						}
					}
				}
				break;
			case 110:
				List<tbl_SignAccumulation> signAccumulations = GameData.GetAllSignAccumulation();
				// An entry passes when its flag under key 105 is unset and its Days value is at
				// most the total sign-in count.
				for (int k = 0; k < signAccumulations.Count; k++) {
					if (!PlayerData.GetFlagByKeyAndId(105, k) && signAccumulations[k].Days <= UI_DailyReward.s_TotalSignTimes)
					{
						return true;
					}
				}
				break;
			case 111:
				// Both slot 14 and slot 15 must be set for the specific form. Otherwise every
				// collection entry is tried with medal indices 0 to 4.
				if (typeDataList != null && typeDataList[14] != -1 && typeDataList[15] != -1) {
					return UI_HeroCollectMain.IsMedalCanBuybyindex(typeDataList[15],typeDataList[14]);
				} else {
					List<tbl_HeroCollectInfo> tblList = GameData.GetHeroCollectInfoAll();
					for (int k = 0; k < tblList.Count; k++) {
						for (int m = 0; m < 5; m++) {
							if (UI_HeroCollectMain.IsMedalCanBuybyindex(tblList[k].ID, m)) {
								return true;
							}
						}
					}
				}
				break;
			case 112:
				return UI_BadgeHeros.IsHaveInTeamHeroCanUpBadge();
			case 113:
				if (typeDataList != null && typeDataList[0] != -1) {
					List<tbl_BadgeUpanishadsInfo> upanishadsList = SkillWrapper.GetHeroUpanishadsList(typeDataList[0]);
					for (int k = 0; k < upanishadsList.Count; k++) {
						if (UI_HeroUpanishads.IsCanGetReward(typeDataList[0], upanishadsList[k].UpanishadsID)) {
							return true;
						}
					}
				} else {
					for (int k = 0; k < PlayerData.Heros.Count; k++) {
						List<tbl_BadgeUpanishadsInfo> upanishadsList = SkillWrapper.GetHeroUpanishadsList(PlayerData.Heros[k].id);
						for (int m = 0; m < upanishadsList.Count; m++) {
							if (UI_HeroUpanishads.IsCanGetReward(PlayerData.Heros[k].id, upanishadsList[m].UpanishadsID)) {
								return true;
							}
						}
					}
				}
				break;
			case 114:
				return UI_LuckeyCat.IsCanPlayLuckyCat();
			case 115:
				return UI_WorldBoss.IsFreeBufferRedDot();
			case 116:
				if (typeDataList != null && typeDataList[0] != -1) {
					// This looks for the team slot holding this hero's index. The first match
					// decides, and the break leaves the team loop whether or not the rare-up test
					// passed.
					for (int k = 0; k < PlayerData.Team.Count; k++) {
						if (HeroWrapper.GetHeroByID(typeDataList[0]).index == PlayerData.Team[k]) {
							if (HeroWrapper.IsHeroRareUp(typeDataList[0])) {
								return true;
							}
							break;
						}
					}
				} else {
					for (int k = 0; k < PlayerData.Team.Count; k++) {
						// Team entries of 0 or less, and indices with no hero, are skipped.
						if (PlayerData.Team[k] > 0 && HeroWrapper.GetHeroByIndex(PlayerData.Team[k]) != null && HeroWrapper.IsHeroRareUp(HeroWrapper.GetHeroByIndex(PlayerData.Team[k]).id)) {
							return true;
						}
					}
				}
				break;
			case 117:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[0] != -1) {
					if (HeroWrapper.CheckHeroRareUp(typeDataList[0])) {
						return true;
					}
				} else {
					for (int k = 0; k < HeroWrapper.Heros.Count; k++) {
						if (HeroWrapper.CheckHeroRareUp(HeroWrapper.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			case 118:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[1] != -1) {
					if (EquipWrapper.IsEquipLvup(typeDataList[1])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Equips.Count; k++) {
						if (EquipWrapper.IsEquipLvup(PlayerData.Equips[k].index)) {
							return true;
						}
					}
				}
				break;
			case 119:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[1] != -1) {
					if (EquipWrapper.IsHaveEquipRingLvUp(typeDataList[1])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Equips.Count; k++) {
						if (EquipWrapper.IsHaveEquipRingLvUp(PlayerData.Equips[k].index)) {
							return true;
						}
					}
				}
				break;
			case 120:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[1] != -1) {
					if (EquipWrapper.IsEquipNecklaceLvUp(typeDataList[1])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Equips.Count; k++) {
						if (EquipWrapper.IsEquipNecklaceLvUp(PlayerData.Equips[k].index)) {
							return true;
						}
					}
				}
				break;
			case 121:
				if (!GameData.GetSystemIsOpen<UI_Equipment>(-1)) {
					return false;
				}
				if (typeDataList != null && typeDataList[1] != -1) {
					if (EquipWrapper.IsEquipStarUp(typeDataList[1])) {
						return true;
					}
				} else {
					for (int k = 0; k < PlayerData.Equips.Count; k++) {
						if (EquipWrapper.IsEquipStarUp(PlayerData.Equips[k].index)) {
							return true;
						}
					}
				}
				break;
			case 122:
				if (typeDataList != null && typeDataList[15] != -1) {
					return UI_HeroCollectMain.IsHaveMedalCanBuy(typeDataList[15]);
				} else {
					List<tbl_HeroCollectInfo> tblList = GameData.GetHeroCollectInfoAll();
					for (int k = 0; k < tblList.Count; k++) {
						if (UI_HeroCollectMain.IsHaveMedalCanBuy(tblList[k].ID)) {
							return true;
						}
					}
				}
				break;
			case 123:
				if (typeDataList != null && typeDataList[0] != -1) {
					return UI_BadgeHeros.IsHaveCanUpBadgeByHeroId(typeDataList[0]);
				} else {
					for (int k = 0; k < PlayerData.Heros.Count; k++) {
						if (UI_BadgeHeros.IsHaveCanUpBadgeByHeroId(PlayerData.Heros[k].id)) {
							return true;
						}
					}
				}
				break;
			}
		}
		
		// Reached when no entry matched, or when every entry fell through its switch case.
		return false;
	}
	
	private static void ShowPoint(int id, Transform target, int[] offset, int[] triggerArr, List<int> typeDataList = null,int[] differentID = null) //0:offsetX 1:offsetY
	{
		// offset holds [0] x, [1] y and [2] a depth added to the parent sprite, so it needs at
		// least three entries. A DifferentID whose first value is -1 means no slots come from
		// Current_Id. Without a Current_Id object the context is left as passed in.
		if(differentID != null && differentID[0] != -1)
		{
			Transform current_id = UIManager.GetUIRoot().transform.Find("Current_Id");
			if(current_id != null)
			{
				// Fixed-path rows arrive with a null list, so a 17-slot list is built before slots
				// are written.
				if(typeDataList == null)
				{
					typeDataList = new List<int>();
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
					typeDataList.Add(-1);
				}
				
				// Each DifferentID value k from 1 to 17 copies the number in Current_Id's first
				// child name into slot k-1. int.Parse throws on a non-numeric name. CreateIdObj
				// always gives the holder one child.
				for(int i = 0; i < differentID.Length; i++)
				{
					switch(differentID[i])
					{
					case 1:
						typeDataList[0] = int.Parse(current_id.GetChild(0).name);
						break;
					case 2:
						typeDataList[1] = int.Parse(current_id.GetChild(0).name);
						break;
					case 3:
						typeDataList[2] = int.Parse(current_id.GetChild(0).name);
						break;
					case 4:
						typeDataList[3] = int.Parse(current_id.GetChild(0).name);
						break;
					case 5:
						typeDataList[4] = int.Parse(current_id.GetChild(0).name);
						break;
					case 6:
						typeDataList[5] = int.Parse(current_id.GetChild(0).name);
						break;
					case 7:
						typeDataList[6] = int.Parse(current_id.GetChild(0).name);
						break;
					case 8:
						typeDataList[7] = int.Parse(current_id.GetChild(0).name);
						break;
					case 9:
						typeDataList[8] = int.Parse(current_id.GetChild(0).name);
						break;
					case 10:
						typeDataList[9] = int.Parse(current_id.GetChild(0).name);
						break;
					case 11:
						typeDataList[10] = int.Parse(current_id.GetChild(0).name);
						break;
					case 12:
						typeDataList[11] = int.Parse(current_id.GetChild(0).name);
						break;
					case 13:
						typeDataList[12] = int.Parse(current_id.GetChild(0).name);
						break;
					case 14:
						typeDataList[13] = int.Parse(current_id.GetChild(0).name);
						break;
					case 15:
						typeDataList[14] = int.Parse(current_id.GetChild(0).name);
						break;
					case 16:
						typeDataList[15] = int.Parse(current_id.GetChild(0).name);
						break;
					case 17:
						typeDataList[16] = int.Parse(current_id.GetChild(0).name);
						break;
					}
				}
			}
		}
		
		// Records whether any trigger passed, even if no new badge gets made. An existing badge
		// therefore survives the cleanup at the end.
		bool checkWarning = false;
		for (int j = 0; j < triggerArr.Length; j++) {
			tbl_BtnTipTrigger triggerInfo = GameData.GetBtnTipTriggerByID(triggerArr[j]);
			string iconAtlas = string.Empty;
			string iconSprName = string.Empty;
			
			// A null triggerInfo makes CheckPoint return false, so triggerInfo is only read here
			// when it exists.
			if (CheckPoint(triggerArr[j], typeDataList)) {
				iconAtlas = triggerInfo.IconAtlas;
				iconSprName = triggerInfo.IconSprName;
				checkWarning = true;
			}
			
			// Failed triggers leave both names empty and fall through to the next trigger, as do
			// passing triggers with a blank icon.
			if (iconAtlas.Equals(string.Empty) || iconSprName.Equals(string.Empty)) {
				continue;
			}
			
			UISprite parentSprite;
			if (target.GetComponent<UIButton>() != null) {
				parentSprite = target.Find("Background").GetComponent<UISprite>();
				// When a badge already exists it is kept unchanged, and the loop moves on to the
				// next trigger rather than stopping.
				if (parentSprite.transform.Find("tipPoint") != null) {
					continue;
				}	
			} else {
				parentSprite = target.GetComponent<UISprite>();
				// A non-button target without a UISprite cannot host the badge, so it is logged
				// and skipped.
				if(parentSprite == null) {
					Debug.LogError ("target.name: " + target.name);
					continue;
				}
				
				if (parentSprite.transform.Find("tipPoint") != null) {
					continue;
				}	
			}
			
			GameObject redPointObj = new GameObject();
			redPointObj.name = "tipPoint";
			UISprite tempSprite = redPointObj.AddComponent<UISprite>();

			if(UICommon.GetAssetFromDict(iconAtlas) != null)
			{
				tempSprite.atlas = UICommon.GetAssetFromDict(iconAtlas).GetComponent<UIAtlas>();
				tempSprite.spriteName = iconSprName;
				// The literal sprite name "null" skips sizing from the atlas.
				if(iconSprName != "null")
					tempSprite.SetDimensions(tempSprite.atlas.GetSprite(iconSprName).width, tempSprite.atlas.GetSprite(iconSprName).height);
				tempSprite.depth = parentSprite.depth + offset[2];
				
				redPointObj.transform.parent = parentSprite.transform;
				redPointObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(parentSprite.transform, true);
				// This places the badge at half the parent's width and height from its origin,
				// which is the upper-right corner for a centred pivot, then shifts it by the
				// offset. Example: a 100x40 parent with offset (-5, -5) gives (45, 15). Widths are
				// integers, so 101/2 gives 50.
				redPointObj.transform.localPosition = new Vector3(parentSprite.width / 2, parentSprite.height / 2, 0.0f) + 
	                new Vector3(offset[0], offset[1], 0.0f);
				
				m_RedPointDict[id] = tempSprite.gameObject;
				
				// AnimType 1 runs two looping sequences at once. Rotation goes to 357°, then 3°,
				// then 0°, while scale goes to 1.1, then 0.95, then 1.0, with the same 0.5 s, 0.83
				// s and 0.33 s steps, about 1.67 s per cycle. Other values leave the badge still.
				switch (triggerInfo.AnimType) {
					case 1:
						iAction.AddAction(tempSprite.gameObject, new ActionForever(new ActionSequence(
		                         new ActionRotateTo(0.5f, new Vector3(0.0f, 0.0f, 357.0f)),
		                         new ActionRotateTo(0.8333333f, new Vector3(0.0f, 0.0f, 3.0f)),
		                         new ActionRotateTo(0.33333334f, new Vector3(0.0f, 0.0f, 0.0f)))));
						
						iAction.AddAction(tempSprite.gameObject, new ActionForever(new ActionSequence(
		                         new ActionScaleTo(0.5f, new Vector3(1.1f, 1.1f, 1.1f)),
		                         new ActionScaleTo(0.8333333f, new Vector3(0.95f, 0.95f, 0.95f)),
		                         new ActionScaleTo(0.33333334f, new Vector3(1.0f, 1.0f, 1.0f)))));
						break;
					default:
					break;
				}
			}

			// After the first trigger that reaches badge creation, no further triggers are tried,
			// so earlier triggers in the array decide the icon.
			break;
		}
		
		// The badge is removed when no trigger passed, or when a guided course is running.
		if (checkWarning == false || (GameCourse.GetCourseObj() && GameCourse.GetCourseObj().IsDoingCourse())) {
			CloseRedPoint(target);
		}
	}

	// 添加Current_Id
	public static void CreateIdObj(int id)
	{
		// Only one id is held at a time. An existing holder has its first child renamed; otherwise
		// a holder with one child named by the id is built under the UI root. Example:
		// CreateIdObj(1001) followed by CreateIdObj(1002) leaves a single child named "1002".
		GameObject rootObj = UIManager.GetUIRoot().gameObject;
		Transform target = rootObj.transform.Find("Current_Id");
		
		GameObject tempObj = null;
		if(target != null)
		{
			GameObject tempIdObj = target.GetChild(0).gameObject;
			tempIdObj.name = id.ToString();
		}
		else
		{
			tempObj = new GameObject();
			tempObj.name = "Current_Id";
		
			GameObject tempIdObj = new GameObject();
			tempIdObj.name = id.ToString();
		
			tempIdObj.transform.parent = tempObj.transform;
			tempObj.transform.parent = rootObj.transform;
		}
	}
	
	public static void DelIdObj()
	{
		// After the holder is gone, ShowPoint skips the DifferentID fill and CheckRedPoint returns
		// false for rows that use DifferentID. Destruction completes at the end of the frame, so a
		// Find in the same frame still returns the holder.
		GameObject rootObj = UIManager.GetUIRoot().gameObject;
		Transform target = rootObj.transform.Find("Current_Id");
		if (target != null) {
			Object.Destroy(target.gameObject);
		}
	}
	
	public static bool CheckRedPoint(int index)
	{
		// Answers whether any trigger of the row holds, without touching the UI. Rows with
		// DifferentID need Current_Id to exist, or the result is false. Only DifferentID values 1
		// to 5 are copied here, and other values leave their slot at -1.
		tbl_BtnTipInfo tipInfo = GameData.GetBtnTipInfoByIndex(index);
		List<int> typeDataList = null;
		if(tipInfo.DifferentID != null && tipInfo.DifferentID[0] != -1)
		{
			Transform current_id = UIManager.GetUIRoot().transform.Find("Current_Id");
			if(current_id != null)
			{
				typeDataList = new List<int>();
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				typeDataList.Add(-1);
				// The list is padded to 17 entries so that CheckPoint's fixed-index reads up to
				// slot 15 stay in range.
				while (typeDataList.Count < 17) {
					typeDataList.Add(-1);
				}
				
				for(int i = 0; i < tipInfo.DifferentID.Length; i++)
				{
					switch(tipInfo.DifferentID[i])
					{
						case 1:
							typeDataList[0] = int.Parse(current_id.GetChild(0).name);
						break;
					case 2:
						typeDataList[1] = int.Parse(current_id.GetChild(0).name);
						break;
					case 3:
						typeDataList[2] = int.Parse(current_id.GetChild(0).name);
						break;
					case 4:
						typeDataList[3] = int.Parse(current_id.GetChild(0).name);
						break;
					case 5:
						typeDataList[4] = int.Parse(current_id.GetChild(0).name);
						break;
					}
				}
			}
			else
			{
				return false;
			}
		}
		
		// The result is true as soon as any trigger of the row passes, in array order.
		for (int j = 0; j < tipInfo.Trigger.Length; j++) {
			if (CheckPoint (tipInfo.Trigger[j], typeDataList)) {
				return true;
			}
		}
		return false;
	}
}
