/*
 * Static helpers that read game data tables through GameDataBase.GetData and turn numeric IDs into
 * look IDs, names, descriptions and rarity, or build preload path sets and dialog text. No state
 * is kept between calls, and every lookup scans the table list linearly from the start. GetLookID,
 * GetName, GetDescription and GetRare share one idea: the numeric range of an ID picks which table
 * or wrapper to ask. Their range boundaries differ in places, so the same ID can resolve in one
 * method and fall through in another. The shop dialog helper joins tbl_ShopDialogCondition to
 * tbl_DialogInfo by dialog ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResWrapper {	
	public static HashSet<string> GetPreloadResPath()
	{
		// A HashSet keeps one entry when several table rows name the same icon, and its
		// enumeration order is not the order of insertion.
		HashSet<string> resourceToLoadList = new HashSet<string>();
        List<tbl_ClassIcon> classIconList = GameDataBase.GetData<tbl_ClassIcon>();
		for(int idx = 0; idx < classIconList.Count; ++idx)
		{
			tbl_ClassIcon tbdClassIcon = classIconList[idx];
			// Only the first element of each row's Class_Icon array becomes a path, prefixed with
			// the Icons/ folder.
			resourceToLoadList.Add("Icons/" + tbdClassIcon.Class_Icon[0]);
		}
		
		List<tbl_FrameInfo> frameInfoList = GameDataBase.GetData<tbl_FrameInfo>();
		for(int idx = 0; idx < frameInfoList.Count; ++idx)
		{
			tbl_FrameInfo tbdFrameInfo = frameInfoList[idx];
			resourceToLoadList.Add("Icons/" + tbdFrameInfo.Frame_Item_Small[0]);
		}
		
		List<tbl_HeroFrameInfo> heroFrameInfoList = GameDataBase.GetData<tbl_HeroFrameInfo>();
		for(int idx = 0; idx < heroFrameInfoList.Count; ++idx)
		{
			tbl_HeroFrameInfo tbdFrameInfo = heroFrameInfoList[idx];
			// Each hero frame row contributes up to three paths: hero frame, equip frame and
			// fragment frame.
			resourceToLoadList.Add("Icons/" + tbdFrameInfo.Frame_Hero_Small[0]);
			resourceToLoadList.Add("Icons/" + tbdFrameInfo.Frame_Equip_Small[0]);
            resourceToLoadList.Add("Icons/" + tbdFrameInfo.Fragment_Frame[0]);
		}
		
		// These fixed UI, atlas and animation paths are added whatever the tables contain.
		resourceToLoadList.Add("Loading/UI_Loading");
        resourceToLoadList.Add("Loading/UI_Waiting");
		resourceToLoadList.Add("MainUI/UI_TopControl");
		resourceToLoadList.Add("Icons/Common/Mask_Atlas");
        resourceToLoadList.Add("Icons/Common/IconFlash_Atlas");
        resourceToLoadList.Add("Icons/Common/IconFlash2_Atlas");

        resourceToLoadList.Add("Anim/daojuchuxian");
        resourceToLoadList.Add("Pubs/UI_PubsBackground");

		return resourceToLoadList;
	}

    public static List<string> GetClassNameList(bool includeAll)
	{
        List<string> classNameList = new List<string>();
        // With includeAll, the localized "All" entry sits at index 0, so class names start at
        // index 1 and callers mapping a list index back to a table row must subtract one.
        if (includeAll) {
            classNameList.Add(GameData.GetLocalText("ResWrapper", "All"));
        }

		List<tbl_ClassIcon> tbdClassIconList = GameDataBase.GetData<tbl_ClassIcon>();
		for(int idx = 0; idx < tbdClassIconList.Count; ++idx)
		{
			classNameList.Add(tbdClassIconList[idx].Name);
		}

		return classNameList;
	}

    public static tbl_ClassIcon FindClassIcon(int _class)
    {
        List<tbl_ClassIcon> tbdClassIconList = GameDataBase.GetData<tbl_ClassIcon>();
        for (int idx = 0; idx < tbdClassIconList.Count; ++idx)
        {
            tbl_ClassIcon tbdClassIcon = tbdClassIconList[idx];
            // The first row with a matching Class wins; later duplicates are never reached.
            if (tbdClassIcon.Class == _class)
            {
                return tbdClassIcon;
            }
        }

        // A missing class only logs a warning, while the two frame lookups below log an error; all
        // three return null.
        Debug.LogWarning("Find class icon: " + _class + " failed.");
        return null;
    }
	
	public static tbl_FrameInfo FindFrameInfo(int rare)
	{
		List<tbl_FrameInfo> tbdFrameInfoList = GameDataBase.GetData<tbl_FrameInfo>();
		for(int idx = 0; idx < tbdFrameInfoList.Count; ++idx)
		{
			tbl_FrameInfo tbdFrameInfo = tbdFrameInfoList[idx];
			// Rows are matched on Rare, and the first row with that rarity is returned.
			if(tbdFrameInfo.Rare == rare)
			{
				return tbdFrameInfo;
			}
		}
		
		Debug.LogError("Find frame info: " + rare + " failed.");
		return null;
	}
	
	public static tbl_HeroFrameInfo FindHeroFrameInfo(int rare)
	{
		List<tbl_HeroFrameInfo> tbdFrameInfoList = GameDataBase.GetData<tbl_HeroFrameInfo>();
		for(int idx = 0; idx < tbdFrameInfoList.Count; ++idx)
		{
			tbl_HeroFrameInfo tbdFrameInfo = tbdFrameInfoList[idx];
			if(tbdFrameInfo.Rare == rare)
			{
				return tbdFrameInfo;
			}
		}
		
		Debug.LogError("Find hero frame info: " + rare + " failed.");
		return null;
	}
	
	public static int GetLookID(int id)
	{
		// -1 is returned for IDs that fall in no range, such as 0, 10000 or 75000.
		int lookId = -1;
		
		/// 怪
		if(1 <= id && id < 10000)
		{
			tbl_NpcInfo tblNpcInfo = GameData.FindNpcInfo(id);
			lookId = tblNpcInfo.LookID;	
		}
		/// 宠物
		else if(40001 <= id && id < 50000)
		{
			tbl_PetAttr tblPetAttr = GameData.GetPetAttrInfo(id);
			lookId = tblPetAttr.LookID;
		}
		/// 碎片物品
		else if(50001 <= id && id < 59000)
		{
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(id);
			lookId = itemInfo.LookID;
		}
		
		/// 人物
		else if(10001 <= id && id < 20000 || 20001 <= id && id < 30000 || 60001 <= id && id < 70000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			lookId = tblCharacterInfo.LookID;
		}
		else if(30001 <= id && id < 40000)
		{
            tbl_EquipInfo tblEquipInfo = GameData.FindEquipInfo(id);
            lookId = tblEquipInfo.LookID;
		}
		else if(59000 <= id && id < 60000) 
		{
			tbl_SickSkillInfo cs_item = ItemWrapper.FindSickItemInfo(id);
			lookId = cs_item.LookID;
		}
		else if(70001 <= id && id < 72000)
		{
			// 章节勋章
			tbl_BadgeInfo badge = GameData.GetBadgeInfoByID(id);
			// Badges use the first entry of their LookID array, and this badge range begins at
			// 70001, while GetName and GetRare begin at 71000.
			lookId = badge.LookID[0];
		}
        else if(8000000 <= id)
        {
            tbl_CannonInfo cannon = GameData.FindCannonInfoByID(id);
            lookId = cannon.LookID;
        }
		else if(80001 <= id && id < 90000)
		{
			// An owned hero's current Star picks the look, so Star must be a valid index into
			// LookIDs; an unowned hero uses index 0.
			NTM_Hero hero = HeroWrapper.GetHeroByID(id);
			if(hero != null)
			{
				tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
				lookId = tblCharacterInfo.LookIDs[hero.Star];
			}
			else
			{
				tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
				lookId = tblCharacterInfo.LookIDs[0];
			}
		}
		
		return lookId;
	}
	
	public static string GetName(int id, bool isWithPlus = false, int Rare = -1)
	{
		// IDs in no branch, for example 59000 (which GetLookID does accept), leave the name empty.
		string name = string.Empty;
		
		/// 怪
		if(1 <= id && id < 10000)
		{
			tbl_NpcInfo tblNpcInfo = GameData.FindNpcInfo(id);
			name = tblNpcInfo.Name;	
		}
		/// 分身
		else if(10001 <= id && id < 20000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			// Identity 0 marks the player's own character, shown with the player's nickname
			// instead of the table name.
			if(tblCharacterInfo.Identity == 0)
			{
				name = PlayerData.NickName;
			}
			else
			{
				name = tblCharacterInfo.Name;
			}
		}
		/// 门派
		else if(20001 <= id && id < 30000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Name;
		}
		/// 装备
		else if(30001 <= id && id < 40000)
		{
            tbl_EquipInfo tblEquipInfo = GameData.FindEquipInfo(id);
            name = tblEquipInfo.Name;
		}
		/// 宠物
		else if(40001 <= id && id < 50000)
		{
			NTM_Pet pet = HeroWrapper.GetPetByID(id);
			// The name of the player's own pet is preferred; the table name is used when the pet
			// is not found or has no name.
			if(pet == null || pet.Name == null)
			{
				tbl_PetAttr tblPetAttr = GameData.GetPetAttrInfo(id);
				name = tblPetAttr.Name;
			}
			else{
				name = pet.Name;
			}
		}
		/// 物品
		else if(50001 <= id && id < 59000)
		{
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(id);
			name = itemInfo.Name;
		}
		/// 变色虫
		else if(59001 <= id && id < 60000)
		{
			tbl_SickSkillInfo cs_item = ItemWrapper.FindSickItemInfo(id);
			name = cs_item.Name;
		}
		/// 塔娃
		else if(60001 <= id && id < 70000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Name;
		}
		else if(71000 <= id && id < 72000)
		{
			// 章节勋章
			tbl_BadgeInfo badge = GameData.GetBadgeInfoByID(id);
			name = badge.Name;
		}
		else if(80001 <= id && id < 80100 || 8000000 <= id)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Name;
		}
		
		if(isWithPlus)
		{
			// The suffix depends only on Rare, not on the ID, and is appended even to an empty
			// name. Example: Rare 8 gives " +2", Rare 13 gives " +3", while Rare 3 or the default
			// -1 leaves the name unchanged.
			switch(Rare)
			{
			case 2:
			case 4:
			case 7:
			case 11:
				name += " +1";
				break;
			case 5:
			case 8:
			case 12:
				name += " +2";
				break;
			case 9:
			case 13:
				name += " +3";
				break;
			case 14:
				name += " +4";
				break;
			default:
				break;
			}
		}
		
		return name;
	}
	
	public static string GetDescription(int id)
	{
		// Monsters, pets, the 59001 to 59999 range, badges and unmatched IDs all return an empty
		// string.
		string name = string.Empty;
		
		/// 怪
		if(1 <= id && id < 10000)
		{
		}
		/// 分身
		else if(10001 <= id && id < 20000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Description;
		}
		/// 门派
		else if(20001 <= id && id < 30000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Description;
		}
		/// 装备
		else if(30001 <= id && id < 40000)
		{
            tbl_EquipInfo tblEquipInfo = GameData.FindEquipInfo(id);
            name = tblEquipInfo.Description;
		}
		/// 宠物
		else if(40001 <= id && id < 50000)
		{

		}
		/// 物品
		else if(50001 <= id && id < 59000)
		{
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(id);
			name = itemInfo.Description;
		}
		/// 塔娃
		else if(60001 <= id && id < 70000)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Description;
		}
		else if(80001 <= id && id < 80100 || 8000000 <= id)
		{
			tbl_HeroInfo tblCharacterInfo = GameData.FindCharacterInfo(id);
			name = tblCharacterInfo.Description;
		}
		
		return name;
	}
	
	public static int GetRare(int id)
	{
		// -1 means no rarity is defined for the range; owned-versus-unowned branches return 0 for
		// an unowned hero or combo skill. Example: an unowned hero 12000 gives 0, while 20500
		// gives -1.
		int rare = -1;
		
		/// 怪
		if(1 <= id && id < 10000)
		{
		}
		/// 分身
		else if(10001 <= id && id < 20000)
		{
			NTM_Hero hero = HeroWrapper.GetHeroByID(id);
			if(hero != null)
			{
				rare = hero.Rare;
			}
			else
			{
				rare = 0;
			}
		}
		/// 门派
		else if(20001 <= id && id < 30000)
		{

		}
		/// 装备
		else if(30001 <= id && id < 40000)
		{
            tbl_EquipInfo tblEquipInfo = GameData.FindEquipInfo(id);
            rare = tblEquipInfo.Rare;
		}
		/// 宠物
		else if(40001 <= id && id < 50000)
		{
			
		}
		/// 物品
		else if(50001 <= id && id < 59000)
		{
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(id);
			rare = itemInfo.Rare;
		}
		else if(59001 <= id && id < 60000)
		{
			NTM_ComboSkill skill = SkillWrapper.GetComboSkillByID(id);
			if(skill != null)
			{
				rare = skill.Rare;
			}
			else
			{
				rare = 0;
			}
		}
		/// 塔娃
		else if(60001 <= id && id < 70000)
		{
		}
		else if(71000 <= id && id < 72000)
		{
			// Badge rarity goes through FindBadgeInfo, whereas the look and name lookups use
			// GetBadgeInfoByID.
			tbl_BadgeInfo tblBadgeInfo = GameData.FindBadgeInfo(id);
			rare = tblBadgeInfo.Rare;
		}
		else if(80001 <= id && id < 80100 || 8000000 <= id)
		{
		}
		return rare;
	}
	
    /// <summary>
    /// Gets the foods dialog by type.
    /// </summary>
    /// <returns>The foods dialog by type.</returns>
    /// <param name="type">1 打招呼 2"送货到门"(招待宾客) 3能吃到啥 4暂时没钱那也请我吃</param>
    public static List<string> GetFoodDialogDesByType(int type)
    {
        List<string> temp =  new List<string>();

        List<tbl_DialogInfo> list = GameDataBase.GetData<tbl_DialogInfo>();

        // Every row whose Type matches is collected in table order; an unknown type gives an empty
        // list, not null.
        for (int i = 0; i < list.Count; i++)
        {
            tbl_DialogInfo info = list[i];
            if (info.Type == type)
            {
                temp.Add(info.Content);
            }
        }

        return temp;
    }
    public static string GetFoodDialogDesById(int id)
    {
        List<tbl_DialogInfo> list = GameDataBase.GetData<tbl_DialogInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_DialogInfo info = list[i];
            // Only the first row with the given ID is used; null means no match.
            if (info.ID == id)
            {
                return info.Content;
            }
        }
        return null;
    }

	public static int[] GetShopNpcId(int shopType)
	{
        List<tbl_ShopDialogCondition> list = GameDataBase.GetData<tbl_ShopDialogCondition>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_ShopDialogCondition info = list[i];
            // The first row for the shop supplies its whole ID array; null is returned when no row
            // has that ShopID.
            if (info.ShopID == shopType)
            {
                return info.ID;
            }
        }
		return null;
	}

	public static string GetShopDialogDes(int shopType, int dialogState)
	{
		List<tbl_ShopDialogCondition> list = GameDataBase.GetData<tbl_ShopDialogCondition>();
        // If no row matches shopType, shopDiaId stays 0, and the second scan then returns the
        // content of a dialog with ID 0 if one exists, otherwise null.
        int shopDiaId = 0;
		int[] shopDiaIdS = null;
		
		int randomIdx = 0;
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].ShopID == shopType)
			{	
				// dialogState picks the speech pool: 0 open, 1 click, 2 buy, 3 refresh.
				if(dialogState == 0)
				{
					shopDiaIdS = list[i].OpenSpeak;
				}
				else if(dialogState == 1)
				{
					shopDiaIdS = list[i].ClickSpeak;
				}
				else if(dialogState == 2)
				{
					shopDiaIdS = list[i].BuySpeak;
				}
				else if(dialogState == 3)
				{
					shopDiaIdS = list[i].RefreshSpeak;
				}
				
				// The int overload of Random.Range excludes its upper bound, so every index from 0
				// to Length - 1 is equally likely.
				randomIdx = Random.Range(0, shopDiaIdS.Length);
				shopDiaId = shopDiaIdS[randomIdx];
				// Only the first row for the shop is used; later rows with the same ShopID are
				// ignored.
				break;
			}
		}
		
		
		
		List<tbl_DialogInfo> dialogs = GameDataBase.GetData<tbl_DialogInfo>();

        // The chosen dialog ID is resolved to text by scanning the dialog table, and the first row
        // with a matching ID supplies the content.
        for (int i = 0; i < dialogs.Count; i++)
        {
            tbl_DialogInfo info = dialogs[i];
            if (info.ID == shopDiaId)
            {
                return info.Content;
            }
        }
		return null;
	}
}
