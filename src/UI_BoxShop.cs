/*
 * Runs a chest-opening shop screen: Awake wires the buttons and background, Start lays out the
 * possible drops, sets the single-open button's price state and loads the 3D role and chest
 * models, whose load callback shows the first speech bubble. Clicking the role shows a new random
 * line of dialog. The open-once and open-ten buttons check what the player can pay and then call
 * PickChest, which sends the request and, on success, updates PlayerData and hands the results to
 * a result screen while the shop records itself as the last UI and destroys itself. Update keeps
 * the escape handler and the fragment count current every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_BoxShop : MonoBehaviour
{
	private GameObject m_BtnBack;
	private GameObject m_BtnDesc;
	private GameObject m_BtnOne;
	private GameObject m_BtnTen;
	private GameObject m_BtnFragment;
	private GameObject m_HeroPos;
	private GameObject m_ModelParent;
	private Camera m_3DCamera;
	private GameObject m_CurDialogObj;
	private GameObject m_DialogObj;
	/// <summary>
	/// The models handed to UICommon.CreateUI3DModel2; CreateNpc clears and refills it on each
	/// call.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	private GameObject m_CircleUI;

	/// <summary>
	/// Cost of one opening, used both for the button label and for the affordability check in
	/// BtnClick.
	/// </summary>
	public static int s_OneTimesCost = 80;

	/// <summary>
	/// Cost of ten openings; the ten-open path compares only PlayerData.Diamond against this value.
	/// </summary>
	public static int s_TenTimesCost = 680;

	/// <summary>
	/// Ids parsed from the last successful PickChest response; IsChangeToSprite removes entries
	/// from it as results are processed.
	/// </summary>
	private List<int> m_RewardHeroIdList;

	/// <summary>
	/// Resource list for this screen, including the hero circle's resources, so OnDestroy can
	/// release everything that was loaded for it.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("MainUI/UI_BoxShop");
		list.AddRange(UI_HeroCircle.GetResName());
		return list;
	}

	/// <summary>
	/// Unregisters the screen from UIManager and releases the same resource list that GetResName
	/// reports.
	/// </summary>
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_BoxShop>();
		UICommon.ReleaseAssetFromDict(UI_BoxShop.GetResName());
	}

	private void Awake()
	{
		List<UIAnchor> list = new List<UIAnchor>();
		list.Add(base.transform.Find("tag").GetComponent<UIAnchor>());
		list.Add(base.transform.Find("back").GetComponent<UIAnchor>());
		// Only the "tag" and "back" groups are anchored to the screen edges; the rest of the
		// layout keeps its prefab positions.
		UICommon.SetAnchorPosByScreen(list, base.gameObject, null, true);
		UIManager.CreateUIBg(-1, base.gameObject, 1f);
		this.m_BtnBack = base.transform.Find("back/back_btn").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnDesc = base.transform.Find("back/guide/guide_btn").gameObject;
		UIEventListener.Get(this.m_BtnDesc).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnOne = base.transform.Find("kaiqiyici_button/again_btn").gameObject;
		UIEventListener.Get(this.m_BtnOne).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnTen = base.transform.Find("kaiqishici_button/but_hua").gameObject;
		UIEventListener.Get(this.m_BtnTen).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnFragment = base.transform.Find("suipian/duihuan_btn").gameObject;
		UIEventListener.Get(this.m_BtnFragment).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_DialogObj = base.transform.Find("dialog").gameObject;
		this.m_HeroPos = base.transform.Find("pos1").gameObject;
		// pos1 has no collider in the prefab, so one is added here: a 300 by 400 box centred 200
		// units up, so clicks over the standing role reach BtnClick.
		BoxCollider boxCollider = this.m_HeroPos.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 200f, 0f);
		boxCollider.size = new Vector3(300f, 400f, 1f);
		UIEventListener.Get(this.m_HeroPos).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.setBG();
	}

	/// <summary>
	/// Passes the four triangle sprites and the circle sprite to NGuiHelper.ChangeUIBackground,
	/// then builds the hero circle on the same circle object; Start later sets that circle's depth.
	/// </summary>
	private void setBG()
	{
		List<UISprite> list = new List<UISprite>();
		for (int i = 0; i < 4; i++)
		{
			list.Add(base.transform.Find("triangle" + i).GetComponent<UISprite>());
		}
		list.Add(base.transform.Find("circle").GetComponent<UISprite>());
		NGuiHelper.ChangeUIBackground(list);
		this.m_CircleUI = UI_HeroCircle.CreateCircle(base.transform.Find("circle").gameObject, true, true);
	}

	/// <summary>
	/// Puts the single-open button into one of three states in priority order: free opening
	/// available, item 55027 in stock (shows that item's icon and a cost of "1"), or the diamond
	/// price s_OneTimesCost.
	/// </summary>
	private void InitData()
	{
		UILabel buttonLabel = base.transform.Find("kaiqiyici_button/back_lbli").GetComponent<UILabel>();
		UISprite costIcon = base.transform.Find("kaiqiyici_button/diamond").GetComponent<UISprite>();
		UILabel costLabel = base.transform.Find("kaiqiyici_button/lbl").GetComponent<UILabel>();
		if (UI_BoxShop.IsBoxShopPickFreeChest())
		{
			buttonLabel.text = GameData.GetLocalText("UI_Pubs_New", "CurFree");
			// With no cost icon shown the label is centred at x 0; the paid states move it to x 24
			// to leave room for the icon.
			buttonLabel.transform.localPosition = new Vector3(0f, buttonLabel.transform.localPosition.y, 0f);
			costIcon.gameObject.SetActive(false);
			costLabel.gameObject.SetActive(false);
		}
		else if (ItemWrapper.GetItemCount(55027) > 0)
		{
			buttonLabel.text = GameData.GetLocalText("UI_BoxShop", "OpenOneTime");
			buttonLabel.transform.localPosition = new Vector3(24f, buttonLabel.transform.localPosition.y, 0f);
			costIcon.gameObject.SetActive(true);
			NGuiHelper.ChangeIconByID(costIcon, 55027, string.Empty, false, false);
			costLabel.gameObject.SetActive(true);
			costLabel.text = "1";
		}
		else
		{
			buttonLabel.text = GameData.GetLocalText("UI_BoxShop", "OpenOneTime");
			buttonLabel.transform.localPosition = new Vector3(24f, buttonLabel.transform.localPosition.y, 0f);
			costIcon.gameObject.SetActive(true);
			costLabel.gameObject.SetActive(true);
			costLabel.text = UI_BoxShop.s_OneTimesCost.ToString();
		}
	}

	private void Start()
	{
		UIManager.SetDepth(this.m_CircleUI);
		this.SetBoxItemDrop(GameConfig.equipBoxReward);
		this.InitData();
		this.CreateNpc();
	}

	/// <summary>
	/// Lays out one copy of the hidden "item" template per id in items, spaced by the x distance
	/// from the template to "item_pos"; for example, with the template at x -200 and item_pos at x
	/// -100, the copies sit at -200, -100, 0 and so on.
	/// </summary>
	private void SetBoxItemDrop(int[] items)
	{
		GameObject template = base.transform.Find("item").gameObject;
		template.SetActive(false);
		float offsetX = base.transform.Find("item_pos").localPosition.x - template.transform.localPosition.x;
		for (int i = 0; i < items.Length; i++)
		{
			// Each copy is named with its item id so OnPress can read the id back with int.Parse
			// on the object's name.
			GameObject itemObj = NGuiHelper.CopyObj(template, items[i].ToString());
			itemObj.transform.localPosition = template.transform.localPosition + new Vector3(i * offsetX, 0f, 0f);
			itemObj.SetActive(true);
			UISprite icon = itemObj.transform.Find("icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(icon, items[i], string.Empty, false, false);
			UISprite frame = itemObj.transform.Find("frame").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(frame, items[i], -1);
			UILabel numLabel = itemObj.transform.Find("num").GetComponent<UILabel>();
			numLabel.gameObject.SetActive(false);
			// The collider matches the icon size so a press anywhere on the icon triggers OnPress.
			itemObj.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1f);
			UIEventListener.Get(itemObj).onPress = new UIEventListener.BoolDelegate(this.OnPress);
		}
	}

	/// <summary>
	/// Shows the item tip while the press is held and removes all tips when it is released.
	/// </summary>
	private void OnPress(GameObject obj, bool state)
	{
		if (state)
		{
			PicTipsBgType bgType = PicTipsBgType.HorizontalBottomLeft;
			Vector3 pos = new Vector3(-35f, 0f, 0f);
			// The id comes from the object's name, which SetBoxItemDrop set to the item id.
			UI_PicTips.ItemCommonTips(obj.transform.Find("icon").gameObject, int.Parse(obj.transform.name), 1, bgType, pos);
		}
		else
		{
			UI_PicTips.OffAllTips();
		}
	}

	/// <summary>
	/// Shows the count of item 50011; Update calls this every frame, so the label follows inventory
	/// changes without any event.
	/// </summary>
	private void SetFragmentCount()
	{
		int itemCount = ItemWrapper.GetItemCount(50011);
		UILabel countLabel = base.transform.Find("suipian/shuzi").GetComponent<UILabel>();
		countLabel.text = itemCount.ToString();
	}

	/// <summary>
	/// Describes two models, the chest from a prefab path and the character by model id, and passes
	/// them to CreateUI3DModel2 with the chest first.
	/// </summary>
	private void CreateNpc()
	{
		UICommon.UI3DData uI3DData = new UICommon.UI3DData();
		uI3DData.ModelID = 9;
		uI3DData.IsCharacter = true;
		uI3DData.WeaponID = -2;
		uI3DData.Pos = this.m_HeroPos.transform.position;
		uI3DData.Z = 80f;
		uI3DData.Rot = new Vector3(0f, 165f, 0f);
		uI3DData.IsLoop = true;
		uI3DData.name = "Role";
		uI3DData.ActionName = new List<string>();
		uI3DData.ActionName.Add("stand");
		UICommon.UI3DData uI3DData2 = new UICommon.UI3DData();
		uI3DData2.ModelID = 0;
		uI3DData2.IsCharacter = false;
		uI3DData2.ModelPath = "Prefabs/Cutscenes/TreasureChests/linghunbaoxiang";
		uI3DData2.Pos = base.transform.Find("pos2").position;
		uI3DData2.Z = 75f;
		uI3DData2.Rot = new Vector3(15f, 180f, 0f);
		uI3DData2.IsLoop = true;
		uI3DData2.name = "Box";
		uI3DData2.ActionName = new List<string>();
		uI3DData2.ActionName.Add("stand");
		this.m_ModelSourceList.Clear();
		this.m_ModelSourceList.Add(uI3DData2);
		this.m_ModelSourceList.Add(uI3DData);
		// Models load asynchronously; the callback stores the parent object and its "CameraMain"
		// camera and only then shows the first speech bubble.
		UICommon.CreateUI3DModel2(this.m_ModelSourceList, this, delegate(GameObject obj)
		{
			this.m_ModelParent = obj;
			this.m_3DCamera = this.m_ModelParent.transform.Find("CameraMain").GetComponent<Camera>();
			this.ShowRoleDialog();
		}, true);
	}

	/// <summary>
	/// Picks a random dialog of type 22; the int overload of Random.Range excludes its upper bound,
	/// so the index is between 0 and Count - 1.
	/// </summary>
	private string getDialogContent()
	{
		List<tbl_DialogInfo> dialogListByType = QuestWrapper.GetDialogListByType(22);
		int index = UnityEngine.Random.Range(0, dialogListByType.Count);
		return dialogListByType[index].Content;
	}

	/// <summary>
	/// Only one bubble exists at a time: any current bubble is destroyed before a fresh copy of the
	/// hidden m_DialogObj template is made under the same parent.
	/// </summary>
	private void ShowRoleDialog()
	{
		if (this.m_CurDialogObj != null)
		{
			UnityEngine.Object.Destroy(this.m_CurDialogObj);
			this.m_CurDialogObj = null;
		}
		this.m_CurDialogObj = (UnityEngine.Object.Instantiate(this.m_DialogObj) as GameObject);
		this.m_CurDialogObj.transform.parent = this.m_DialogObj.transform.parent;
		this.m_CurDialogObj.transform.localScale = new Vector3(1f, 1f, 1f);
		this.m_CurDialogObj.transform.localPosition = this.m_DialogObj.transform.localPosition;
		UILabel talkLabel = this.m_CurDialogObj.transform.Find("talk_lbl").GetComponent<UILabel>();
		talkLabel.color = Color.white;
		talkLabel.SetDimensions(315, 48);
		talkLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		talkLabel.alignment = NGUIText.Alignment.Left;
		talkLabel.text = this.getDialogContent();
		UISprite talkBg = this.m_CurDialogObj.transform.Find("talk_bg").GetComponent<UISprite>();
		talkBg.SetDimensions(350, 80);
		// Places the bubble to the left by its own width: with the 350 width just set, x becomes
		// -26 - 350 = -376.
		this.m_CurDialogObj.transform.localPosition = new Vector3(-26 - talkBg.width, 150f, 0f);
		UIManager.SetDepth(this.m_CurDialogObj);
		this.m_CurDialogObj.SetActive(true);
		this.SetDialogAutoHide();
	}

	/// <summary>
	/// For each child that has a UIWidget, queues a 3 second wait, a 0.5 second fade and then
	/// destruction of the whole bubble (the child's parent), so the bubble disappears after about
	/// 3.5 seconds unless a click replaces it first.
	/// </summary>
	private void SetDialogAutoHide()
	{
		for (int i = 0; i < this.m_CurDialogObj.transform.childCount; i++)
		{
			Transform sTrans = this.m_CurDialogObj.transform.GetChild(i);
			UIWidget widget = sTrans.GetComponent<UIWidget>();
			if (!(widget == null))
			{
				ActionCallback destroyBubble = new ActionCallback(delegate
				{
					UnityEngine.Object.Destroy(sTrans.transform.parent.gameObject);
				});
				ActionInterval wait = new ActionInterval(3f);
				ActionFadeOutNGUI fadeOut = new ActionFadeOutNGUI(0.5f, 1f);
				iAction.AddAction(sTrans.gameObject, new ActionSequence(new ActionBase[]
				{
					wait,
					fadeOut,
					destroyBubble
				}));
			}
		}
	}

	/// <summary>
	/// Dispatches every click registered in Awake by comparing the sender against the stored button
	/// objects.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj == this.m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			this.returnBack();
		}
		else if (obj == this.m_BtnDesc)
		{
			Debug.Log("m_BtnDesc");
			base.StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate
			{
				UIManager.GetGameIntroduction().InitData("UI_BoxShop");
			}, null));
		}
		else if (obj == this.m_BtnOne)
		{
			Debug.Log("m_BtnOne");
			// The recharge prompt appears only when all three ways to pay fail: no item 55027,
			// fewer diamonds than s_OneTimesCost and no free opening; for example, 0 items, 50
			// diamonds and no free opening gives the prompt.
			if (ItemWrapper.GetItemCount(55027) <= 0 && PlayerData.Diamond < UI_BoxShop.s_OneTimesCost && !UI_BoxShop.IsBoxShopPickFreeChest())
			{
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
				{
					UI_Recharge.SetReturnFlag(false);
					// The shop records itself as the last UI before destroying itself, so leaving
					// the recharge screen can return here.
					UIManager.AddLastUI<UI_BoxShop>();
					UIManager.DestroyBoxShop();
				});
			}
			else
			{
				// Type 4 with combo 0 is a single opening; the ten-open branch passes combo 1.
				this.PickChest(4, 0);
			}
		}
		else if (obj == this.m_BtnTen)
		{
			Debug.Log("m_BtnTen");
			if (PlayerData.Diamond < UI_BoxShop.s_TenTimesCost)
			{
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
				{
					UI_Recharge.SetReturnFlag(false);
					UIManager.AddLastUI<UI_BoxShop>();
					UIManager.DestroyBoxShop();
				});
			}
			else
			{
				this.PickChest(4, 1);
			}
		}
		else if (obj == this.m_BtnFragment)
		{
			Debug.Log("m_BtnFragment");
			base.StartCoroutine(UICommon.LoadUIRes(UI_BoxShopFragment.GetResName(), delegate
			{
				UI_BoxShopFragment boxShopFragment = UIManager.GetBoxShopFragment();
				UICommon.SetGameObjToCurtain(boxShopFragment.gameObject);
			}, null));
		}
		else if (obj == this.m_HeroPos)
		{
			Debug.Log("PlayerMode");
			this.ShowRoleDialog();
		}
	}

	private void returnBack()
	{
		UIManager.ReturnLastUI(this, null, true);
	}

	/// <summary>
	/// Re-registers the escape handler on every frame and refreshes the fragment count.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_BoxShop>(delegate
		{
			this.returnBack();
		});
		this.SetFragmentCount();
	}

	private List<int> toIdList(string strJson)
	{
		return GameJson.ToIDList(strJson);
	}

	/// <summary>
	/// Returns false the first time an id found in m_RewardHeroIdList is checked and removes one
	/// copy of it, so if the list holds an id once and a ten-opening rolls it twice, the first
	/// check returns false and the second returns true.
	/// </summary>
	private bool IsChangeToSprite(int heroId)
	{
		if (this.m_RewardHeroIdList.Contains(heroId))
		{
			this.m_RewardHeroIdList.Remove(heroId);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends the request on UIManager's coroutine host rather than on this component. On success it
	/// updates the free-opening state and items in PlayerData, fills m_RewardHeroIdList, then loads
	/// the result screen's resources and hands over the results.
	/// </summary>
	private void PickChest(int type, int combo)
	{
		HttpCmd httpCmd = HttpCmd.CmdPickChest(type, combo);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("PickChest:   type " + type + "  combo " + combo + ":" + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PubsChest pelvaTia_PubsChest = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
				if (pelvaTia_PubsChest.rt == (int)HttpResult.Success)
				{
					PlayerData.NextFreeTime = pelvaTia_PubsChest.NextFreeTime;
					PlayerData.FreeTimes = pelvaTia_PubsChest.FreeTimes;
					PlayerData.FlagValueEx = pelvaTia_PubsChest.FlagValueEx;
					PlayerData.UpdateItemChange(pelvaTia_PubsChest.ItemChange, strJson);
					this.m_RewardHeroIdList = this.toIdList(strJson);
					if (combo == 0)
					{
						// Each lotteryresult row stores the item id at index 1 and the count at
						// index 2; for ids strictly between 10000 and 20000 the value at index 4
						// is used as the count instead.
						int itemId = pelvaTia_PubsChest.lotteryresult[0][1];
						int itemCount = pelvaTia_PubsChest.lotteryresult[0][2];
						if (itemId > 10000 && itemId < 20000)
						{
							itemCount = pelvaTia_PubsChest.lotteryresult[0][4];
							List<string> resName;
							(resName = UI_PubsBg.GetResName()).AddRange(UI_PubsBackground.GetResName());
							base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
							{
								UIManager.GetPubsBg();
								// The result screen is created first, then the shop records itself
								// as the last UI and destroys itself, and the animation plays
								// last.
								UIManager.AddLastUI<UI_BoxShop>();
								UIManager.DestroyBoxShop();
								UI_PubsBg.PlayAnim(0, itemId, type, itemCount, this.IsChangeToSprite(itemId));
							}, null));
						}
						else if ((itemId > 30000 && itemId < 40000) || (itemId > 50000 && itemId < 60000))
						{
							List<string> resName2;
							(resName2 = UI_PubsBg.GetResName()).AddRange(UI_PubsBackground.GetResName());
							base.StartCoroutine(UICommon.LoadUIRes(resName2, delegate
							{
								UIManager.GetPubsBg();
								UIManager.AddLastUI<UI_BoxShop>();
								UIManager.DestroyBoxShop();
								UI_PubsBg.PlayAnim(1, itemId, type, itemCount, false);
							}, null));
						}
					}
					else
					{
						List<int> itemIdList = new List<int>();
						List<int> itemCountList = new List<int>();
						List<int> itemStarList = new List<int>();
						List<bool> heroIsChangeToSpriteList = new List<bool>();
						int[][] lotteryresult = pelvaTia_PubsChest.lotteryresult;
						// Builds parallel lists, one entry per result row, so index i of each list
						// describes the same reward; only ids between 10000 and 20000 go through
						// IsChangeToSprite.
						for (int i = 0; i < lotteryresult.Length; i++)
						{
							itemIdList.Add(lotteryresult[i][1]);
							itemCountList.Add(lotteryresult[i][2]);
							itemStarList.Add(lotteryresult[i][4]);
							if (itemIdList[i] > 10000 && itemIdList[i] < 20000)
							{
								heroIsChangeToSpriteList.Add(this.IsChangeToSprite(itemIdList[i]));
							}
							else
							{
								heroIsChangeToSpriteList.Add(false);
							}
						}
						List<string> resName3;
						(resName3 = UI_PubsBg.GetResName()).AddRange(UI_PubsTenPump.GetResName());
						base.StartCoroutine(UICommon.LoadUIRes(resName3, delegate
						{
							UIManager.GetPubsBg();
							UIManager.GetPubsTenPump().InitData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList, type, false);
							UIManager.AddLastUI<UI_BoxShop>();
							UIManager.DestroyBoxShop();
						}, null));
					}
				}
				else
				{
					Debug.Log(pelvaTia_PubsChest.err);
				}
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// A free opening is available when NextFreeTime has at least three entries and its third entry
	/// is at or before PlayerData.SystemTime; a null or shorter array means no free opening.
	/// </summary>
	public static bool IsBoxShopPickFreeChest()
	{
		return PlayerData.NextFreeTime != null && PlayerData.NextFreeTime.Length >= 3 && PlayerData.NextFreeTime[2] <= PlayerData.SystemTime;
	}
}
