/*
 * Runs a screen for swapping the badges in one of a hero's badge sets (m_curIndex). The screen has
 * a row of hero slots above a paged bag grid of 24 cells per page, laid out 8 to a row. InitData
 * must follow Awake: it builds the slot row, loads the equipped badges, merges them into the bag
 * list, sorts it and draws page 0. Clicks and drags become equip, unequip or one-key requests
 * through HttpBase. Each success callback writes SkillWrapper, refreshes m_curHero, updates
 * m_HeroBadgeList and redraws the touched slot and bag cells and the Upanishads panel. Equipped
 * badges stay in the bag list, and whether a badge is equipped is decided only by reference
 * membership in m_HeroBadgeList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every child is reached through fixed transform.Find paths. The prefab named in GetResName must
/// contain each of them, or the GetComponent calls that follow fail.
/// </summary>
public class UI_ChangeBadge : MonoBehaviour
{
	/// <summary>
	/// The same list is used to load the prefab and, in OnDestroy, to release it.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string> { "Badge/UI_ChangeBadge"
 };
	}

	private void OnDestroy()
	{
		// Unregisters from UIManager before the prefab asset is released.
		UIManager.RemoveDict<UI_ChangeBadge>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor> { transform.Find("tag").GetComponent<UIAnchor>(), transform.Find("back").GetComponent<UIAnchor>() }, gameObject, null, true);
		UIManager.CreateUIBg(-1, gameObject, 1f);
		m_BtnBack = transform.Find("back/back_btn").gameObject;
		// All buttons share BtnClick, which tells them apart by comparing the sender against these
		// fields, so each field is assigned before its listener can fire.
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		m_BtnUpanishads = transform.Find("aylb_btn/btn1").gameObject;
		UIEventListener.Get(m_BtnUpanishads).onClick = BtnClick;
		m_BtnOneKeyOff = transform.Find("btn/kjxz_w").gameObject;
		UIEventListener.Get(m_BtnOneKeyOff).onClick = BtnClick;
		m_BtnOneKeyOn = transform.Find("btn/btn4").gameObject;
		UIEventListener.Get(m_BtnOneKeyOn).onClick = BtnClick;
		m_BtnLeft = transform.Find("arr_z").gameObject;
		UIEventListener.Get(m_BtnLeft).onClick = BtnClick;
		// Paging starts at page 0, so there is nothing to the left yet.
		m_BtnLeft.SetActive(false);
		m_BtnRight = transform.Find("arr_r").gameObject;
		UIEventListener.Get(m_BtnRight).onClick = BtnClick;
		m_BtnChoose = transform.Find("xialacaidan/anniu/xialaanniu").gameObject;
		UIEventListener.Get(m_BtnChoose).onClick = BtnClick;
		// The drop-down gets its own UIPanel so that Start can raise its depth one above this
		// panel and draw it over the bag cells.
		transform.Find("xialacaidan").gameObject.AddComponent<UIPanel>();
		// The bag cell template gets a 70x70 collider only when it lacks one. Every cell copied in
		// InitBadgeBag inherits it and can then receive clicks and drags.
		if (transform.Find("item/icon").gameObject.GetComponent<BoxCollider>() == null)
		{
			BoxCollider boxCollider = transform.Find("item/icon").gameObject.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(70f, 70f, 1f);
		}
		InitSortChoose();
		// Slot copies made in CreateHeroBadgeObj inherit this collider.
		transform.Find("zhuangbeiwenzhang/icon").gameObject.AddComponent<BoxCollider>().size = new Vector3(70f, 70f, 1f);
		// tishi1 is only turned back on by InitData when the bag list is empty.
		m_Tip = transform.Find("tishi1").gameObject;
		m_Tip.SetActive(false);
	}

	/// <summary>
	/// Builds three sort options from one template. The second and third are copies shifted down by
	/// offset and 2*offset, where offset is the vertical gap between the template and the pos1
	/// marker. For example, template y 0 and pos1 y -40 give items at 0, -40 and -80. Position i in
	/// m_BtnSortChoose matches ChooseLbl[i] and the sort mode i read by SortBadges.
	/// </summary>
	private void InitSortChoose()
	{
		GameObject firstItem = transform.Find("xialacaidan/tiao/xuanze").gameObject;
		m_BtnSortChoose.Add(firstItem);
		float offset = transform.Find("xialacaidan/tiao/pos1").localPosition.y - firstItem.transform.localPosition.y;
		GameObject secondItem = NGuiHelper.CopyObj(firstItem, "xuanze1");
		secondItem.transform.localPosition = firstItem.transform.localPosition + new Vector3(0f, offset, 0f);
		m_BtnSortChoose.Add(secondItem);
		GameObject thirdItem = NGuiHelper.CopyObj(firstItem, "xuanze2");
		thirdItem.transform.localPosition = firstItem.transform.localPosition + new Vector3(0f, 2f * offset, 0f);
		m_BtnSortChoose.Add(thirdItem);
		for (int i = 0; i < m_BtnSortChoose.Count; i++)
		{
			UILabel sortLabel = m_BtnSortChoose[i].transform.Find("xunzhong").GetComponent<UILabel>();
			sortLabel.text = ChooseLbl[i];
			// The clickable part is the moren child; the last branch of BtnClick matches it by
			// reference.
			UIEventListener.Get(m_BtnSortChoose[i].transform.Find("moren").gameObject).onClick = BtnClick;
		}
		// Must run after m_BtnSortChoose is filled, because SetSortChooseShow indexes it with
		// m_ShowIndex.
		SetSortChooseShow(false);
	}

	/// <summary>
	/// m_isShow records the open state so the drop-down button can toggle it. The two arrow sprites
	/// always show opposite states. The highlight is cleared on every option and then set on
	/// m_ShowIndex only.
	/// </summary>
	private void SetSortChooseShow(bool isShow)
	{
		m_isShow = isShow;
		transform.Find("xialacaidan/tiao").gameObject.SetActive(isShow);
		transform.Find("xialacaidan/anniu/sanjiaoxia").gameObject.SetActive(isShow);
		transform.Find("xialacaidan/anniu/sanjiaoshang").gameObject.SetActive(!isShow);
		for (int i = 0; i < m_BtnSortChoose.Count; i++)
		{
			m_BtnSortChoose[i].transform.Find("xuanzhong").gameObject.SetActive(false);
		}
		m_BtnSortChoose[m_ShowIndex].transform.Find("xuanzhong").gameObject.SetActive(true);
	}

	/// <summary>
	/// Creates 4 + 2*m_curIndex slot copies, that is 4, 6 or 8 for set index 0, 1 or 2. Spacing is
	/// the template-to-pos1 gap times (4 - m_curIndex)/2, so a 100 gap gives spacing 200, 150 and
	/// 100. Each copy gets click, press and drag handlers, plus an unlock label when the player
	/// level is below its GameConfig.BadgeUnlock entry.
	/// </summary>
	private void CreateHeroBadgeObj()
	{
		GameObject BadgeItem = transform.Find("zhuangbeiwenzhang/icon").gameObject;
		BadgeItem.SetActive(false);
		float width = (transform.Find("zhuangbeiwenzhang/pos1").localPosition.x - BadgeItem.transform.localPosition.x) * (4 - m_curIndex) / 2f;
		for (int j = 0; j < 4 + 2 * m_curIndex; j++)
		{
			GameObject obj = NGuiHelper.CopyObj(BadgeItem, "Badge" + j);
			obj.transform.localPosition = BadgeItem.transform.localPosition + new Vector3(width * j, 0f, 0f);
			UIEventListener.Get(obj).onClick = BtnClick;
			UIEventListener.Get(obj).onPress = OnPress2;
			m_HeroBadgeObj.Add(obj);
			// The back child is moved to the slot's parent and renamed bg{j}. It therefore stays
			// in place while the slot is dragged, and GetNearestPos2 and the drop test read these
			// bg objects as the fixed slot positions.
			GameObject back = obj.transform.Find("back").gameObject;
			back.transform.parent = obj.transform.parent;
			back.name = "bg" + j;
			// A per-iteration copy of j, so each drop closure keeps its own slot number.
			int index = j;
			NGuiHelper.SetDragItem(obj, delegate(GameObject dragObj)
			{
				UI_PicTips.OffAllTips();
			}, delegate(GameObject dragObj)
			{
				Debug.Log(dragObj.transform.localPosition);
			}, delegate(GameObject dragObj)
			{
				// A drop counts as landing on the row only when it is within 30 units vertically
				// of bg0 and GetNearestPos2 finds a bg within 30 horizontally. Any other drop is
				// treated as dragging the badge off the hero.
				int nearestPos = GetNearestPos2(dragObj.transform.localPosition.x);
				if (Mathf.Abs((int)(m_HeroBadgeObj[0].transform.parent.Find("bg0").localPosition.y - dragObj.transform.localPosition.y)) < 30 && nearestPos >= 0)
				{
					// Dropped back on its own slot, so the slot object just returns to its home
					// position.
					if (nearestPos == index)
					{
						obj.transform.localPosition = BadgeItem.transform.localPosition + new Vector3(width * index, 0f, 0f);
						obj.SetActive(true);
					}
					else
					{
						// The target slot is still locked for the player's level, so the drop
						// shows the required level and is undone.
						if (nearestPos >= 0 && PlayerData.GetPlayerLv() < GameConfig.BadgeUnlock[m_curIndex][nearestPos])
						{
							UI_Tips.MessageHint(null, GameConfig.BadgeUnlock[m_curIndex][nearestPos] + GameData.GetLocalText("UI_HeroBadgeInfo", "unlock2"));
							obj.transform.localPosition = BadgeItem.transform.localPosition + new Vector3(width * index, 0f, 0f);
							obj.SetActive(true);
						}
						else if (nearestPos >= 0)
						{
							// Builds the full lineup for a one-key request with the two slots
							// swapped. Other slots keep their badge only when it exists and is
							// unlocked, and 0 marks an empty slot. For example, slots [A, B, null,
							// C] with slot 0 dropped on 2 send [0, B, A, C] as indexes.
							List<NTM_Badge> heroBadges = new List<NTM_Badge>(m_HeroBadgeList);
							List<int> badgeIndexes = new List<int>();
							for (int k = 0; k < heroBadges.Count; k++)
							{
								if (k == index)
								{
									if (heroBadges[nearestPos] != null)
									{
										badgeIndexes.Add(heroBadges[nearestPos].index);
									}
									else
									{
										badgeIndexes.Add(0);
									}
								}
								else if (k == nearestPos)
								{
									if (heroBadges[index] != null)
									{
										badgeIndexes.Add(heroBadges[index].index);
									}
									else
									{
										badgeIndexes.Add(0);
									}
								}
								else if (heroBadges[k] != null && PlayerData.GetPlayerLv() >= GameConfig.BadgeUnlock[m_curIndex][k])
								{
									badgeIndexes.Add(heroBadges[k].index);
								}
								else
								{
									badgeIndexes.Add(0);
								}
							}
							// OneKeyUpBack has already redrawn the slot contents, so the dragged
							// object only needs to return home.
							OneKeyUpBadge(badgeIndexes.ToArray(), delegate
							{
								obj.transform.localPosition = BadgeItem.transform.localPosition + new Vector3(width * index, 0f, 0f);
								obj.SetActive(true);
							});
						}
					}
				}
				else
				{
					// OnPress2 disables dragging for empty slots, so this return only guards the
					// m_HeroBadgeList read inside the callback.
					if (m_HeroBadgeList[index] == null)
					{
						return;
					}
					// The slot object is hidden while the unequip request is pending, and shown
					// again at its home position inside the success callback.
					UnequipBadge(index, delegate
					{
						// The badge index is read before the entry is nulled. Its bag position is
						// the last match in m_BagBadgeList and defaults to 0.
						int badgeIndex = m_HeroBadgeList[index].index;
						int bagPos = 0;
						for (int l = 0; l < m_BagBadgeList.Count; l++)
						{
							if (m_BagBadgeList[l].index == badgeIndex)
							{
								bagPos = l;
							}
						}
						m_HeroBadgeList[index] = null;
						SetBadgeObj(m_HeroBadgeObj[index], null);
						// page is 1-based while m_CurPage is 0-based. For example, bagPos 30 gives
						// page 2, so the bag cell is redrawn only when m_CurPage is 1.
						int page = bagPos / 24 + 1;
						if (page == m_CurPage + 1)
						{
							SetBagBadgeObj(m_BagBadgeObj[GetIndexInBag(m_BagBadgeList[bagPos])], m_BagBadgeList[bagPos]);
						}
						SetUpanishadsInfo();
						obj.transform.localPosition = BadgeItem.transform.localPosition + new Vector3(width * index, 0f, 0f);
						obj.SetActive(true);
					});
					obj.SetActive(false);
				}
			});
			// Keeps the slot above this panel's widgets so it stays visible while dragged.
			obj.GetComponent<UIWidget>().depth = transform.GetComponent<UIPanel>().depth + 1;
			// A locked slot shows "Lv" plus the required level and the localized unlock text; an
			// unlocked slot hides the label.
			if (HeroWrapper.Player.level < GameConfig.BadgeUnlock[m_curIndex][j])
			{
				obj.transform.Find("tishi_lbl").GetComponent<UILabel>().text = "Lv" + GameConfig.BadgeUnlock[m_curIndex][j] + GameData.GetLocalText("UI_HeroBadgeInfo", "unlock");
			}
			else
			{
				obj.transform.Find("tishi_lbl").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Order matters here. CreateHeroBadgeObj needs m_curIndex. InitBadgeHero must set
	/// m_HeroBadgeList before the bag is drawn, because SetBagBadgeObj reads it for the in-use
	/// mask. The slot marker objects are made last, from the positions the slots already have.
	/// </summary>
	public void InitData(NTM_Hero hero, int index)
	{
		m_curHero = hero;
		m_curIndex = index;
		CreateHeroBadgeObj();
		UISprite heroIcon = transform.Find("dangqianwenzhang/tubiao/hero_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(heroIcon, hero.id, string.Empty, false, false);
		UISprite frame = transform.Find("dangqianwenzhang/tubiao/hero_frame").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(frame, hero.Rare);
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_curHero.id);
		// Collects the hero's Upanishads entries up to the first non-positive id; entries after
		// that are ignored.
		for (int i = 0; i < heroInfo.UpanishadsID.Length; i++)
		{
			if (heroInfo.UpanishadsID[i] > 0)
			{
				tbl_BadgeUpanishadsInfo upanishadsInfo = GameData.GetUpanishadsInfo(heroInfo.UpanishadsID[i]);
				m_HeroUpanishads.Add(upanishadsInfo);
				continue;
			}
			break;
		}
		List<NTM_Badge> list = new List<NTM_Badge>();
		// Badge is indexed by m_curIndex + 1, the 1-based set number also sent to the server. If
		// the array is null, the list stays empty and every slot is drawn empty.
		if (m_curHero.Badge[m_curIndex + 1] != null)
		{
			for (int j = 0; j < m_curHero.Badge[m_curIndex + 1].Length; j++)
			{
				NTM_Badge badgeByIndex = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[m_curIndex + 1][j]);
				list.Add(badgeByIndex);
			}
		}
		InitBadgeHero(list);
		// Equipped badges are appended to the bag list as the same object references. This is what
		// lets Contains on m_HeroBadgeList mark them as in use in the bag.
		List<NTM_Badge> badgesInBag = SkillWrapper.GetBadgesInBag();
		for (int k = 0; k < list.Count; k++)
		{
			if (list[k] != null)
			{
				badgesInBag.Add(list[k]);
			}
		}
		m_BagBadgeList = badgesInBag;
		m_BagBadgeList.Sort(SortBadges);
		// Ceiling division by 24: 25 badges give 2 pages, 24 give 1, 0 give 0.
		m_MaxPage = ((m_BagBadgeList.Count % 24 != 0) ? (m_BagBadgeList.Count / 24 + 1) : (m_BagBadgeList.Count / 24));
		if (m_MaxPage <= 1)
		{
			m_BtnRight.SetActive(false);
		}
		if (m_BagBadgeList.Count == 0)
		{
			m_Tip.SetActive(true);
		}
		else
		{
			m_Tip.SetActive(false);
		}
		InitBadgeBag(GetCurPagebadges(m_CurPage));
		// Creates one invisible marker per slot, placed at the slot's position and then reparented
		// under item. Unity's parent setter keeps the world position, so the marker's
		// localPosition ends up in the bag cells' space. This lets GetNearestPos compare a dragged
		// cell's x directly.
		for (int l = 0; l < m_HeroBadgeObj.Count; l++)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = l.ToString();
			gameObject.transform.parent = m_HeroBadgeObj[l].transform.parent;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = m_HeroBadgeObj[l].transform.localPosition;
			gameObject.transform.parent = transform.Find("item");
			m_HeroBadgePosList.Add(gameObject);
		}
	}

	/// <summary>
	/// Returns a copy of one page: 24 badges for each page before the last, and the remainder on
	/// the last. With 30 badges and m_MaxPage 2, page 0 holds indexes 0 to 23 and page 1 holds 24
	/// to 29.
	/// </summary>
	private List<NTM_Badge> GetCurPagebadges(int page)
	{
		List<NTM_Badge> result = new List<NTM_Badge>();
		if (page < m_MaxPage - 1)
		{
			result = new List<NTM_Badge>(m_BagBadgeList.GetRange(page * 24, 24));
		}
		else
		{
			result = new List<NTM_Badge>(m_BagBadgeList.GetRange(page * 24, m_BagBadgeList.Count - 24 * page));
		}
		return result;
	}

	/// <summary>
	/// Destroys the previous page's cells and copies the template for each badge. Cell j sits at
	/// column j % 8 and row j / 8, using the pos1 and pos2 gaps; for example, j = 10 lands at
	/// column 2, row 1.
	/// </summary>
	private void InitBadgeBag(List<NTM_Badge> badges)
	{
		for (int i = 0; i < m_BagBadgeObj.Count; i++)
		{
			UnityEngine.Object.Destroy(m_BagBadgeObj[i]);
		}
		m_BagBadgeObj.Clear();
		GameObject m_BadgeItem = transform.Find("item/icon").gameObject;
		m_BadgeItem.SetActive(false);
		float width = transform.Find("item/pos1").localPosition.x - m_BadgeItem.transform.localPosition.x;
		float height = transform.Find("item/pos2").localPosition.y - m_BadgeItem.transform.localPosition.y;
		for (int j = 0; j < badges.Count; j++)
		{
			GameObject obj = NGuiHelper.CopyObj(m_BadgeItem, "Badge" + j);
			obj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (j % 8), height * (j / 8), 0f);
			SetBagBadgeObj(obj, badges[j]);
			UIEventListener.Get(obj).onPress = OnPress;
			NGuiHelper.SetDragItem(obj, delegate(GameObject dragObj)
			{
				UI_PicTips.OffAllTips();
			}, delegate(GameObject dragObj)
			{
				Debug.Log(dragObj.transform.localPosition);
			}, delegate(GameObject dragObj)
			{
				// Only drops within 50 units vertically of the slot markers are tried as
				// placements; any other drop puts the cell back in its grid position.
				if (Mathf.Abs((int)(m_HeroBadgePosList[0].transform.localPosition.y - dragObj.transform.localPosition.y)) < 50)
				{
					int nearestPos = GetNearestPos(dragObj.transform.localPosition.x);
					Debug.Log("放置" + nearestPos + "号位");
					int indexobj = 0;
					// Finds the cell's index on the page by reference. Its bag list index is then
					// indexobj + 24 * m_CurPage.
					for (int m = 0; m < m_BagBadgeObj.Count; m++)
					{
						if (dragObj == m_BagBadgeObj[m])
						{
							indexobj = m;
						}
					}
					if (nearestPos >= 0 && PlayerData.GetPlayerLv() < GameConfig.BadgeUnlock[m_curIndex][nearestPos])
					{
						UI_Tips.MessageHint(null, GameConfig.BadgeUnlock[m_curIndex][nearestPos] + GameData.GetLocalText("UI_HeroBadgeInfo", "unlock2"));
						dragObj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (indexobj % 8), height * (indexobj / 8), 0f);
					}
					else if (nearestPos >= 0)
					{
						// The candidate lineup replaces the target slot's badge with the dragged
						// one. The badge being replaced therefore takes no part in the duplicate
						// check below.
						List<NTM_Badge> heroBadges = new List<NTM_Badge>(m_HeroBadgeList);
						List<NTM_Badge> newBadges = new List<NTM_Badge>();
						for (int n = 0; n < heroBadges.Count; n++)
						{
							if (n == nearestPos)
							{
								newBadges.Add(m_BagBadgeList[indexobj + 24 * m_CurPage]);
							}
							else
							{
								newBadges.Add(heroBadges[n]);
							}
						}
						if (!IsCanUpOneKey(newBadges).m_IsCanUp)
						{
							// A clash on Display1 value 12 shows cantup1; any other clash shows
							// cantup2.
							if (IsCanUpOneKey(newBadges).m_Display == 12)
							{
								UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroBadgeInfo", "cantup1"));
							}
							else
							{
								UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroBadgeInfo", "cantup2"));
							}
							dragObj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (indexobj % 8), height * (indexobj / 8), 0f);
						}
						else
						{
							// Locked or empty slots are sent as 0, so the request only asks for
							// unlocked positions.
							List<int> badgeIndexes = new List<int>();
							for (int s = 0; s < newBadges.Count; s++)
							{
								if (newBadges[s] != null && PlayerData.GetPlayerLv() >= GameConfig.BadgeUnlock[m_curIndex][s])
								{
									badgeIndexes.Add(newBadges[s].index);
								}
								else
								{
									badgeIndexes.Add(0);
								}
							}
							// OneKeyUpBack has already redrawn the cell with its in-use mask, so
							// the cell only needs to go back to its grid position.
							OneKeyUpBadge(badgeIndexes.ToArray(), delegate
							{
								dragObj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (indexobj % 8), height * (indexobj / 8), 0f);
							});
						}
					}
					else
					{
						dragObj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (indexobj % 8), height * (indexobj / 8), 0f);
					}
				}
				else
				{
					int bagPos = 0;
					for (int m = 0; m < m_BagBadgeObj.Count; m++)
					{
						if (dragObj == m_BagBadgeObj[m])
						{
							bagPos = m;
						}
					}
					dragObj.transform.localPosition = m_BadgeItem.transform.localPosition + new Vector3(width * (bagPos % 8), height * (bagPos / 8), 0f);
				}
			});
			obj.GetComponent<UIWidget>().depth = transform.GetComponent<UIPanel>().depth + 1;
			// A click toggles the badge. If it is equipped, it is unequipped from the slot that
			// holds it; otherwise it goes into the first empty slot, after a full-lineup check and
			// a duplicate check.
			UIEventListener.Get(obj).onClick = delegate
			{
				for (int k = 0; k < m_BagBadgeObj.Count; k++)
				{
					if (obj == m_BagBadgeObj[k])
					{
						Debug.Log("m_BagBadgeObj:" + k);
						int index = k + m_CurPage * 24;
						if (m_HeroBadgeList.Contains(m_BagBadgeList[index]))
						{
							int pos = m_HeroBadgeList.IndexOf(m_BagBadgeList[index]);
							UnequipBadge(pos, delegate
							{
								m_HeroBadgeList[pos] = null;
								SetBadgeObj(m_HeroBadgeObj[pos], null);
								SetBagBadgeObj(m_BagBadgeObj[k], m_BagBadgeList[index]);
								SetUpanishadsInfo();
							});
						}
						else
						{
							int pos = -1;
							for (int slot = 0; slot < m_HeroBadgeList.Count; slot++)
							{
								if (m_HeroBadgeList[slot] == null)
								{
									pos = slot;
									break;
								}
							}
							if (pos < 0)
							{
								UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeBadge", "full"));
							}
							else if (!IsCanUp(m_BagBadgeList[index]).m_IsCanUp)
							{
								if (IsCanUp(m_BagBadgeList[index]).m_Display == 12)
								{
									UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroBadgeInfo", "cantup1"));
								}
								else
								{
									UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroBadgeInfo", "cantup2"));
								}
							}
							else
							{
								// EquipBadge also checks the slot's unlock level. If the slot is
								// locked, it shows a hint and returns without calling back.
								EquipBadge(m_BagBadgeList[index].index, pos, delegate
								{
									m_HeroBadgeList[pos] = m_BagBadgeList[index];
									SetBadgeObj(m_HeroBadgeObj[pos], m_BagBadgeList[index]);
									SetBagBadgeObj(m_BagBadgeObj[k], m_BagBadgeList[index]);
									SetUpanishadsInfo();
								});
							}
						}
						// Stops after the first matching cell.
						break;
					}
				}
			};
			m_BagBadgeObj.Add(obj);
		}
	}

	/// <summary>
	/// Collects Display1 from every non-null badge and reports the first pair of equal values. For
	/// example, values [5, 7, 5] return m_Display 5 and m_IsCanUp false. An empty or all-null list
	/// is allowed, with m_Display 0.
	/// </summary>
	public Display IsCanUpOneKey(List<NTM_Badge> badges)
	{
		Display result = default(Display);
		List<int> list = new List<int>();
		for (int i = 0; i < badges.Count; i++)
		{
			if (badges[i] == null)
			{
				continue;
			}
			tbl_BadgeInfo badgeInfo = GameData.FindBadgeInfo(badges[i].id);
			list.Add(badgeInfo.Display1);
		}
		for (int j = 0; j < list.Count; j++)
		{
			int num = list[j];
			for (int k = j + 1; k < list.Count; k++)
			{
				if (num == list[k])
				{
					result.m_Display = num;
					result.m_IsCanUp = false;
					return result;
				}
			}
		}
		result.m_Display = 0;
		result.m_IsCanUp = true;
		return result;
	}

	/// <summary>
	/// Checks one badge's Display1 against every equipped badge. The click path only calls it for
	/// badges that are not equipped, so a badge is never compared with itself.
	/// </summary>
	public Display IsCanUp(NTM_Badge badge)
	{
		Display result = default(Display);
		tbl_BadgeInfo badgeInfo = GameData.FindBadgeInfo(badge.id);
		for (int i = 0; i < m_HeroBadgeList.Count; i++)
		{
			if (m_HeroBadgeList[i] != null)
			{
				tbl_BadgeInfo otherInfo = GameData.FindBadgeInfo(m_HeroBadgeList[i].id);
				if (otherInfo.Display1 == badgeInfo.Display1)
				{
					result.m_Display = badgeInfo.Display1;
					result.m_IsCanUp = false;
					return result;
				}
			}
		}
		result.m_Display = 0;
		result.m_IsCanUp = true;
		return result;
	}

	/// <summary>
	/// Shifts an object by the drop offset, except for a bag cell whose badge is currently
	/// equipped.
	/// </summary>
	private void ondrop(GameObject go, Vector2 target)
	{
		Debug.Log(target);
		for (int i = 0; i < m_BagBadgeObj.Count; i++)
		{
			if (go == m_BagBadgeObj[i])
			{
				Debug.Log("m_BagBadgeObj:" + i);
				int index = i + m_CurPage * 24;
				if (m_HeroBadgeList.Contains(m_BagBadgeList[index]))
				{
					return;
				}
			}
		}
		go.transform.localPosition += new Vector3(target.x, target.y, 0f);
	}

	/// <summary>
	/// Orders two ints ascending, returning 1, -1 or 0.
	/// </summary>
	private int sortpos(int a, int b)
	{
		if (a > b)
		{
			return 1;
		}
		if (a < b)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Returns the slot marker whose truncated horizontal distance is smallest and at most 40, or
	/// -1 when none qualifies. Because the test is &lt;=, ties go to the later slot. For example,
	/// markers at 0, 100 and 200 with x 130 give distances 130, 30 and 70, so the result is 1.
	/// Needs at least one marker.
	/// </summary>
	private int GetNearestPos(float x)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_HeroBadgePosList.Count; i++)
		{
			list.Add(Mathf.Abs((int)(x - m_HeroBadgePosList[i].transform.localPosition.x)));
		}
		int result = -1;
		int min = list[0];
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j] <= min && list[j] <= 40)
			{
				min = list[j];
				result = j;
			}
		}
		return result;
	}

	/// <summary>
	/// Same search as GetNearestPos, but against the fixed bg{i} objects in the slots' own space
	/// and with a 30 unit limit.
	/// </summary>
	private int GetNearestPos2(float x)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < m_HeroBadgeObj.Count; i++)
		{
			int diff = (int)(x - m_HeroBadgeObj[i].transform.parent.Find("bg" + i).localPosition.x);
			list.Add(Mathf.Abs(diff));
		}
		int result = -1;
		int min = list[0];
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j] <= min && list[j] <= 30)
			{
				min = list[j];
				result = j;
			}
		}
		return result;
	}

	/// <summary>
	/// Sends a full per-slot lineup of badge indexes in one request. On success it applies item
	/// changes, lets OneKeyUpBack rewrite the slots and bag cells, shows a hint and runs CallBack.
	/// A transport failure or a nonzero rt is only logged.
	/// </summary>
	private void OneKeyUpBadge(int[] badges, System.Action CallBack = null)
	{
		// Fetches the hero again by id so the request carries the index HeroWrapper currently
		// holds.
		NTM_Hero heroByID = HeroWrapper.GetHeroByID(m_curHero.id);
		HttpCmd cmd = HttpCmd.CmdOneKeyEquipBadgeUpDown(heroByID.index, m_curIndex + 1, badges);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("OneKeyUpBadge: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(response.ItemChange, strJson);
					OneKeyUpBack(badges);
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeBadge", "changesuccesss"));
					if (CallBack != null)
					{
						CallBack();
					}
				}
				else
				{
					Debug.Log(response.err);
				}
			}
		}));
	}

	/// <summary>
	/// When a slot is pressed, dragging is disabled if the slot is empty and enabled otherwise. On
	/// release, any open tips are closed.
	/// </summary>
	private void OnPress2(GameObject obj, bool state)
	{
		if (state)
		{
			for (int i = 0; i < m_HeroBadgeObj.Count; i++)
			{
				if (obj == m_HeroBadgeObj[i] && m_HeroBadgeList[i] == null)
				{
					NGuiHelper.DisableDragItem(obj);
					return;
				}
			}
			NGuiHelper.EnableDragItem(obj);
		}
		else
		{
			Debug.Log("pressover");
			UI_PicTips.OffAllTips();
		}
	}

	/// <summary>
	/// When a bag cell is pressed, dragging is disabled for equipped badges, so only free badges
	/// can be dragged onto the row. On release, tips are closed and any m_moveBadge is destroyed.
	/// </summary>
	private void OnPress(GameObject obj, bool state)
	{
		if (state)
		{
			for (int i = 0; i < m_BagBadgeObj.Count; i++)
			{
				if (obj == m_BagBadgeObj[i])
				{
					Debug.Log("m_BagBadgeObj:" + i);
					int index = i + m_CurPage * 24;
					if (m_HeroBadgeList.Contains(m_BagBadgeList[index]))
					{
						NGuiHelper.DisableDragItem(obj);
						return;
					}
				}
			}
			NGuiHelper.EnableDragItem(obj);
		}
		else
		{
			Debug.Log("pressover");
			UI_PicTips.OffAllTips();
			if (m_moveBadge != null)
			{
				UnityEngine.Object.Destroy(m_moveBadge);
				m_moveBadge = null;
			}
		}
	}

	/// <summary>
	/// Works in two passes. The first clears every slot in SkillWrapper and locally, redrawing the
	/// bag cells of badges that were equipped so their in-use mask goes away. The second writes the
	/// new indexes and fills the slots, so a badge moving between slots is removed before it is
	/// placed. SetBagBadgeObj in the second pass then sees it in m_HeroBadgeList and shows the
	/// mask.
	/// </summary>
	public void OneKeyUpBack(int[] badges)
	{
		m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
		UI_HeroBadgeInfo.m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
		for (int i = 0; i < badges.Length; i++)
		{
			SkillWrapper.SetHeroBadgesByID(m_curHero.id, m_curIndex + 1, i, 0);
			if (m_HeroBadgeList[i] == null)
			{
				continue;
			}
			int index = m_HeroBadgeList[i].index;
			int bagPos = 0;
			for (int j = 0; j < m_BagBadgeList.Count; j++)
			{
				if (m_BagBadgeList[j].index == index)
				{
					bagPos = j;
				}
			}
			m_HeroBadgeList[i] = null;
			SetBadgeObj(m_HeroBadgeObj[i], null);
			int page = bagPos / 24 + 1;
			if (page == m_CurPage + 1)
			{
				SetBagBadgeObj(m_BagBadgeObj[GetIndexInBag(m_BagBadgeList[bagPos])], m_BagBadgeList[bagPos]);
			}
		}
		for (int i = 0; i < badges.Length; i++)
		{
			SkillWrapper.SetHeroBadgesByID(m_curHero.id, m_curIndex + 1, i, badges[i]);
			int badgeIndex = badges[i];
			int newPos = 0;
			for (int k = 0; k < m_BagBadgeList.Count; k++)
			{
				if (m_BagBadgeList[k].index == badgeIndex)
				{
					newPos = k;
				}
			}
			// Index 0 leaves the slot empty. The search above finds nothing for it, and newPos is
			// not used.
			if (badges[i] <= 0)
			{
				continue;
			}
			// Stores the bag list's own reference, so Contains checks in SetBagBadgeObj, OnPress
			// and the click handler match it.
			m_HeroBadgeList[i] = m_BagBadgeList[newPos];
			SetBadgeObj(m_HeroBadgeObj[i], m_HeroBadgeList[i]);
			int newPage = newPos / 24 + 1;
			if (newPage == m_CurPage + 1)
			{
				SetBagBadgeObj(m_BagBadgeObj[GetIndexInBag(m_BagBadgeList[newPos])], m_BagBadgeList[newPos]);
			}
		}
		SetUpanishadsInfo();
	}

	/// <summary>
	/// Rebuilds the Upanishads panel from m_curHero.Badge, so callers refresh m_curHero before
	/// calling it. If SkillWrapper reports an active entry, its name is coloured by the returned
	/// value, its look ids supply the icons and flag 123 is set with its id. Otherwise the
	/// NoActiveUpanishads text appears, with LookID[1] of each equipped badge as the icons. sxm1
	/// shows only when there are no icons.
	/// </summary>
	private void SetUpanishadsInfo()
	{
		for (int i = 0; i < m_UpanishadsBadgeObj.Count; i++)
		{
			UnityEngine.Object.Destroy(m_UpanishadsBadgeObj[i]);
		}
		tbl_BadgeUpanishadsInfo pActiveUpanishadsInfo = null;
		// pActiveUpanishadsInfo receives the active entry through ref, or stays null when none is
		// active.
		int heroActiveUnpanishads = SkillWrapper.GetHeroActiveUnpanishads(m_curHero.Badge[m_curIndex + 1], m_HeroUpanishads, ref pActiveUpanishadsInfo);
		UILabel upanishadsLabel = transform.Find("dangqianwenzhang/sxm0").GetComponent<UILabel>();
		GameObject gameObject = transform.Find("dangqianwenzhang/wenzhang/xiaotubiao").gameObject;
		gameObject.SetActive(false);
		List<int> list = new List<int>();
		if (pActiveUpanishadsInfo != null)
		{
			upanishadsLabel.text = NGuiHelper.SetLabelRareColor2(pActiveUpanishadsInfo.UpanishadsName, heroActiveUnpanishads);
			list = SkillWrapper.GetUpanishadsBadgeLookIDs(pActiveUpanishadsInfo, true);
			PlayerData.SetFlagByKeyAndId(123, pActiveUpanishadsInfo.UpanishadsID);
		}
		else
		{
			upanishadsLabel.text = GameData.GetLocalText("UI_HeroBadgeInfo", "NoActiveUpanishads");
			for (int i = 0; m_curHero.Badge[m_curIndex + 1] != null && i < m_curHero.Badge[m_curIndex + 1].Length; i++)
			{
				if (m_curHero.Badge[m_curIndex + 1][i] > 0)
				{
					NTM_Badge badgeByIndex = SkillWrapper.GetBadgeByIndex(m_curHero.Badge[m_curIndex + 1][i]);
					tbl_BadgeInfo badgeInfoByID = GameData.GetBadgeInfoByID(badgeByIndex.id);
					list.Add(badgeInfoByID.LookID[1]);
				}
			}
		}
		float width = transform.Find("dangqianwenzhang/wenzhang/pos1").localPosition.x - gameObject.transform.localPosition.x;
		if (list.Count == 0)
		{
			transform.Find("dangqianwenzhang/sxm1").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("dangqianwenzhang/sxm1").gameObject.SetActive(false);
		}
		for (int j = 0; j < list.Count; j++)
		{
			// Non-positive look ids are skipped but still take their position, so later icons keep
			// spacing j * width.
			if (list[j] > 0)
			{
				GameObject badgeObj = NGuiHelper.CopyObj(gameObject, "badge" + j);
				badgeObj.transform.localPosition = gameObject.transform.localPosition + new Vector3(j * width, 0f, 0f);
				m_UpanishadsBadgeObj.Add(badgeObj);
				UISprite sprite = badgeObj.GetComponent<UISprite>();
				NGuiHelper.ChangeIconByLookID(sprite, list[j]);
			}
		}
	}

	/// <summary>
	/// Keeps the passed list itself as m_HeroBadgeList and draws each slot. Slots past the list's
	/// length are drawn empty.
	/// </summary>
	private void InitBadgeHero(List<NTM_Badge> badges)
	{
		m_HeroBadgeList = badges;
		for (int i = 0; i < m_HeroBadgeObj.Count; i++)
		{
			if (i < badges.Count)
			{
				SetBadgeObj(m_HeroBadgeObj[i], badges[i]);
			}
			else
			{
				SetBadgeObj(m_HeroBadgeObj[i], null);
			}
		}
		SetUpanishadsInfo();
	}

	/// <summary>
	/// Draws one hero slot. The element text is cleared first so an empty slot shows none. The
	/// level text is level + Break * 10 with a leading plus, and is empty when the total is 0; for
	/// example, level 3 with Break 1 shows +13. An empty slot hides the icon and labels and uses
	/// the rarity 0 frame.
	/// </summary>
	private void SetBadgeObj(GameObject obj, NTM_Badge badge)
	{
		UISprite icon = obj.transform.Find("combo_icon").GetComponent<UISprite>();
		UISprite frame = obj.transform.Find("biankuang").GetComponent<UISprite>();
		UILabel effectLabel = obj.transform.Find("gongxue_lbl").GetComponent<UILabel>();
		UILabel levelLabel = obj.transform.Find("Lv_lbl").GetComponent<UILabel>();
		UILabel elementLabel = obj.transform.Find("yuansu").GetComponent<UILabel>();
		elementLabel.text = string.Empty;
		if (badge != null)
		{
			tbl_BadgeInfo badgeInfoByID = GameData.GetBadgeInfoByID(badge.id);
			icon.gameObject.SetActive(true);
			effectLabel.gameObject.SetActive(true);
			levelLabel.gameObject.SetActive(true);
			NGuiHelper.ChangeIconByID(icon, badge.id, string.Empty, false, false);
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, badgeInfoByID.Rare);
			effectLabel.text = badgeInfoByID.Display[0];
			levelLabel.text = (badge.level + badge.Break * 10 == 0) ? string.Empty : ("+" + (badge.level + badge.Break * 10));
			elementLabel.text = GetTypeName(badgeInfoByID.Type);
		}
		else
		{
			icon.gameObject.SetActive(false);
			effectLabel.gameObject.SetActive(false);
			levelLabel.gameObject.SetActive(false);
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, 0);
		}
	}

	/// <summary>
	/// Maps type values 0 to 5 to localized element names; any other value gives an empty string.
	/// </summary>
	public static string GetTypeName(int type)
	{
		switch (type)
		{
		case 0:
			return GameData.GetLocalText("UI_ChangeBadge", "fire");
		case 1:
			return GameData.GetLocalText("UI_ChangeBadge", "water");
		case 2:
			return GameData.GetLocalText("UI_ChangeBadge", "wind");
		case 3:
			return GameData.GetLocalText("UI_ChangeBadge", "soil");
		case 4:
			return GameData.GetLocalText("UI_ChangeBadge", "light");
		case 5:
			return GameData.GetLocalText("UI_ChangeBadge", "dark");
		}
		return string.Empty;
	}

	/// <summary>
	/// Draws one bag cell, so badge must not be null. It uses the same level and element rules as
	/// SetBadgeObj. The syz_lbl and zhezhao children show only when this exact badge object is in
	/// m_HeroBadgeList.
	/// </summary>
	private void SetBagBadgeObj(GameObject obj, NTM_Badge badge)
	{
		UISprite icon = obj.transform.Find("combo_icon").GetComponent<UISprite>();
		UISprite frame = obj.transform.Find("biankuang").GetComponent<UISprite>();
		UILabel effectLabel = obj.transform.Find("gongxue_lbl").GetComponent<UILabel>();
		UILabel levelLabel = obj.transform.Find("Lv_lbl").GetComponent<UILabel>();
		UILabel elementLabel = obj.transform.Find("yuansu").GetComponent<UILabel>();
		tbl_BadgeInfo badgeInfoByID = GameData.GetBadgeInfoByID(badge.id);
		NGuiHelper.ChangeIconByID(icon, badge.id, string.Empty, false, false);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, badgeInfoByID.Rare);
		effectLabel.text = badgeInfoByID.Display[0];
		levelLabel.text = (badge.level + badge.Break * 10 == 0) ? string.Empty : ("+" + (badge.level + badge.Break * 10));
		elementLabel.text = GetTypeName(badgeInfoByID.Type);
		if (m_HeroBadgeList.Contains(badge))
		{
			obj.transform.Find("syz_lbl").gameObject.SetActive(true);
			obj.transform.Find("zhezhao").gameObject.SetActive(true);
		}
		else
		{
			obj.transform.Find("syz_lbl").gameObject.SetActive(false);
			obj.transform.Find("zhezhao").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs after Awake has added the drop-down's UIPanel, and lifts it one depth above this panel.
	/// </summary>
	private void Start()
	{
		transform.Find("xialacaidan").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
	}

	private void RefreshBagBadges(int index)
	{
	}

	/// <summary>
	/// Picks one of three orders by m_SortIndex. Mode 2 sorts by Display[1] as an int, then rarity
	/// high to low, then level + Break * 10, then Type. Mode 1 sorts by Type, rarity high to low,
	/// level, then Display[1]. Any other mode sorts by rarity high to low, level, Type, then
	/// Display[1]. Display[1] must parse as an int, or int.Parse throws. List.Sort is not stable,
	/// so badges that compare equal may change places.
	/// </summary>
	private int SortBadges(NTM_Badge a, NTM_Badge b)
	{
		tbl_BadgeInfo infoA = GameData.FindBadgeInfo(a.id);
		tbl_BadgeInfo infoB = GameData.FindBadgeInfo(b.id);
		if (m_SortIndex == 2)
		{
			if (int.Parse(infoA.Display[1]) > int.Parse(infoB.Display[1]))
			{
				return 1;
			}
			if (int.Parse(infoA.Display[1]) < int.Parse(infoB.Display[1]))
			{
				return -1;
			}
			if (infoA.Rare > infoB.Rare)
			{
				return -1;
			}
			if (infoA.Rare < infoB.Rare)
			{
				return 1;
			}
			if (a.level + a.Break * 10 > b.level + b.Break * 10)
			{
				return 1;
			}
			if (a.level + a.Break * 10 < b.level + b.Break * 10)
			{
				return -1;
			}
			if (infoA.Type > infoB.Type)
			{
				return 1;
			}
			if (infoA.Type < infoB.Type)
			{
				return -1;
			}
			return 0;
		}
		if (m_SortIndex == 1)
		{
			if (infoA.Type > infoB.Type)
			{
				return 1;
			}
			if (infoA.Type < infoB.Type)
			{
				return -1;
			}
			if (infoA.Rare > infoB.Rare)
			{
				return -1;
			}
			if (infoA.Rare < infoB.Rare)
			{
				return 1;
			}
			if (a.level + a.Break * 10 > b.level + b.Break * 10)
			{
				return 1;
			}
			if (a.level + a.Break * 10 < b.level + b.Break * 10)
			{
				return -1;
			}
			if (int.Parse(infoA.Display[1]) > int.Parse(infoB.Display[1]))
			{
				return 1;
			}
			if (int.Parse(infoA.Display[1]) < int.Parse(infoB.Display[1]))
			{
				return -1;
			}
			return 0;
		}
		if (infoA.Rare > infoB.Rare)
		{
			return -1;
		}
		if (infoA.Rare < infoB.Rare)
		{
			return 1;
		}
		if (a.level + a.Break * 10 > b.level + b.Break * 10)
		{
			return 1;
		}
		if (a.level + a.Break * 10 < b.level + b.Break * 10)
		{
			return -1;
		}
		if (infoA.Type > infoB.Type)
		{
			return 1;
		}
		if (infoA.Type < infoB.Type)
		{
			return -1;
		}
		if (int.Parse(infoA.Display[1]) > int.Parse(infoB.Display[1]))
		{
			return 1;
		}
		if (int.Parse(infoA.Display[1]) < int.Parse(infoB.Display[1]))
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Any click except the drop-down button closes the drop-down first. The sender is then matched
	/// against each button field; what remains is tried against the sort options, then the hero
	/// slots.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj != m_BtnChoose)
		{
			SetSortChooseShow(false);
		}
		if (obj == m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			returnBack();
		}
		else if (obj == m_BtnUpanishads)
		{
			Debug.Log("m_BtnUpanishads");
			// The target screen is set up only after its resources finish loading in the
			// coroutine.
			StartCoroutine(UICommon.LoadUIRes(UI_HeroUpanishads.GetResName(), delegate
			{
				UI_HeroUpanishads heroUpanishads = UIManager.GetHeroUpanishads();
				heroUpanishads.InitData(m_curHero.id);
				UICommon.SetUILayerCurtain(heroUpanishads.gameObject);
			}));
		}
		else if (obj == m_BtnOneKeyOff)
		{
			Debug.Log("m_BtnOneKeyOff");
			StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
			{
				// Unequipping everything happens only after the player confirms in the dialog.
				UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_ChangeBadge", "title"), GameData.GetLocalText("UI_ChangeBadge", "des"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate
				{
					OneKeyUnequipBadge(delegate
					{
					});
				}, null);
			}));
		}
		else if (obj == m_BtnOneKeyOn)
		{
			Debug.Log("m_BtnOneKeyOn");
			StartCoroutine(UICommon.LoadUIRes(UI_RecommendUpanishads.GetResName(), delegate
			{
				UI_RecommendUpanishads recommendUpanishads = UIManager.GetRecommendUpanishads();
				recommendUpanishads.Init(m_curHero.id, m_curIndex);
				UICommon.SetUILayerCurtain(recommendUpanishads.gameObject);
			}));
		}
		else if (obj == m_BtnChoose)
		{
			Debug.Log("m_BtnChoose");
			SetSortChooseShow(!m_isShow);
		}
		else if (obj == m_BtnLeft)
		{
			Debug.Log("m_BtnLeft");
			// Both arrows are shown, then the one at the edge is hidden again after the page
			// changes. This keeps m_CurPage between 0 and m_MaxPage - 1 through the UI.
			m_BtnLeft.SetActive(true);
			m_BtnRight.SetActive(true);
			m_CurPage--;
			InitBadgeBag(GetCurPagebadges(m_CurPage));
			if (m_CurPage <= 0)
			{
				m_BtnLeft.SetActive(false);
			}
		}
		else if (obj == m_BtnRight)
		{
			Debug.Log("m_BtnRight");
			m_BtnLeft.SetActive(true);
			m_BtnRight.SetActive(true);
			m_CurPage++;
			InitBadgeBag(GetCurPagebadges(m_CurPage));
			if (m_CurPage >= m_MaxPage - 1)
			{
				m_BtnRight.SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < m_BtnSortChoose.Count; i++)
			{
				if (obj == m_BtnSortChoose[i].transform.Find("moren").gameObject)
				{
					Debug.Log("m_BtnSortChoose:" + i);
					// m_ShowIndex and m_SortIndex take the same value. The whole list is re-sorted
					// and the current page rebuilt, without resetting the page.
					m_ShowIndex = i;
					UILabel sortLabel = transform.Find("xialacaidan/xianshi/pinzhi_wenzi").GetComponent<UILabel>();
					sortLabel.text = ChooseLbl[m_ShowIndex];
					m_SortIndex = i;
					m_BagBadgeList.Sort(SortBadges);
					InitBadgeBag(GetCurPagebadges(m_CurPage));
					return;
				}
			}
			for (int j = 0; j < m_HeroBadgeObj.Count; j++)
			{
				if (obj == m_HeroBadgeObj[j])
				{
					Debug.Log("m_HeroBadgeObj:" + j);
					int index = j;
					if (m_HeroBadgeList[index] == null)
					{
						UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeBadge", "empty"));
						return;
					}
					// As in the drag-off case, the callback reads the badge before nulling its
					// slot, then redraws its bag cell if that cell is on the current page.
					UnequipBadge(index, delegate
					{
						int badgeIndex = m_HeroBadgeList[index].index;
						int bagPos = 0;
						for (int k = 0; k < m_BagBadgeList.Count; k++)
						{
							if (m_BagBadgeList[k].index == badgeIndex)
							{
								bagPos = k;
							}
						}
						m_HeroBadgeList[index] = null;
						SetBadgeObj(m_HeroBadgeObj[index], null);
						int page = bagPos / 24 + 1;
						if (page == m_CurPage + 1)
						{
							SetBagBadgeObj(m_BagBadgeObj[GetIndexInBag(m_BagBadgeList[bagPos])], m_BagBadgeList[bagPos]);
						}
						SetUpanishadsInfo();
					});
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns the badge's position within its page, pos - 24 * (pos / 24), which is pos % 24; for
	/// example, 30 gives 6. The last match by index wins, and a badge that is not found gives 0.
	/// </summary>
	private int GetIndexInBag(NTM_Badge badge)
	{
		int badgeIndex = badge.index;
		int pos = 0;
		for (int i = 0; i < m_BagBadgeList.Count; i++)
		{
			if (m_BagBadgeList[i].index == badgeIndex)
			{
				pos = i;
			}
		}
		int page = pos / 24;
		return pos - 24 * page;
	}

	private void returnBack()
	{
		UIManager.ReturnLastUI(this);
	}

	private void Update()
	{
		// Registers the escape handler again every frame.
		UIManager.SetEscapeCallback<UI_ChangeBadge>(delegate
		{
			returnBack();
		});
	}

	/// <summary>
	/// Refuses locked positions before sending anything. On success it writes the badge index into
	/// SkillWrapper, refreshes both copies of the hero and then calls back, so the callback sees
	/// updated hero data.
	/// </summary>
	private void EquipBadge(int BadgeIndex, int pos, System.Action CallBack = null)
	{
		if (HeroWrapper.Player.level < GameConfig.BadgeUnlock[m_curIndex][pos])
		{
			UI_Tips.MessageHint(null, GameConfig.BadgeUnlock[m_curIndex][pos] + GameData.GetLocalText("UI_ChangeBadge", "open"));
			return;
		}
		HttpCmd cmd = HttpCmd.CmdEquipBadge(BadgeIndex, m_curIndex + 1, pos, m_curHero.index);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("EquipBadge: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					SkillWrapper.SetHeroBadgesByID(m_curHero.id, m_curIndex + 1, pos, BadgeIndex);
					m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					UI_HeroBadgeInfo.m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					if (CallBack != null)
					{
						CallBack();
					}
				}
				else
				{
					Debug.Log(response.err);
				}
			}
		}));
	}

	private void OneKeyUnequipBadge(System.Action CallBack = null)
	{
		// An array of zeros sized to the set's slot count (4, 6 or 8, matching 4 + 2 * m_curIndex)
		// asks the server to empty every slot.
		int[] badges;
		if (m_curIndex + 1 == 1)
		{
			badges = new int[4];
		}
		else if (m_curIndex + 1 == 2)
		{
			badges = new int[6];
		}
		else
		{
			badges = new int[8];
		}
		HttpCmd cmd = HttpCmd.CmdOneKeyEquipBadgeUpDown(m_curHero.index, m_curIndex + 1, badges);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("OneKeyUnequipBadge: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(response.ItemChange, strJson);
					// Same clearing as the first pass of OneKeyUpBack: each slot is zeroed in
					// SkillWrapper, and a bag cell on the current page loses its in-use mask.
					for (int i = 0; i < badges.Length; i++)
					{
						SkillWrapper.SetHeroBadgesByID(m_curHero.id, m_curIndex + 1, i, 0);
						if (m_HeroBadgeList[i] == null)
						{
							continue;
						}
						int index = m_HeroBadgeList[i].index;
						int bagPos = 0;
						for (int j = 0; j < m_BagBadgeList.Count; j++)
						{
							if (m_BagBadgeList[j].index == index)
							{
								bagPos = j;
							}
						}
						m_HeroBadgeList[i] = null;
						SetBadgeObj(m_HeroBadgeObj[i], null);
						int page = bagPos / 24 + 1;
						if (page == m_CurPage + 1)
						{
							SetBagBadgeObj(m_BagBadgeObj[GetIndexInBag(m_BagBadgeList[bagPos])], m_BagBadgeList[bagPos]);
						}
					}
					// Refreshed after the SkillWrapper writes, so that SetUpanishadsInfo reads the
					// emptied Badge array.
					m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					UI_HeroBadgeInfo.m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					SetUpanishadsInfo();
					if (CallBack != null)
					{
						CallBack();
					}
				}
				else
				{
					Debug.Log(response.err);
				}
			}
		}));
	}

	/// <summary>
	/// Empties one slot. CallBack runs after SkillWrapper and m_curHero are updated but before any
	/// local list changes, so callers can still read m_HeroBadgeList[pos] inside it.
	/// </summary>
	private void UnequipBadge(int pos, System.Action CallBack = null)
	{
		HttpCmd cmd = HttpCmd.CmdUnequipBadge(m_curIndex + 1, pos, m_curHero.index);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("UnequipBadge: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(response.ItemChange, strJson);
					SkillWrapper.SetHeroBadgesByID(m_curHero.id, m_curIndex + 1, pos, 0);
					m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					UI_HeroBadgeInfo.m_curHero = HeroWrapper.GetHeroByID(m_curHero.id);
					if (CallBack != null)
					{
						CallBack();
					}
				}
				else
				{
					Debug.Log(response.err);
				}
			}
		}));
	}

	private GameObject m_BtnBack;
	private GameObject m_BtnUpanishads;
	private GameObject m_BtnOneKeyOff;
	private GameObject m_BtnOneKeyOn;
	private GameObject m_BtnLeft;
	private GameObject m_BtnRight;
	private GameObject m_BtnChoose;
	private GameObject m_Tip;
	/// <summary>
	/// Refreshed from HeroWrapper after every successful request; its Badge[m_curIndex + 1] array
	/// drives SetUpanishadsInfo.
	/// </summary>
	private NTM_Hero m_curHero;
	/// <summary>
	/// Zero-based set index. It selects the slot count and the GameConfig.BadgeUnlock row, and
	/// requests send it plus one.
	/// </summary>
	private int m_curIndex;
	private List<tbl_BadgeUpanishadsInfo> m_HeroUpanishads = new List<tbl_BadgeUpanishadsInfo>();
	/// <summary>
	/// Zero-based page shown in the bag; m_MaxPage is the page count from InitData.
	/// </summary>
	private int m_CurPage;
	private int m_MaxPage;
	private bool m_isShow;
	private List<GameObject> m_BtnSortChoose = new List<GameObject>();
	private int m_ShowIndex;
	/// <summary>
	/// Label i belongs to sort mode i in SortBadges and to option i in m_BtnSortChoose.
	/// </summary>
	private string[] ChooseLbl = new string[]
	{
		GameData.GetLocalText("UI_ChangeBadge", "sortbyrare"),
		GameData.GetLocalText("UI_ChangeBadge", "sortbyelement"),
		GameData.GetLocalText("UI_ChangeBadge", "sortbyeffect")
	};
	/// <summary>
	/// Slot objects in slot order, index-aligned with m_HeroBadgeList.
	/// </summary>
	private List<GameObject> m_HeroBadgeObj = new List<GameObject>();
	/// <summary>
	/// Invisible per-slot markers in the item space, used by GetNearestPos for bag drops.
	/// </summary>
	private List<GameObject> m_HeroBadgePosList = new List<GameObject>();
	/// <summary>
	/// Cells of the current page only. Cell k shows m_BagBadgeList[k + 24 * m_CurPage].
	/// </summary>
	private List<GameObject> m_BagBadgeObj = new List<GameObject>();
	/// <summary>
	/// Every bag badge plus the equipped ones, in the current sort order.
	/// </summary>
	private List<NTM_Badge> m_BagBadgeList = new List<NTM_Badge>();
	private List<GameObject> m_UpanishadsBadgeObj = new List<GameObject>();
	/// <summary>
	/// One entry per slot, either a badge or null. It shares object references with m_BagBadgeList.
	/// </summary>
	private List<NTM_Badge> m_HeroBadgeList = new List<NTM_Badge>();
	private GameObject m_moveBadge;
	//拖动的badgeobj
	private int m_SortIndex;
	//排序
	private GameObject m_BadgeItem;
	/// <summary>
	/// Result of the duplicate checks. m_Display holds the clashing Display1 value, or 0 when the
	/// placement is allowed.
	/// </summary>
	public struct Display
	{
		public bool m_IsCanUp;
		public int m_Display;
	}
}
