/*
 * Keeps the player's item counts in PlayerData.MultiItems, a dictionary from item id to count, and
 * looks up food, recipe, combo-skill and sick-skill rows in the GameDataBase tables. AddItem and
 * SetItem are the write path. Each one updates the dictionary, then copies the new count of
 * certain ids into PlayerData fields, and removes zero-count entries for the other ids. Cooking
 * first checks recipe ingredients against these counts and then spends them through AddItem. A
 * hero's food state combines the hero's Food bitmask with the stored counts. The chosen skill
 * badge for each type lives in StaticData.s_HeroWrapperSkillBadges, and the recursive cookability
 * check uses StaticData.s_HeroWrapperItemDic as a shared running tally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemWrapper
{
    /// <summary>
    /// Returns 0 for an id that has no entry in MultiItems, so callers treat a missing item and a
    /// zero count the same way.
    /// </summary>
    public static int GetItemCount(int id)
    {
        Dictionary<int, int> all = PlayerData.MultiItems;
        if (all.ContainsKey(id))
        {		
		    return all[id];
        }
        return 0;
    }

    /// <summary>
    /// Adds count to the stored amount, or creates the entry if the id is absent; a negative count
    /// spends items. No lower bound is enforced here, so callers such as Cook and EatFood check
    /// stock before they spend.
    /// </summary>
    public static void AddItem(int id, int count)
    {
        Dictionary<int, int> all = PlayerData.MultiItems;
        if (all.ContainsKey(id))
        {
            all[id] += count;
        }
        else
        {
            all[id] = count;
        }

        // Each of these ids re-reads the updated dictionary value into its PlayerData field, so
        // the field and MultiItems stay equal after every change.
        if (id == 50002)
        {
            PlayerData.Coin = GetItemCount(id);
        }
        else if (id == 50003)
        {
            // The log and the purchase report both run before PlayerData.Diamond is reassigned.
            // Before is therefore the old balance and count is the delta.
            Debug.Log("Use diamond, Lv " + HeroWrapper.Leader.level + ", Before " + PlayerData.Diamond + ", Change " + count);
            TalkingGameHelper.OnPurchase("Lv " + HeroWrapper.Leader.level, PlayerData.Diamond, count);
            PlayerData.Diamond = GetItemCount(id);
        }
        else if (id == 50004)
        {
            PlayerData.Fame = GetItemCount(id);
        }
        else if (id == 50009)
        {
            PlayerData.Deathhead = GetItemCount(id);
        }
        else if (id == 55002)
        {
            PlayerData.MopupTickets = GetItemCount(id);
            // Among the ids copied to fields, only 55002 is also removed from the dictionary at
            // zero. Its field has already been set to 0 by this point.
            if (GetItemCount(id) == 0)
            {
                all.Remove(id);
            }
        }
        else if (id == 50005)
        {
            PlayerData.Jade = GetItemCount(id);
        }
        else
        {
            // For ids with no field, a zero entry is removed, but a count that went negative stays
            // stored.
            if (GetItemCount(id) == 0)
            {
                all.Remove(id);
            }
        }
    }

    /// <summary>
    /// Overwrites the count instead of adding to it. It uses the same copy-to-field and
    /// zero-removal rules as AddItem.
    /// </summary>
    public static void SetItem(int id, int count)
    {
        Dictionary<int, int> all = PlayerData.MultiItems;
        all[id] = count;

        if (id == 50002)
        {
            PlayerData.Coin = count;
        }
        else if (id == 50003)
        {
            // The reported change comes from the old Diamond field. For example, setting 30 while
            // the field holds 50 reports -20.
            int change = count - PlayerData.Diamond;
            Debug.Log("Use diamond, Lv " + HeroWrapper.Leader.level + ", Before " + PlayerData.Diamond + ", Change " + change);
            TalkingGameHelper.OnPurchase("Lv " + HeroWrapper.Leader.level, PlayerData.Diamond, change);
            PlayerData.Diamond = count;
        }
        else if (id == 50004)
        {
            PlayerData.Fame = count;
        }
        else if (id == 50009)
        {
            PlayerData.Deathhead = count;
        }
        else if (id == 55002)
        {
            PlayerData.MopupTickets = count;
            if (count == 0)
            {
                all.Remove(id);
            }
        }
        else if (id == 50005)
        {
            PlayerData.Jade = count;
        }
        else
        {
            if (count == 0)
            {
                all.Remove(id);
            }
        }
    }

    /// <summary>
    /// Returns null when the hero is not owned. A hero at or above GameConfig.maxRare looks up the
    /// food row for the rarity one below its own.
    /// </summary>
    public static tbl_FoodInfo GetHeroFoodList(int heroID)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
            return null;		
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        return GetFoodList(heroInfo.Class, hero.Rare >= GameConfig.maxRare ? hero.Rare - 1 : hero.Rare); //big star can eat food of last star!
    }

    /// <summary>
    /// The lineup variant passes the rarity unchanged and relies on GetFoodList to clamp it.
    /// </summary>
    public static tbl_FoodInfo GetHeroFoodList(NTM_LineUp hero)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(hero.id);
        return GetFoodList(heroInfo.Class, hero.Rare); 
    }

    /// <summary>
    /// Clamps the rarity to maxRare, then returns the first row whose ID equals the class and whose
    /// Rare equals the clamped rarity, or null if none matches. For example, with maxRare 5 a
    /// rarity of 7 searches for 5.
    /// </summary>
    public static tbl_FoodInfo GetFoodList(int classType, int rare)
    {
        if (rare >= GameConfig.maxRare)
        {
            rare = GameConfig.maxRare;
        }
        List<tbl_FoodInfo> list = GameDataBase.GetData<tbl_FoodInfo>();
        for(int i = 0; i < list.Count; i++)
        {
            tbl_FoodInfo foodInfo = list[i];
            if (foodInfo.ID == classType && foodInfo.Rare == rare)
                return foodInfo;
        }
        return null;
    }

    public static tbl_ItemInfo FindItemInfo(int id)
    {
        return GameData.FindItemInfo(id);
    }

    /// <summary>
    /// Stores the badge id under the key "ID" in an inner dictionary for each type, creating that
    /// inner dictionary on first use.
    /// </summary>
    public static void SetSkillBadges(int id, string _type)
    {
        if (StaticData.s_HeroWrapperSkillBadges.ContainsKey(_type))
        {
            StaticData.s_HeroWrapperSkillBadges[_type]["ID"] = id;
        }
        else
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("ID", id);
            StaticData.s_HeroWrapperSkillBadges.Add(_type, dic);
        }
    }

    /// <summary>
    /// Returns -1 when no badge has been stored for the type.
    /// </summary>
    public static int GetSkillBadgesByType(string _type)
    {
        if (StaticData.s_HeroWrapperSkillBadges.ContainsKey(_type))
        {
            return StaticData.s_HeroWrapperSkillBadges[_type]["ID"];
        }
        return -1;
    }

    /// <summary>
    /// For each shop-listed row, adds the resolved entry for that row's Type. A Type with several
    /// shop rows therefore appears once per row, and each time as the same resolved entry.
    /// </summary>
    public static List<tbl_SickSkillInfo> GetSickItemList()
    {
        List<tbl_SickSkillInfo> list = GameDataBase.GetData<tbl_SickSkillInfo>();
        List<tbl_SickSkillInfo> lret = new List<tbl_SickSkillInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsInShop == 1)
            {
                lret.Add(GetSickSkillInfoByType(list[i].Type));
            }
        }
        return lret;
    }

    /// <summary>
    /// A stored badge id above zero takes precedence. Otherwise the first shop-listed row of this
    /// Type is returned, or null if there is none.
    /// </summary>
    public static tbl_SickSkillInfo GetSickSkillInfoByType(int Type)
    {
        int skillbadge = GetSkillBadgesByType(Type.ToString());
        if (skillbadge > 0)
        {
            return FindSickItemInfo(skillbadge);
        }
        else
        {
            List<tbl_SickSkillInfo> list = GameDataBase.GetData<tbl_SickSkillInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Type == Type && list[i].IsInShop == 1)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// IDs below 50000 are treated as Types and resolved through the stored badge choice; all other
    /// IDs are looked up by row ID.
    /// </summary>
    public static tbl_SickSkillInfo GetSickSkillInfo(int ID)
    {
        if (ID < 50000)
        {
            return GetSickSkillInfoByType(ID);
        }
        else
        {
            return FindSickItemInfo(ID);
        }
    }

    /// <summary>
    /// Works like the fallback in GetSickSkillInfoByType but ignores any stored badge.
    /// </summary>
    public static tbl_SickSkillInfo GetFirstSickInfo(int Type)
    {
        List<tbl_SickSkillInfo> list = GameDataBase.GetData<tbl_SickSkillInfo>();
        for (int i = +0; i < list.Count; i++)
        {
            if (list[i].Type == Type && list[i].IsInShop == 1)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Flags each shop entry whose LvLimit lies in the range (before, after] with "play". For
    /// example, a level change from 9 to 12 flags limits 10, 11 and 12 but not 9.
    /// IsHaveComboSkillUnLockFlag reads these flags.
    /// </summary>
    public static void SetComboSkillUnLockFlag(int beforePlayerLevel, int afterPlayerLevel)
    {
        List<tbl_SickSkillInfo> all = ItemWrapper.GetSickItemList();
        for (int i = 0; i < all.Count; i++)
        {
            int playerLevel = all[i].LvLimit;
            if (playerLevel > beforePlayerLevel && playerLevel <= afterPlayerLevel)
            {
                GameSetting.SetValue("UI_ComboSkill", all[i].ID.ToString(), "play", true);
            }
        }
    }

    /// <summary>
    /// Returns the first row that matches both ID and Star, or null.
    /// </summary>
    public static tbl_ComboSkillCostInfo2 GetComboSkillCostInfo2(int id, int star)
    {
        List<tbl_ComboSkillCostInfo2> list = GameDataBase.GetData<tbl_ComboSkillCostInfo2>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == id && list[i].Star == star)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Logs an error and returns null when no row matches both ID and rarity.
    /// </summary>
    public static tbl_ComboSkillCostInfo GetComboSkillCostInfo(int id, int rare)
    {
        List<tbl_ComboSkillCostInfo> list = GameDataBase.GetData<tbl_ComboSkillCostInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == id && list[i].Rare == rare)
            {
                return list[i];
            }
        }
        Debug.LogError("Find ComboSkillCostInfo failed:" + id);
        return null;
    }

    /// <summary>
    /// Checks whether the stock covers every ingredient of the combo skill at its current rarity,
    /// skipping ingredient slots whose id is -1.
    /// </summary>
    public static bool IsComboSkillCanMade(int id)
    {
        int rare = SkillWrapper.GetComboSkillByID(id).Rare;
        tbl_ComboSkillCostInfo info = GetComboSkillCostInfo(id, SkillWrapper.GetComboSkillByID(id).Rare);
        List<int> ItemIDList = new List<int>();
        List<int> ItemCountList = new List<int>();
        for (int i = 0; i < info.ItemID.Length; i++)
        {
            if (info.ItemID[i] != -1)
            {
                ItemIDList.Add(info.ItemID[i]);
                ItemCountList.Add(info.ItemNum[i]);
            }
        }
        // Stock is read once per distinct id and then reduced as each slot is checked, so repeated
        // ids share one stock. For example, two slots that each need 3 of an item held 5 times
        // fail on the second slot.
        Dictionary<int, int> dicL = new Dictionary<int, int>();
        for (int i = 0; i < ItemIDList.Count; i++)
        {
            if (!dicL.ContainsKey(ItemIDList[i]))
            {
                dicL.Add(ItemIDList[i], ItemWrapper.GetItemCount(ItemIDList[i]));
            }
        }
        for (int i = 0; i < ItemIDList.Count; i++)
        {
            if (ItemCountList[i] > dicL[ItemIDList[i]])
            {
                return false;
            }
            dicL[ItemIDList[i]] = dicL[ItemIDList[i]] - ItemCountList[i];
        }
        return true;
    }

    /// <summary>
    /// Linear search by row ID; returns null when nothing matches.
    /// </summary>
    public static tbl_SickSkillInfo FindSickItemInfo(int id)
    {
        List<tbl_SickSkillInfo> list = GameDataBase.GetData<tbl_SickSkillInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == id)
            {
                return list[i];
            }
        }
        return null;
    }

    public static string GetComboPowerPoint(int id)
    {
        return "";
    }

    public static string GetComboEffectDes2(int id)
    {
        return "";
    }

    /// <summary>
    /// Returns the first recipe whose ID matches, or null. Callers below treat a FragmentID[0] of
    /// -1 as "not cookable".
    /// </summary>
    public static tbl_Recipe FindRecipe(int id)
    {
        List<tbl_Recipe> list = GameDataBase.GetData<tbl_Recipe>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_Recipe recipe = list[i];
            if (recipe.ID == id)
                return recipe;
        }
        return null;
    }

    /// <summary>
    /// Lists owned heroes, excluding those with Identity 9, for whom receiving Num more of item ID
    /// would satisfy some uneaten food slot. The list is sorted with sortedFunc. Returns an empty
    /// list when Num is 0.
    /// </summary>
    public static List<NTM_Hero> Point_IsFoodEatHeroRareUp(int ID, int Num)
    {
        List<NTM_Hero> list = new List<NTM_Hero>();
        if (Num == 0)
            return list;
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            tbl_HeroInfo heroinfo = HeroWrapper.FindHeroInfo(PlayerData.Heros[i].id);
            if (heroinfo.Identity != 9)
            {
                tbl_FoodInfo foodinfo = GetHeroFoodList(PlayerData.Heros[i].id);
                int flag = PlayerData.Heros[i].Food;
                // Tests the six food slots. A set bit j in Food marks slot j as eaten, so only
                // clear bits are tested. For example, Food 5 tests slots 1, 3, 4 and 5. One
                // matching slot is enough to add the hero.
                for (int j = 0; j < 6; j++)
                {
                    bool isadd = ((flag & (int)Math.Pow(2, j)) == 0);
                    if (isadd)
                    {
                        bool iscan = Point_IsFoodCanCook(foodinfo.Item[j], ID, Num);
                        if (iscan)
                        {
                            list.Add(PlayerData.Heros[i]);
                            break;
                        }
                    }
                }
            }
        }
        list.Sort(sortedFunc);
        return list;
    }

    /// <summary>
    /// Returns true when FoodID is the item itself. Otherwise it looks for a recipe whose first
    /// fragment is positive and that uses the item directly, with the needed amount reached by
    /// count + Num while count does not exceed it. For example, with a need of 4, holding 2 and Num
    /// 2 passes, but holding 5 fails. Returns false when there is no such recipe.
    /// </summary>
    static private bool Point_IsFoodCanCook(int FoodID, int itemID, int Num)
    {
        if (FoodID == itemID)
        {
            return true;
        }
        tbl_Recipe recipe = FindRecipe(FoodID);
        if (recipe != null && recipe.FragmentID[0] > 0)
        {
            bool isFind = false;
            for (int i = 0; i < recipe.FragmentID.Length; i++)
            {
                int count = GetItemCount(recipe.FragmentID[i]);
                if (recipe.FragmentID[i] == itemID)
                {
                    isFind = true;

                    /*伙伴的发光问题，因为曾经伙伴已经发光，现在得到这个东西，所以要判断等于的时候必须是什么东西都没用*/
                    if (count + Num < recipe.FragmentNum[i] || count > recipe.FragmentNum[i])
                    {
                        return false;
                    }
                }
                else
                {
                    if (count < recipe.FragmentNum[i])
                    {
                        // A short ingredient is searched recursively, and that result replaces
                        // isFind, so a later fragment can overwrite an earlier match.
                        isFind = Point_IsFoodCanCook( recipe.FragmentID[i], itemID ,Num);  
                    }
                }
            }
            
            return isFind;  // 所有的东西全部满足要求，返回是能做出的
        }
        return false;
    }

    /// <summary>
    /// Sorts team members first, then by higher Rare, then higher Star, then higher level. Returns
    /// 0 only when all of these are equal.
    /// </summary>
    static private int sortedFunc(NTM_Hero item1, NTM_Hero item2)
    {
        if (!PlayerData.Team.Contains(item1.index) && PlayerData.Team.Contains(item2.index))
        {
            return 1;
        }
        if (PlayerData.Team.Contains(item1.index) && !PlayerData.Team.Contains(item2.index))
        {
            return -1;
        }
        if (item1.Rare < item2.Rare)
        {
            return 1;
        }
        if (item1.Rare > item2.Rare)
        {
            return -1;
        }
        if (item1.Star < item2.Star)
        {
            return 1;
        }
        if (item1.Star > item2.Star)
        {
            return -1;
        }
        if (item1.level < item2.level)
        {
            return 1;
        }
        if (item1.level > item2.level)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Checks in this order: the eaten bit at position gives Eated, stock above zero gives Eatable,
    /// and cookability through sub-recipes of any depth gives Cookable. Anything else gives
    /// Nothing.
    /// </summary>
    public static FoodState GetHeroFoodStateBasedOnManyFloor(int heroID, int foodID, int position)
    {
        //判断当前的状态
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        bool eatB = ((hero.Food & 1 << position) != 0);  //是否吃这个食物的checkbit
        if (eatB) return FoodState.Eated;
        if (GetItemCount(foodID) > 0) return FoodState.Eatable;
        if (IsFoodCookableInManyFloor(foodID)) return FoodState.Cookable;
        return FoodState.Nothing;
    }

    /// <summary>
    /// Uses the same order, but gives Cookable whenever the food has a recipe, whatever the stock.
    /// </summary>
    public static FoodState GetHeroFoodStateBasedOnFromCook(int heroID, int foodID, int position)
    {
        //判断当前的状态
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        bool eatB = ((hero.Food & 1 << position) != 0);  //是否吃这个食物的checkbit
        if (eatB) return FoodState.Eated;
        if (GetItemCount(foodID) > 0) return FoodState.Eatable;
        if (IsFoodFromCook(foodID)) return FoodState.Cookable;
        return FoodState.Nothing;
    }

    /// <summary>
    /// Gives Cookable only when every direct ingredient is in stock.
    /// </summary>
    public static FoodState GetHeroFoodStateBasedOnOneFloor(int heroID, int foodID, int position)
    {
        //判断当前的状态
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        bool eatB = ((hero.Food & 1 << position) != 0);  //是否吃这个食物的checkbit
        if (eatB) return FoodState.Eated;
        if (GetItemCount(foodID) > 0) return FoodState.Eatable;
        if (IsFoodCookableInOneFloor(foodID)) return FoodState.Cookable;
        return FoodState.Nothing;
    }

    /// <summary>
    /// A recipe whose first fragment id is -1 marks a food that cannot be cooked.
    /// </summary>
    public static bool IsFoodFromCook(int foodID)
    {
        tbl_Recipe recipe = FindRecipe(foodID);
        if (recipe.FragmentID[0] == -1) return false;

        return true;
    }

    /// <summary>
    /// Uses the same shared-stock check as IsComboSkillCanMade, but only for the direct ingredients
    /// of this recipe.
    /// </summary>
    public static bool IsFoodCookableInOneFloor(int foodID)
    {
        tbl_Recipe recipe = FindRecipe(foodID);  //判断是否是可合成的
        if (recipe.FragmentID[0] == -1) return false;

        List<int> idList = new List<int>();
        List<int> countList = new List<int>();
        for (int i = 0; i < recipe.FragmentID.Length; i++)
        {
            if (recipe.FragmentID[i] != -1)
            {
                idList.Add(recipe.FragmentID[i]);
                countList.Add(recipe.FragmentNum[i]);

            }
        }
        Dictionary<int, int> dicL = new Dictionary<int, int>();
        for (int i = 0; i < idList.Count; i++)
        {
            if (!dicL.ContainsKey(idList[i]))
            {
                dicL.Add(idList[i], GetItemCount(idList[i]));
            }
        }
        for (int i = 0; i < idList.Count; i++)
        {
            if (countList[i] > dicL[idList[i]])
            {
                return false;
            }
            dicL[idList[i]] = dicL[idList[i]] - countList[i];
        }
        
        return true;
    }

    /// <summary>
    /// Resets the shared tally before each query, then asks for one unit of the food. The tally
    /// must be fresh, or counts left from an earlier query would be added in.
    /// </summary>
    public static bool IsFoodCookableInManyFloor(int foodID)
    {
        StaticData.s_HeroWrapperItemDic = new Dictionary<int, int>();
        Dictionary<int, int> temp = new Dictionary<int, int>();
        temp.Add(foodID, 1);
        return RecursiveFoodRecipe(temp);
    }

    /// <summary>
    /// Expands one level at a time. Each needed item adds its ingredient needs to the tally. Any
    /// amount above current stock is carried into the next level's demand, and the tally is capped
    /// at stock, so stock is used only once across the whole tree. For example, needing 3 of an
    /// item with 1 in stock sends 2 to the next level. Returns false as soon as a demanded item has
    /// no recipe, and true when a level has no shortfall.
    /// </summary>
    static bool RecursiveFoodRecipe(Dictionary<int, int> dic)
    {
        Dictionary<int, int> RecursiveFoodRecipeReturnDic = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> p in dic)
        {
            int ID = p.Key;
            int Num = p.Value;

            var recipe = FindRecipe(ID);
            if (recipe.FragmentID[0] == -1) return false;
            for (int i = 0; i < recipe.FragmentID.Length; i++)
            {
                if (recipe.FragmentID[i] != -1)
                {
                    int itemId = recipe.FragmentID[i];
                    int count = recipe.FragmentNum[i] * Num;

                    if (StaticData.s_HeroWrapperItemDic.ContainsKey(itemId))
                        StaticData.s_HeroWrapperItemDic[itemId] = StaticData.s_HeroWrapperItemDic[itemId] + count;
                    else
                        StaticData.s_HeroWrapperItemDic.Add(itemId, count);

                    int cur = GetItemCount(itemId);
                    if (StaticData.s_HeroWrapperItemDic[itemId] > cur)
                    {
                        int get = StaticData.s_HeroWrapperItemDic[itemId] - cur;

                        if (RecursiveFoodRecipeReturnDic.ContainsKey(itemId))
                            RecursiveFoodRecipeReturnDic[itemId] = RecursiveFoodRecipeReturnDic[itemId] + get;
                        else
                            RecursiveFoodRecipeReturnDic.Add(itemId, get);

                        StaticData.s_HeroWrapperItemDic[itemId] = cur;
                    }
                }
            }
        }

        if (RecursiveFoodRecipeReturnDic.Count > 0)
        {
            return RecursiveFoodRecipe(RecursiveFoodRecipeReturnDic);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Spends the direct ingredients only after the one-level check passes, then adds one unit of
    /// the food. It charges recipe.Cost of item 50002 unless the food id lies strictly between
    /// 59000 and 60000.
    /// </summary>
    public static bool Cook(int foodID)
    {
        if (!IsFoodCookableInOneFloor(foodID))
        {
            return false;
        }
        else
        {
            tbl_Recipe recipe = FindRecipe(foodID);  //判断是否是可合成的
            for (int i = 0; i < recipe.FragmentID.Length; i++)
            {
                if (recipe.FragmentID[i] == -1)
                {
                    continue;
                }
                AddItem(recipe.FragmentID[i], -recipe.FragmentNum[i]);
            }
            AddItem(foodID, 1);
            if (foodID <= 59000 || foodID >= 60000)
            {
                AddItem(50002, -recipe.Cost);
            }
            return true;
        }
    }

    /// <summary>
    /// Fails when the food is out of stock or the slot bit is already set. Otherwise it sets the
    /// slot bit, then spends one unit of the food.
    /// </summary>
    public static bool EatFood(int heroID, int foodID, int position)
    {
        if (GetItemCount(foodID) <= 0) return false;
        //判断当前的状态
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        bool eatB = ((hero.Food & (1 << position)) != 0);  //是否吃这个食物的checkbit
        if (eatB) return false;

        hero.Food |= 1 << (position % 32);
        AddItem(foodID, -1);

        return true;
    }

    /// <summary>
    /// For each slot whose id is not -1, records how much of that slot's requirement the stock can
    /// cover, with repeated ids sharing one stock. For example, an item held 5 times with two slots
    /// needing 3 each gives [3, 2], and a third such slot gives 0. Slots with id -1 add no entry.
    /// </summary>
    public static List<int> GetRecipeNums(int[] idList, int[] countList)
    {
        List<int> shiwuNums = new List<int>();    //list的下标和ingredients的下标是相互对应的。
        Dictionary<int, int> stockLeft = new Dictionary<int, int>();
        for (int i = 0; i < idList.Length; i++)
        {
            if (idList[i] != -1 && !stockLeft.ContainsKey(idList[i]))
            {
                stockLeft.Add(idList[i], ItemWrapper.GetItemCount(idList[i]));
            }
        }

        for (int i = 0; i < idList.Length; i++)
        {
            if (idList[i] != -1)
            {
                if (countList[i] <= stockLeft[idList[i]])
                {
                    shiwuNums.Add(countList[i]);
                }
                else
                {
                    shiwuNums.Add(Mathf.Max(stockLeft[idList[i]], 0));
                }
                stockLeft[idList[i]] = stockLeft[idList[i]] - countList[i];
            }
        }

        return shiwuNums;
    }

    //判断看有没有可激活的绝学
    public static bool IsHaveComboSkillUnLockFlag()
    {
        // Returns true if any shop entry's flag, as written by SetComboSkillUnLockFlag, equals
        // "play".
        List<tbl_SickSkillInfo> all = GetSickItemList();
        for (int i = 0; i < all.Count; i++)
        {
            if ((GameSetting.GetValue("UI_ComboSkill", all[i].ID.ToString()) != null)
                && (GameSetting.GetValue("UI_ComboSkill", all[i].ID.ToString()).Equals("play")))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取当前金石概率
    /// </summary>
    public static float GetCurGoldStonePervent(int number)
    {
        // Starts at 1 and adds each row's Percent in table order until a row's Number exceeds
        // number. For example, rows (0, 0.1), (10, 0.2) and (20, 0.3) with number 15 give 1.3.
        float per = 1;
        var l_GoldStone = GameDataBase.GetData<tbl_GoldStoneConfig>();
        for (int i = 0; i < l_GoldStone.Count; i++)
        {
            if (l_GoldStone[i].Number > number)
                break;
            per += l_GoldStone[i].Percent;
        }

        return per;
    }

    public static string[] GetRareDes()
    {
        // Builds five localized labels from UI_ComboSkillInfo in a fixed order, as a new array on
        // each call.
        string[] m_des = new string[] {  GameData.GetLocalText("UI_ComboSkillInfo", "normal"),
                                    GameData.GetLocalText("UI_ComboSkillInfo", "nice"),
                                    GameData.GetLocalText("UI_ComboSkillInfo", "rare"),
                                    GameData.GetLocalText("UI_ComboSkillInfo", "heroic"),
                                    GameData.GetLocalText("UI_ComboSkillInfo", "legend") };
        return m_des;
    }

    public static List<PELVATIA_MailItem> GetAutoItems()
    {
        List<PELVATIA_MailItem> m_autoItems = new List<PELVATIA_MailItem>();

        // Collects the stored items with ids 56011 through 56015 as mail items, each with its
        // count.
        foreach (KeyValuePair<int, int> item in PlayerData.MultiItems)
        {
            if (item.Key > 56010 && item.Key < 56016)
            {
                m_autoItems.Add(new PELVATIA_MailItem(item.Key, item.Value));
            }
        }

        return m_autoItems;
    }

    public static bool IsBadge(int id)
    {
        // Returns true only for ids 71001 through 71999.
        if (id > 71000 && id < 72000)
            return true;
        return false;
    }
}
