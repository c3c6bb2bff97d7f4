/*
 * Shows where an item, hero spirit stone or pet spirit stone can be obtained, as a scrollable list
 * of battle stages cloned from a hidden template row. InitData picks a display branch from the
 * numeric ID range, fills in the name, icon, frame and owned count, then passes the item's recipe
 * to setLootStageInfo, which rebuilds the rows with open stages on top and unopened ones below.
 * m_LootList and m_StageIDList are kept index-aligned so BtnClick can map a clicked row icon back
 * to its stage ID. Clicking a row loads the stage-selection panel, hands on the battle and mop-up
 * callbacks stored by InitData, and destroys this panel and the screens beneath it. Awake must run
 * before InitData, because it caches the scroll view and template row that row building uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_HeroGetPath : MonoBehaviour
{
	/// <summary>
	/// Hidden template row; every stage row is an Instantiate copy parented beside it, and row
	/// positions are offsets from its local position.
	/// </summary>
	private GameObject m_GameLvBlock;
	private UILabel m_Name;
	private GameObject m_BtnBack;
	private GameObject m_BtnBack2;
	private bool m_HeroPreview;
	private int m_CurID;
	/// <summary>
	/// Stage IDs in the same order as m_LootList, parsed back from the row names; BtnClick depends
	/// on this index alignment.
	/// </summary>
	private List<int> m_StageIDList;
	private UIScrollView m_ScrollView;

	/// <summary>
	/// Clones currently shown, open stages first and then unopened ones; destroyed and rebuilt on
	/// every setLootStageInfo call.
	/// </summary>
	private List<GameObject> m_LootList = new List<GameObject>();

	/// <summary>
	/// Indexed by an activity stage ID's last digit minus one, so it covers digits 1 to 6; each
	/// entry prefixes the localized name with an NGUI color tag.
	/// </summary>
	private string[] DifficultyLevel = new string[]
	{
		"[ffffff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_1"),
		"[72ff2c]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_2"),
		"[58e9ff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_3"),
		"[ee62ff]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_4"),
		"[ffaf12]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_5"),
		"[eaff00]" + GameData.GetLocalText("UI_ChooseDifficulty", "Difficulty_6")
	};

	private int m_ID;
	/// <summary>
	/// Static, so these callbacks outlive a panel instance; ResetData reuses whatever the last
	/// InitData stored, even from an earlier instance.
	/// </summary>
	private static Action m_MopUpCall;
	private static Action m_EnterBattleCall;
	/// <summary>
	/// Per instance; it runs at the very end of the stage-click flow, after the other screens are
	/// destroyed.
	/// </summary>
	private Action m_ClickCall;

	/// <summary>
	/// Resource list that OnDestroy releases again through UICommon.ReleaseAssetFromDict.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resNames = new List<string>();
		resNames.Add("Pubs/UI_HeroGetPath");
		return resNames;
	}
	
	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		m_ScrollView = transform.Find("huodetujing_diban/guangka1/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		m_ScrollView.transform.Find("guangka1_first").localPosition = new Vector3(0, -110, 0);
		m_GameLvBlock = m_ScrollView.transform.Find("guangka1").gameObject;
		SetUILabel(m_GameLvBlock.transform.Find("wenzi/guankahaoma_wenzi").GetComponent<UILabel>());
		SetUILabel(m_GameLvBlock.transform.Find("wenzi/guankamingcheng_wenzi").GetComponent<UILabel>());
		SetUILabel2(m_GameLvBlock.transform.Find("wenzi/jingyingbaifenbi_wenzi").GetComponent<UILabel>());
		
		// The template stays inactive; each clone calls SetActive(true) itself.
		m_GameLvBlock.SetActive(false);
		// Moves drag-to-scroll from the row root onto its icon, so every clone inherits a drag
		// handler on the same object that takes clicks; the scrollView link is what makes dragging
		// the icon move this list.
		Destroy(m_GameLvBlock.GetComponent<UIDragScrollView>());
		m_GameLvBlock.transform.Find("icon_xuanguanka").gameObject.AddComponent<UIDragScrollView>().scrollView = m_ScrollView;
		m_BtnBack = transform.Find("guanbi").gameObject;
		m_BtnBack2 = transform.Find("huodetujing_diban/icon_skip").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		UIEventListener.Get(m_BtnBack2).onClick = BtnClick;

		UILabel l = transform.Find("huodetujing_diban/huodetujin_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(l, 2, Color.black, "FZHTJW");

		l = transform.Find("huodetujing_diban/fanhui_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(l, 2, Color.black ,"FZHTJW");

		// Gives the background a collider matching its sprite size so presses on the background
		// land on this panel.
		transform.Find("bg").gameObject.AddComponent<BoxCollider>().size =new Vector3(transform.Find("bg").GetComponent<UISprite>().width, transform.Find("bg").GetComponent<UISprite>().height);

		UICommon.SetUILayerCurtain(gameObject);
	}

	void Start()
	{
		UIManager.SetDepth(gameObject);
		UIManager.SetDepth(m_ScrollView.gameObject);
		// Cleared on open; it is set to this panel's name only once a battle is actually entered
		// from here (see the callback inside BtnClick).
		BattleBackConfigInfo.backUIName = string.Empty;
	}

	void returnBack()
	{
		UIManager.DestroyHeroGetPath();
	}

	void Update()
	{
		// Registered every frame, so Escape keeps calling returnBack for as long as this panel
		// lives.
		UIManager.SetEscapeCallback<UI_HeroGetPath>(delegate() {returnBack();});
	}
	
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroGetPath>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	void SetUILabel2(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}

	/// <summary>
	/// Redisplays another ID while keeping the stored battle and mop-up callbacks; m_ClickCall is
	/// untouched because no click callback is passed.
	/// </summary>
	public void ResetData(int ID)
	{
		InitData(ID, m_EnterBattleCall, m_MopUpCall);
	}

	/// <summary>
	/// Null callbacks leave the earlier ones in place, so a later call without callbacks keeps
	/// those of the first call. The range branches below are tested in order and the first match
	/// wins.
	/// </summary>
	public void InitData(int ID, Action EnterBattleCall = null, Action MopUpCall = null, Action clickCall = null)
	{
		UI_PetDetail.IsHeroPath = true;
		Debug.Log("id:" + ID);
		m_ID = ID;
		if (EnterBattleCall != null)
		{
			m_EnterBattleCall = EnterBattleCall;
		}
		if (MopUpCall != null)
		{
			m_MopUpCall = MopUpCall;
		}
		if (clickCall != null)
		{
			m_ClickCall = clickCall;
		}

		UISprite icon_bg = transform.Find("huodetujing_diban/icon_bg").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(icon_bg, ID);
		m_Name = transform.Find("huodetujing_diban/renwumingzii_wenzi").GetComponent<UILabel>();
		m_Name.pivot = UIWidget.Pivot.Left;
		UISprite icon = transform.Find("huodetujing_diban/icon").GetComponent<UISprite>();
		UILabel CurNumber = transform.Find("huodetujing_diban/dangqianshuliang_wenzi").GetComponent<UILabel>();
		UISprite framebg = transform.Find("huodetujing_diban/frame").GetComponent<UISprite>();
		CurNumber.pivot = UIWidget.Pivot.Left;

		// Hero IDs switch to the hero's spirit stone ID for icon, count and recipe. The count
		// reads owned over the cost for the next star, with an unowned hero treated as star 0; 7
		// stones owned and a cost of 10 shows "7/10".
		if (ID > 10000 && ID < 20000)
		{
			tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(ID);
			ID = heroInfo.SpiritID;
			m_CurID = ID;
			m_Name.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "SoulStone"), heroInfo.Name);
			NGuiHelper.ChangeIconByID(icon, ID);
			NGuiHelper.ChangeSmallFrameByID(framebg, ID, -1);
			UISprite icon_bgs = transform.Find("huodetujing_diban/icon_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(icon_bgs, ID);

			int itemNumber=ItemWrapper.GetItemCount(heroInfo.SpiritID);

			NTM_Hero itemD = HeroWrapper.GetHeroByID(heroInfo.ID);
			int numbers =  HeroWrapper.FindHeroEvoCost(heroInfo.ID,itemD==null?0:itemD.Star);

			CurNumber.text=itemNumber+"/"+numbers;

			tbl_Recipe recipe = ItemWrapper.FindRecipe(heroInfo.SpiritID);
			setLootStageInfo(recipe);
		}
		else if (ID > 51000 && ID < 52000)
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo heroInfo = GameData.FindItemInfo(ID);
			m_Name.text = heroInfo.Name;
			NGuiHelper.ChangeSmallFrameByID(framebg, heroInfo.ID, -1);
			NGuiHelper.ChangeIconByID(icon, ID);
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
			setLootStageInfo(recipe);
		}
		else if (ID > 59000 && ID < 60000)
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo equipInfo = GameData.FindItemInfo(ID);
			m_Name.text = equipInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, equipInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);

			setLootStageInfo(recipe);
		}
		else if (ID > 54000 && ID < 55000)
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo equipInfo = GameData.FindItemInfo(ID);
			m_Name.text = equipInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, equipInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
			
			setLootStageInfo(recipe);
		}
		else if ((ID > 53000 && ID < 56020)||(ID==50009||ID==50004))
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo equipInfo = GameData.FindItemInfo(ID);
			m_Name.text = equipInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, equipInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
			
			setLootStageInfo(recipe);
		}
		else if (ID > 52000 && ID < 52500)
		{
			tbl_HeroInfo heroInfo = GameData.FindCharacterBySpiritID(ID);
			m_CurID = ID;
			m_Name.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "SoulStone"), heroInfo.Name);
			NGuiHelper.ChangeIconByID(icon, ID);
			NGuiHelper.ChangeSmallFrameByID(framebg, ID, -1);
			UISprite icon_bgs = transform.Find("huodetujing_diban/icon_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(icon_bgs, ID);
			int itemNumber=ItemWrapper.GetItemCount(heroInfo.SpiritID);
			
			NTM_Hero itemD = HeroWrapper.GetHeroByID(heroInfo.ID);
			int numbers =  HeroWrapper.FindHeroEvoCost(heroInfo.ID,itemD==null?0:itemD.Star);
			
			CurNumber.text=itemNumber+"/"+numbers;
			
			tbl_Recipe recipe = ItemWrapper.FindRecipe(heroInfo.SpiritID);
			setLootStageInfo(recipe);
		}
		else if (ID > 56100 && ID < 57000)
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(ID);
			m_Name.text = itemInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, itemInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
			
			setLootStageInfo(recipe);
		}
		else if (ID==50005)
		{
			tbl_ItemInfo itemInfo = GameData.FindItemInfo(ID);
			m_Name.text = itemInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, itemInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			SetJadeLoostInfo();
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
		}
		else if (ID > 52500 && ID < 52600)
		{
			tbl_PetAttr petAttr = GameData.FindPetInfoBySpiritID(ID);
			m_CurID = ID;
			m_Name.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "SoulStone"), petAttr.Name);
			NGuiHelper.ChangeIconByID(icon, ID);
			NGuiHelper.ChangeSmallFrameByID(framebg, ID, -1);
			UISprite icon_bgs = transform.Find("huodetujing_diban/icon_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(icon_bgs, ID);
			int itemNumber=ItemWrapper.GetItemCount(petAttr.SpiritID);
			
			NTM_Pet itemD = HeroWrapper.GetPetByID(petAttr.ID);
			int numbers =  HeroWrapper.FindHeroEvoCost(petAttr.ID,itemD==null?0:itemD.Star);
			
			CurNumber.text=itemNumber+"/"+numbers;
			
			tbl_Recipe recipe = ItemWrapper.FindRecipe(petAttr.SpiritID);
			setLootStageInfo(recipe);
		}
		else if (ID > 40000 && ID < 50000)
		{
			tbl_PetAttr petAttr = GameData.GetPetAttrInfo(ID);
			m_CurID = ID;
			m_Name.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "SoulStone"), petAttr.Name);
			NGuiHelper.ChangeIconByID(icon, petAttr.SpiritID);
			NGuiHelper.ChangeSmallFrameByID(framebg, petAttr.SpiritID, -1);
			UISprite icon_bgs = transform.Find("huodetujing_diban/icon_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(icon_bgs, petAttr.SpiritID);
			int itemNumber=ItemWrapper.GetItemCount(petAttr.SpiritID);
			
			NTM_Pet itemD = HeroWrapper.GetPetByID(petAttr.ID);
			int numbers =  HeroWrapper.FindHeroEvoCost(petAttr.ID,itemD==null?0:itemD.Star);
			
			CurNumber.text=itemNumber+"/"+numbers;
			
			tbl_Recipe recipe = ItemWrapper.FindRecipe(petAttr.SpiritID);
			setLootStageInfo(recipe);
		}
		else if (ID > 52600 && ID < 52610)
		{
			m_CurID = ID;
			tbl_Recipe recipe = ItemWrapper.FindRecipe(ID);
			tbl_ItemInfo heroInfo = GameData.FindItemInfo(ID);
			m_Name.text = heroInfo.Name;
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(framebg, heroInfo.Rare);
			NGuiHelper.ChangeIconByID(icon, ID);
			int itemNumber =  ItemWrapper.GetItemCount(ID);
			CurNumber.text = string.Format(GameData.GetLocalText("UI_HeroGetPath", "ItemCount"), itemNumber);
			setLootStageInfo(recipe);
		}
	}

	/// <summary>
	/// Hides the template and shows fixed text in the shared hint label, the same label
	/// setLootStageInfo fills with recipe.Road.
	/// </summary>
	void SetJadeLoostInfo()
	{
		m_GameLvBlock.SetActive(false);
		UILabel lootStage = transform.Find("huodetujing_diban/guangka_wenzi").GetComponent<UILabel>();
		lootStage.text = GameData.GetLocalText("UI_HeroGetPath", "JadeLoost");
		lootStage.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the stage rows for a recipe: clones one row per positive LootStage entry, fills
	/// number, name, remaining tries and difficulty, then stacks open rows above unopened ones.
	/// </summary>
	void setLootStageInfo(tbl_Recipe recipe)
	{
		// Old clones go first so repeated InitData or ResetData calls do not stack rows.
		for (int deleteindex = 0; deleteindex < m_LootList.Count; deleteindex++)
		{
			Destroy(m_LootList[deleteindex]);//clear
		}
		m_LootList.Clear();
		if (recipe != null)
		{
			transform.Find("huodetujing_diban/guangka_wenzi").gameObject.SetActive(false);
			
			
			m_StageIDList = new List<int>();
			List<GameObject> stageIdList2 = new List<GameObject>();
			// Stays true only if no LootStage entry is positive; the road text is then shown
			// instead of rows.
			bool flag = true;
			for (int i = 0; i < recipe.LootStage.Length; i++)
			{
				if (recipe.LootStage[i] > 0)
				{
					GameObject item = Instantiate(m_GameLvBlock);
					item.transform.parent = m_GameLvBlock.transform.parent;
					item.transform.localScale = m_GameLvBlock.transform.localScale;
					// The row name carries the stage ID so the final loop can parse it back into
					// m_StageIDList.
					item.name = recipe.LootStage[i].ToString();
					// The clone's root collider is removed; only the icon, wired just below,
					// reacts to clicks.
					Destroy(item.GetComponent<BoxCollider>());
					UIEventListener.Get(item.transform.Find("icon_xuanguanka").gameObject).onClick = BtnClick;

					flag = false;
					tbl_StageInfo stageInfo = StageWrapper.FindStage(recipe.LootStage[i]);
					UILabel number = item.transform.Find("wenzi/guankahaoma_wenzi").GetComponent<UILabel>();
					number.text = stageInfo.Number;
					UILabel stageName = item.transform.Find("wenzi/guankamingcheng_wenzi").GetComponent<UILabel>();
					stageName.text = stageInfo.StageName;
					item.SetActive(true);
					UILabel TimeChallenge = item.transform.Find("wenzi/jingyingbaifenbi_wenzi").GetComponent<UILabel>();
					UILabel diff = item.transform.Find("wenzi/putong_wenzi").GetComponent<UILabel>();

					// Integer division by 100000 gives the difficulty class compared with
					// HardLevel; for example 300415 / 100000 = 3.
					if (recipe.LootStage[i] / 100000 == (int)HardLevel.Activity)
					{
						// Activity rows hide the number label, move the name up 28 and the
						// difficulty label left 77 and down 28 to fill the gap.
						number.gameObject.SetActive(false);
						stageName.transform.localPosition += new Vector3(0, 28f, 0);
						diff.transform.localPosition += new Vector3(-77f, -28f, 0);
						tbl_LimitedInfo limitInfo = GameData.GetLimitedInfoByStageID(recipe.LootStage[i]);
						// True when the weekly schedule says the stage is open right now.
						if(SetStageOpenDay(limitInfo))
						{
							// Purchased extra tries: a StageIndex of 0 keys BuyLimitCount by stage
							// ID, otherwise by StageIndex, so stages sharing a nonzero index share
							// one count.
							int AddedCount = 0;
							int stageindex=StageWrapper.FindStage(recipe.LootStage[i]).StageIndex;
							if (stageindex==0)
							{
								if (PlayerData.BuyLimitCount.ContainsKey(recipe.LootStage[i]))
								{
									AddedCount = PlayerData.BuyLimitCount[recipe.LootStage[i]];
								}
							}
							else
							{
								if (PlayerData.BuyLimitCount.ContainsKey(stageindex))
								{
									AddedCount = PlayerData.BuyLimitCount[stageindex];
								}
							}
							
							StageDynamic stageDys = StageWrapper.GetStageDynamic(recipe.LootStage[i]);
							tbl_StageInfo stage = GameData.FindStageInfo(recipe.LootStage[i]);
							// Remaining over daily limit: limit 3, bought 1, played 2 shows "2/3";
							// the text turns red once nothing remains.
							TimeChallenge.text = (AddedCount + stage.DailyTimeLimit - stageDys.timesPlayed) + "/" + (stage.DailyTimeLimit);
							if (stage.DailyTimeLimit+AddedCount <= stageDys.timesPlayed)
							{
								TimeChallenge.color = Color.red;
							}
							// Only open stages go straight into m_LootList; closed ones wait in
							// stageIdList2 so they end up below.
							m_LootList.Add(item);
						}
						else
						{
							TimeChallenge.text = GameData.GetLocalText("UI_HeroGetPath", "UnOpen");
							stageIdList2.Add(item);
						}
						// The last digit picks the colored difficulty name; an ID ending in 2
						// reads DifficultyLevel[1].
						int lv = recipe.LootStage[i] % 10;
						diff.text = DifficultyLevel[lv - 1];
						
						NGuiHelper.ChangeStageIcon(item.transform.Find("guanketubiao").GetComponent<UISprite>(), recipe.LootStage[i]);

					}	
					else
					{
						if (StageWrapper.IsStageOpen(recipe.LootStage[i]))
						{
							// A limit of -1 or lower means no daily cap, shown with the localized
							// Unlimited text.
							if (stageInfo.DailyTimeLimit > -1)
							{
								int AddedCount = 0;
								int stageindex=StageWrapper.FindStage(recipe.LootStage[i]).StageIndex;
								if (stageindex==0)
								{
									if (PlayerData.BuyLimitCount.ContainsKey(recipe.LootStage[i]))
									{
										AddedCount = PlayerData.BuyLimitCount[recipe.LootStage[i]];
									}
								}
								else
								{
									if (PlayerData.BuyLimitCount.ContainsKey(stageindex))
									{
										AddedCount = PlayerData.BuyLimitCount[stageindex];
									}
								}

								StageDynamic stageDynamic = StageWrapper.GetStageDynamic(recipe.LootStage[i]);
								tbl_StageInfo stage = GameData.FindStageInfo(recipe.LootStage[i]);
								// The event bonus is added to both remaining and total, purchases
								// only to remaining: limit 3, bonus 2, bought 1, played 4 gives
								// "2/5". GetActiveAddedTime rescans the events on each of its
								// calls here.
								TimeChallenge.text = (AddedCount + stage.DailyTimeLimit + GetActiveAddedTime() - stageDynamic.timesPlayed) + "/" + (stage.DailyTimeLimit + GetActiveAddedTime());
								if (stage.DailyTimeLimit + AddedCount + GetActiveAddedTime() <= stageDynamic.timesPlayed)
								{
									TimeChallenge.color = Color.red;
								}
							}
							else
							{
								TimeChallenge.text = GameData.GetLocalText("UI_HeroGetPath", "Unlimited");
							}
							
							m_LootList.Add(item);
						}
						else
						{
							TimeChallenge.text = GameData.GetLocalText("UI_HeroGetPath", "UnOpen");
							stageIdList2.Add(item);
						}
						// Classes not listed leave the difficulty label with the template's text.
						switch (recipe.LootStage[i] / 100000)
						{
						case (int)HardLevel.Hell:
							diff.text = GameData.GetLocalText("UI_FoodLv4", "Hell");
							break;
						case (int)HardLevel.Hard:
							diff.text = GameData.GetLocalText("UI_FoodLv4", "Hard");
							break;
						case (int)HardLevel.Normal:
							diff.text = GameData.GetLocalText("UI_FoodLv4", "Normal");
							break;
						}
						
						NGuiHelper.ChangeStageIcon(item.transform.Find("guanketubiao").GetComponent<UISprite>(), recipe.LootStage[i]);
					}
				}
			}
			
			// No usable stage in the recipe, so its road description is shown in the hint label.
			if (flag)
			{
				UILabel lootStage = transform.Find("huodetujing_diban/guangka_wenzi").GetComponent<UILabel>();
				lootStage.text = recipe.Road;
				lootStage.gameObject.SetActive(true);
			}

			// Appending the closed rows after the open ones decides the display order used below.
			for (int i = 0; i < stageIdList2.Count; i++)
			{
				m_LootList.Add(stageIdList2[i]);
			}
			//排序
			for (int i = 0; i < m_LootList.Count; i++)
			{
				m_StageIDList.Add(int.Parse(m_LootList[i].name));
				m_LootList[i].transform.localPosition = m_GameLvBlock.transform.localPosition + new Vector3(0, -85 * i, 0);
			}
		}
		else
		{
			// Without a recipe, rows were already destroyed above and the hint label is shown with
			// whatever text it currently holds.
			m_GameLvBlock.SetActive(false);
			transform.Find("huodetujing_diban/guangka_wenzi").gameObject.SetActive(true);
		}
	}

	//活动增加的挂机次数
	int GetActiveAddedTime()
	{
		// Returns the Param of the first event with EventID 21 whose start and end times strictly
		// bracket SystemTime, or 0 when none does, leaving the daily limits unchanged.
		for(int i=0;i<PlayerData.EventsD.Length;i++)
		{
			if(PlayerData.EventsD[i].EventID==21)
			{
				if(PlayerData.EventsD[i].StartTime<PlayerData.SystemTime&&PlayerData.EventsD[i].EndTime>PlayerData.SystemTime)
				{
					return PlayerData.EventsD[i].Param;
				}
			}
		}

		return 0;
	}

	void SortStageFunc()
	{
	}

	/// <summary>
	/// Back buttons close the panel; a row icon is identified by its name, then matched against
	/// each row's icon to find its index.
	/// </summary>
	void BtnClick(GameObject obj)
	{
		if (obj == m_BtnBack || obj == m_BtnBack2)
		{
			returnBack();
		}
		else if (obj.name.Equals("icon_xuanguanka"))
		{
			for (int i = 0; i < m_LootList.Count; i++)
			{
				if (obj == m_LootList[i].transform.Find("icon_xuanguanka").gameObject)
				{
					// A closed activity stage shows its opening days as a hint and stops before
					// any other check.
					if(m_StageIDList[i] / 100000 == (int)HardLevel.Activity)
					{
						tbl_LimitedInfo limitInfo = GameData.GetLimitedInfoByStageID(m_StageIDList[i]);
						if(!SetStageOpenDay(limitInfo))
						{
							UI_Tips.MessageHint(gameObject,GetOpenTime(limitInfo));
							return;
						}	
					}

					// A stage that fails StageWrapper.CheckStageIsOpen ends the click here.
					if (!StageWrapper.CheckStageIsOpen(m_StageIDList[i], true))
					{
						return;
					}
					// Shared state read by the battle flow: the shown item, last and chosen stage,
					// and the difficulty from ID / 100000.
					BattleBackConfigInfo.HeroID = m_CurID;
					PlayerData.LastStage = m_StageIDList[i];
					UI_BattleChooseLv2_New.s_NowChooseID = PlayerData.LastStage;
					StageWrapper.Difficulty = (HardLevel)(m_StageIDList[i] / 100000);
					// Resources load asynchronously; the callback captures i, and the break after
					// this call leaves i at the clicked row so the callback reads the right stage.
					StartCoroutine(UICommon.LoadUIRes(UI_BattleChooseLv3.GetResName(), delegate ()
					{
						UI_BattleChooseLv3 battleChooseLv3 = UIManager.GetBattleChooseUILv3();
						// The enter-battle callback first marks this panel as the return target,
						// then runs the stored m_EnterBattleCall.
						battleChooseLv3.initInfo(m_StageIDList[i], (HardLevel)(m_StageIDList[i] / 100000), delegate ()
						{
							BattleBackConfigInfo.backUIName = "UI_HeroGetPath";
							if (m_EnterBattleCall != null)
							{
								m_EnterBattleCall();
							}
						}, m_MopUpCall,m_ID);
						NGuiHelper.NGuiPopup(battleChooseLv3.gameObject, new ActionCallback(delegate ()
						{
							battleChooseLv3.ShowModel();
							battleChooseLv3.ShowFormation();
						}));

						// Registers the screen to return to based on s_FromType; SkillComboSet
						// also rewrites s_FromType to SkillComboUp, and Equipment or Hero go to
						// UI_EquipForge when UI_EquipPowerUp exists.
						if (UI_SkipComboSkill.s_FromType == FromType.Package)
						{
							UIManager.AddLastUI<UI_BackpackList>();
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.Herolist)
						{
							UIManager.AddLastUI<UI_HeroList>();
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.RentHeroCheck)
						{
							UIManager.AddLastUI<UI_RentHeroCheck>();
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.SkillComboUp)
						{
							UIManager.AddLastUI<UI_ComboSkill>();
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.SkillComboSet)
						{
							UI_SkipComboSkill.s_FromType = FromType.SkillComboUp;
							UIManager.AddLastUI<UI_ComboSkillSet>();
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.HeroPreview)
						{
							UIManager.AddLastUI<UI_HeroPreview>();
							BattleBackConfigInfo.backUIName = "UI_HeroPreview";
						}
						else if(UI_SkipComboSkill.s_FromType == FromType.Equipment)
						{
							if(UIManager.UIExist<UI_EquipPowerUp>())
							{
								UIManager.AddLastUI<UI_EquipForge>();
							}
							else
							{
								UIManager.AddLastUI<UI_Equipment>();
							}
						}
						else if(UI_SkipComboSkill.s_FromType == FromType.Hero)
						{
							if(UIManager.UIExist<UI_EquipPowerUp>())
							{
								UIManager.AddLastUI<UI_EquipForge>();
							}
							else
							{
								UIManager.AddLastUI<UI_Hero>();
							}
						}
						else if (UI_SkipComboSkill.s_FromType == FromType.Transformation)
						{
							UIManager.AddLastUI<UI_StarPanel>();
							UIManager.DestroyTransformation();
							UIManager.DestroyStarPanel();
						}

						//返回界面销毁
						UIManager.DestroyHeroGetPath();
						UIManager.DestroyHeroPreview();
						UIManager.DestroyBackpackList();
						UIManager.DestroyRentHeroCheck();
						UIManager.DestroyHero();
						UIManager.DestroyComboSkillSet();
						UIManager.DestroyComboSkillInfo();
						UIManager.DestroyComboSkill();
						UIManager.DestroyGemLevelUp();
						UIManager.DestroyEquipPowerUP();
						UIManager.DestroyEquipment();

						if (m_ClickCall != null) m_ClickCall();
					}));
					
					break;
				}
			}
		}
	}

	public static bool SetStageOpenDay(tbl_LimitedInfo info)
	{
		// Returns true while a weekly window is open; a flagged day's window runs from OpenTime
		// that day until OpenTime the next day.
		System.DayOfWeek d = GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
		int h = GlobalTools.GetDayHour(PlayerData.SystemTime);
		
		int index = (int)d;
		// OpenWeek is indexed by DayOfWeek with Sunday at 0, so Sunday's previous day wraps to
		// index 6.
		int lastindex=index-1>=0?index-1:6;
		// With Monday flagged and OpenTime 5: Monday 06:00 is open through today's flag, Tuesday
		// 03:00 through yesterday's flag, Tuesday 06:00 is closed.
		if((info.OpenWeek[index]>0&&h>=info.OpenTime)||(info.OpenWeek[lastindex]>0&&h<info.OpenTime))
		{
			return true;
		}
		
		return false;
	}

	//限时本开启时间文字
	public static string GetOpenTime(tbl_LimitedInfo info)
	{
		// Builds the opening-days text as the Weekly prefix, then Monday to Saturday names joined
		// by the Point separator, then Sunday, then the Open suffix.
		string timeOpenInfo=GameData.GetLocalText("UI_HeroGetPath", "Weekly");
		int count=0;
		List<string> timeinfo=new List<string>();
		
		for(int i=1;i<info.OpenWeek.Length;i++)
		{
			if(info.OpenWeek[i]>0)
			{
				count+=1;
				switch (i)
				{
				case 1:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Monday"));
					break;
				case 2:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Tuesday"));
					break;
				case 3:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Wednesday"));
					break;
				case 4:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Thursday"));
					break;
				case 5:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Friday"));
					break;
				case 6:
					timeinfo.Add(GameData.GetLocalText("UI_Activity", "Saturday"));
					break;
				}
			}
		}
		
		for(int i=0;i<timeinfo.Count;i++)
		{
			timeOpenInfo+=timeinfo[i];
			if(i<timeinfo.Count-1)
			{
				timeOpenInfo+=GameData.GetLocalText("UI_Activity", "Point");
			}
		}
		
		// Sunday sits at index 0, outside the loop above, so it is appended last with no separator
		// before it.
		if(info.OpenWeek[0]>0)
		{
			count+=1;
			timeOpenInfo+=GameData.GetLocalText("UI_Activity", "Sunday");
		}
		timeOpenInfo+=GameData.GetLocalText("UI_Activity", "Open");
		
		return timeOpenInfo;
	}
}
