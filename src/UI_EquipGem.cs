/*
 * Shows and manages the gem socket of one piece of the player's equipment. InitData reads the
 * equipment at a stored index and picks one of four states from its level and Slot value.
 * setBottomLabel then resets every widget before a per-state method shows the matching labels and
 * buttons. In the equipped state a gem model and a rarity effect load as 3D UI objects, spin in an
 * endless rotation action and can be dragged round. Clicks open the socket for jade, remove the
 * gem, start a level-up or go to the backpack list, and successful server replies re-run
 * setBottomLabel. The equipment index and a pending gem id are static, so other code shares them
 * and they outlive this panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_EquipGem : MonoBehaviour
{
	/// <summary>
	/// Buttons cached in Awake; BtnClick tells them apart by comparing the sender with these
	/// fields.
	/// </summary>
	private GameObject m_BtnUnequip;

	private GameObject m_BtnEquip;

	private GameObject m_BtnLevelUp;

	/// <summary>
	/// Gem frame sprite that receives drag and press; setBottomLabel enables its collider only in
	/// the UnEquip and Equip states.
	/// </summary>
	private GameObject m_CircleBg;

	/// <summary>
	/// Either a copy of an existing hero circle flagged m_IsClone, or the shared one fetched with
	/// this panel's slot as parent.
	/// </summary>
	private GameObject m_HeroCircle;

	/// <summary>
	/// Static, so every instance shares it; InitData sets it, and Reset, BtnClick and GemOff reuse
	/// it.
	/// </summary>
	private static int m_CurEquipIndex;

	/// <summary>
	/// Static gem id read in Start: when above 0 the level-up window opens for that gem.
	/// </summary>
	public static int m_GemID;

	/// <summary>
	/// Written only by setBottomLabel; BtnClick uses it to decide what the equip button does.
	/// </summary>
	private GemState m_CurMode;

	/// <summary>
	/// Base rotation captured when the model loads and on each press release; SetObjRot offsets
	/// every step from it.
	/// </summary>
	private Vector3 m_GemModleRot;

	/// <summary>
	/// Shared parent of the gem model and its effect, so destroying it removes both; Update toggles
	/// its visibility.
	/// </summary>
	private GameObject m_ModelParent;

	private GameObject m_GemModle;

	private GameObject m_Effect;

	/// <summary>
	/// Rebuilt in each setEquipMode call; CreateEffect appends one entry per 3D object.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList;

	/// <summary>
	/// Jade price for opening a socket, shown on the cost label and checked again before OpenSlot.
	/// </summary>
	private int UnlockCost = 50;

	/// <summary>
	/// Paths to preload before this panel is shown: the panel prefab, all five effect prefabs
	/// GetEffectPath can return, and the hero circle's resources. OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Hero/UI_EquipGem");
		list.Add("Prefabs/Effects/UI/effect_uizhuangbei_5");
		list.Add("Prefabs/Effects/UI/effect_uizhuangbei_4");
		list.Add("Prefabs/Effects/UI/effect_uizhuangbei_3");
		list.Add("Prefabs/Effects/UI/effect_uizhuangbei_2");
		list.Add("Prefabs/Effects/UI/effect_uizhuangbei_1");
		list.AddRange(UI_HeroCircle.GetResName());
		return list;
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_EquipGem>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	/// <summary>
	/// Caches the buttons and wires their clicks, sets fonts, and attaches a hero circle. It gives
	/// the gem and lock groups their own UIPanel, starting hidden, and adds colliders so the frame
	/// and background catch input.
	/// </summary>
	private void Awake()
	{
		m_BtnUnequip = base.transform.Find("info/bachu_button/bachu").gameObject;
		m_BtnLevelUp = base.transform.Find("info/shengji_button/shengji").gameObject;
		m_BtnEquip = base.transform.Find("info/xiangqian_button/xiangqian").gameObject;
		UIEventListener.Get(m_BtnUnequip).onClick = BtnClick;
		UIEventListener.Get(m_BtnLevelUp).onClick = BtnClick;
		UIEventListener.Get(m_BtnEquip).onClick = BtnClick;
		m_BtnEquip.transform.parent.Find("xiangqiani_wenz1").GetComponent<UILabel>().text = string.Empty;
		UILabel component = base.transform.Find("info/bachu_button/bachu_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = base.transform.Find("info/shengji_button/shengji_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		if (UIManager.UIExist<UI_HeroCircle>())
		{
			GameObject gameObject = UIManager.GetHeroCircle(null).gameObject;
			m_HeroCircle = UnityEngine.Object.Instantiate(gameObject);
			m_HeroCircle.GetComponent<UI_HeroCircle>().m_IsClone = true;
			m_HeroCircle.transform.parent = base.transform.Find("info/xiaoyuan");
			m_HeroCircle.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			m_HeroCircle = UIManager.GetHeroCircle(base.transform.Find("info/xiaoyuan").gameObject).gameObject;
		}
		m_HeroCircle.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		GameObject gameObject2 = base.transform.Find("info/baoshi").gameObject;
		gameObject2.SetActive(false);
		gameObject2.AddComponent<UIPanel>();
		gameObject2 = base.transform.Find("info/suo").gameObject;
		gameObject2.SetActive(false);
		gameObject2.AddComponent<UIPanel>();
		m_CircleBg = base.transform.Find("info/baoshi/baoshiikuang").gameObject;
		UIEventListener.Get(m_CircleBg).onDrag = BtnDrag;
		UIEventListener.Get(m_CircleBg).onPress = BtnPress;
		BoxCollider boxCollider = m_CircleBg.AddComponent<BoxCollider>();
		// The frame collider is a 275-unit square; setBottomLabel later switches it on or off per
		// state.
		boxCollider.size = new Vector3(275f, 275f, 1f);
		BoxCollider boxCollider2 = base.transform.Find("info/bgkuang").gameObject.AddComponent<BoxCollider>();
		boxCollider2.size = new Vector3(350f, 540f, 1f);
		base.transform.Find("info/weijiesuo").gameObject.SetActive(false);
		base.transform.Find("info/yixiangqian").gameObject.SetActive(false);
	}

	/// <summary>
	/// Restores a common baseline before the state method runs. The unlocked group, the equip
	/// button and a rarity-0 frame with an empty icon background are shown. The equipped group, the
	/// unequip and level-up buttons, the diamond and the cost label are hidden, and any previous
	/// gem model is destroyed. Because of this, each state method only changes what differs from
	/// the baseline.
	/// </summary>
	private void setBottomLabel(GemState mod)
	{
		m_CurMode = mod;
		GameObject gameObject = base.transform.Find("info/weijiesuo").gameObject;
		gameObject.SetActive(true);
		GameObject gameObject2 = base.transform.Find("info/yixiangqian").gameObject;
		gameObject2.SetActive(false);
		m_BtnUnequip.transform.parent.gameObject.SetActive(false);
		m_BtnLevelUp.transform.parent.gameObject.SetActive(false);
		gameObject.transform.Find("jiesuotishi_wenzi").gameObject.SetActive(false);
		m_BtnEquip.transform.parent.gameObject.SetActive(true);
		base.transform.Find("info/suo").gameObject.SetActive(false);
		UISprite component = base.transform.Find("info/baoshi/baoshiikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(component, 0);
		m_BtnEquip.transform.parent.Find("diamond").gameObject.SetActive(false);
		m_BtnEquip.transform.parent.Find("cost_lbl").gameObject.SetActive(false);
		NGuiHelper.ChangeIconBackground(base.transform.Find("info/baoshi/baoshi_bg").GetComponent<UISprite>(), -1);
		DeleteEffectAndGem();
		if (mod == GemState.Unlock)
		{
			m_CircleBg.GetComponent<BoxCollider>().enabled = false;
			setUnlockMode();
		}
		else if (mod == GemState.Unopen)
		{
			m_CircleBg.GetComponent<BoxCollider>().enabled = false;
			setUnopenMode();
		}
		else if (mod == GemState.UnEquip)
		{
			m_CircleBg.GetComponent<BoxCollider>().enabled = true;
			setUnequipMode();
		}
		else if (mod == GemState.Equip)
		{
			m_CircleBg.GetComponent<BoxCollider>().enabled = true;
			// A positive Slot holds the socketed gem's id, so it is passed on as the gem id.
			NTM_Equipment playerEquipByIndex = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
			setEquipMode(playerEquipByIndex.Slot);
		}
	}

	private int GetUnlockLevel(int id)
	{
		tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(id);
		return 0;
	}

	/// <summary>
	/// The level check comes first; after it only the sign of Slot matters. Positive means a gem id
	/// is socketed (Equip), negative an unopened socket (Unopen), zero an open empty socket
	/// (UnEquip). For example, Slot 0 gives UnEquip.
	/// </summary>
	public void InitData(int EquipIndex = -1)
	{
		m_CurEquipIndex = EquipIndex;
		m_BtnEquip.name = m_CurEquipIndex.ToString();
		NTM_Equipment playerEquipByIndex = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
		int unlockLevel = GetUnlockLevel(playerEquipByIndex.id);
		if (playerEquipByIndex.level < unlockLevel)
		{
			setBottomLabel(GemState.Unlock);
		}
		else if (playerEquipByIndex.Slot > 0)
		{
			setBottomLabel(GemState.Equip);
		}
		else if (playerEquipByIndex.Slot < 0)
		{
			setBottomLabel(GemState.Unopen);
		}
		else if (playerEquipByIndex.Slot == 0)
		{
			setBottomLabel(GemState.UnEquip);
		}
	}

	/// <summary>
	/// Rebuilds the panel from the current equipment data at the stored index.
	/// </summary>
	public void Reset()
	{
		InitData(m_CurEquipIndex);
	}

	/// <summary>
	/// Hides the equip button, shows the lock and formats the unlock level into the OpenHole hint
	/// text.
	/// </summary>
	private void setUnlockMode()
	{
		GameObject gameObject = base.transform.Find("info/weijiesuo").gameObject;
		m_BtnEquip.transform.parent.gameObject.SetActive(false);
		base.transform.Find("info/suo").gameObject.SetActive(true);
		NTM_Equipment playerEquipByIndex = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
		UILabel component = gameObject.transform.Find("jiesuotishi_wenzi").GetComponent<UILabel>();
		component.text = string.Format(GameData.GetLocalText("UI_EquipGem", "OpenHole"), GetUnlockLevel(playerEquipByIndex.id));
		component.gameObject.SetActive(true);
		UILabel component2 = gameObject.transform.Find("jiesuoxiangkong_bt").GetComponent<UILabel>();
		component2.text = GameData.GetLocalText("UI_EquipGem", "Unlock");
		NGuiHelper.SetLabelFont(component2, 1, Color.black, "FZHTJW");
		component2 = gameObject.transform.Find("jiesuoxiangkong_wenzi").GetComponent<UILabel>();
		component2.text = GameData.GetLocalText("UI_EquipGem", "NeedLevelUp");
		m_HeroCircle.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the lock, the diamond and the cost. The cost is red when UnlockCost exceeds
	/// PlayerData.Jade and white otherwise: with a cost of 50 and 30 jade it turns red, and
	/// clicking gives the NeedMoreJade hint.
	/// </summary>
	private void setUnopenMode()
	{
		base.transform.Find("info/suo").gameObject.SetActive(true);
		m_BtnEquip.transform.parent.Find("diamond").gameObject.SetActive(true);
		GameObject gameObject = base.transform.Find("info/weijiesuo").gameObject;
		UILabel component = gameObject.transform.Find("jiesuoxiangkong_bt").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_EquipGem", "Open");
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = gameObject.transform.Find("jiesuoxiangkong_wenzi").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_EquipGem", "Open2");
		component = m_BtnEquip.transform.parent.Find("cost_lbl").GetComponent<UILabel>();
		component.overflowMethod = UILabel.Overflow.ResizeFreely;
		component.text = UnlockCost.ToString();
		if (UnlockCost > PlayerData.Jade)
		{
			component.color = Color.red;
		}
		else
		{
			component.color = Color.white;
		}
		component.gameObject.SetActive(true);
		UILabel component2 = m_BtnEquip.transform.parent.Find("xiangqiani_wenz").GetComponent<UILabel>();
		component2.text = GameData.GetLocalText("UI_EquipGem", "Open");
		m_BtnEquip.transform.parent.Find("xiangqiani_wenz1").GetComponent<UILabel>().text = string.Empty;
		NGuiHelper.SetLabelFont(component2, 1, Color.black, "FZHTJW");
	}

	/// <summary>
	/// Text-only state: the button caption moves to xiangqiani_wenz1 and xiangqiani_wenz is
	/// cleared, the reverse of setUnopenMode.
	/// </summary>
	private void setUnequipMode()
	{
		GameObject gameObject = base.transform.Find("info/weijiesuo").gameObject;
		UILabel component = gameObject.transform.Find("jiesuoxiangkong_bt").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_EquipGem", "GemOn");
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = gameObject.transform.Find("jiesuoxiangkong_wenzi").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_EquipGem", "GemOn2");
		m_BtnEquip.transform.parent.Find("xiangqiani_wenz").GetComponent<UILabel>().text = string.Empty;
		UILabel component2 = m_BtnEquip.transform.parent.Find("xiangqiani_wenz1").GetComponent<UILabel>();
		component2.text = GameData.GetLocalText("UI_EquipGem", "GemOn");
		NGuiHelper.SetLabelFont(component2, 1, Color.black, "FZHTJW");
	}

	/// <summary>
	/// Switches to the equipped group and fills in the gem name and an "attribute+ value" line. It
	/// sets the frame by item rarity, then queues two looping 3D objects at the frame's position:
	/// the rarity effect at Z 17 and the gem model at Z 150 tilted -90. CreateUI3DEffect loads them
	/// and invokes the callback.
	/// </summary>
	private void setEquipMode(int GemID)
	{
		tbl_GemInfo gemInfo = GameData.GetGemInfo(GemID);
		tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(GemID);
		GameObject gameObject = base.transform.Find("info/weijiesuo").gameObject;
		gameObject.SetActive(false);
		GameObject gameObject2 = base.transform.Find("info/yixiangqian").gameObject;
		gameObject2.SetActive(true);
		UILabel component = gameObject2.transform.Find("baoshimingzi_bi").GetComponent<UILabel>();
		component.overflowMethod = UILabel.Overflow.ResizeFreely;
		component.text = itemInfo.Name;
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = gameObject2.transform.Find("liliangjiacheng_wenzi").GetComponent<UILabel>();
		component.overflowMethod = UILabel.Overflow.ResizeFreely;
		component.pivot = UIWidget.Pivot.Left;
		component.text = GameData.GetAttrIndexInfoByID(gemInfo.Type).Name + "+ " + gemInfo.Value;
		component = gameObject2.transform.Find("liliangjiacheng_shuzii").GetComponent<UILabel>();
		component.overflowMethod = UILabel.Overflow.ResizeFreely;
		component.pivot = UIWidget.Pivot.Left;
		component.text = string.Empty;
		m_BtnUnequip.transform.parent.gameObject.SetActive(true);
		m_BtnLevelUp.transform.parent.gameObject.SetActive(true);
		m_BtnEquip.transform.parent.gameObject.SetActive(false);
		UISprite component2 = base.transform.Find("info/baoshi/baoshiikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(component2, itemInfo.Rare);
		m_HeroCircle.gameObject.SetActive(true);
		NGuiHelper.ChangeIconBackground(base.transform.Find("info/baoshi/baoshi_bg").GetComponent<UISprite>(), GemID);
		int lookID = ResWrapper.GetLookID(GemID);
		tbl_ResInfo resInfo = GameData.FindResInfo(lookID);
		// Must exist before CreateEffect runs, since CreateEffect only appends to it.
		m_ModelSourceList = new List<UICommon.UI3DData>();
		CreateEffect(component2.gameObject, GetEffectPath(GemID), 17, "effect", 0);
		CreateEffect(component2.gameObject, resInfo.Model3D[0], 150, "gem", -90);
		UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent, delegate(GameObject _obj)
		{
			// The callback takes the gem object's parent as the shared model parent and finds the
			// effect as its child named "effect".
			m_ModelParent = _obj.transform.parent.gameObject;
			m_Effect = _obj.transform.parent.Find("effect").gameObject;
			m_GemModle = _obj;
			// Enlarges the model 250 times, records its angle as the base and starts the endless
			// spin.
			_obj.transform.localScale *= 250f;
			m_GemModleRot = m_GemModle.transform.eulerAngles;
			SetObjRot(m_GemModle);
		});
	}

	/// <summary>
	/// Clearing the fields matters: BtnDrag, BtnPress and Update all test them against null to know
	/// whether a model exists.
	/// </summary>
	private void DeleteEffectAndGem()
	{
		if (m_ModelParent != null)
		{
			UnityEngine.Object.Destroy(m_ModelParent);
			m_ModelParent = null;
			m_Effect = null;
			m_GemModle = null;
		}
	}

	/// <summary>
	/// Describes one looping 3D object with no animation names; its rotation is (rot, 90, 0).
	/// </summary>
	private void CreateEffect(GameObject pos, string EffectPath, int PosZ, string name, int rot)
	{
		UICommon.UI3DData data = new UICommon.UI3DData();
		data.ModelPath = EffectPath;
		data.Pos = pos.transform.position;
		data.IsLoop = true;
		data.Z = PosZ;
		data.name = name;
		data.Rot = new Vector3(rot, 90f, 0f);
		data.ActionName = new List<string>();
		m_ModelSourceList.Add(data);
	}

	/// <summary>
	/// Maps rarity to one of five effect prefabs: above 9 gives _5, 6 to 9 gives _4, 3 to 5 gives
	/// _3, 1 to 2 gives _2, and 0 or less gives _1. For example, rarity 7 gives _4.
	/// </summary>
	private string GetEffectPath(int id)
	{
		int rare = ItemWrapper.FindItemInfo(id).Rare;
		if (rare > 9)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_5";
		}
		if (rare > 5)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_4";
		}
		if (rare > 2)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_3";
		}
		if (rare > 0)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_2";
		}
		return "Prefabs/Effects/UI/effect_uizhuangbei_1";
	}

	/// <summary>
	/// Horizontal drag turns the model about Y against the drag; a drag of +10 turns it -10
	/// degrees.
	/// </summary>
	private void BtnDrag(GameObject go, Vector2 delta)
	{
		if (go == m_CircleBg && m_GemModle != null)
		{
			m_GemModle.transform.localEulerAngles += new Vector3(0f, 0f - delta.x, 0f);
		}
	}

	/// <summary>
	/// Pressing stops the spin. Releasing makes the current angle the new base and restarts the
	/// spin, or opens the backpack list if no model exists, as with an empty socket.
	/// </summary>
	private void BtnPress(GameObject go, bool state)
	{
		if (state)
		{
			if (m_GemModle != null)
			{
				iAction.ClearAction(m_GemModle, false);
			}
		}
		else if (m_GemModle != null)
		{
			m_GemModleRot = m_GemModle.transform.eulerAngles;
			SetObjRot(m_GemModle);
		}
		else
		{
			EnterBackPackList();
		}
	}

	/// <summary>
	/// After the backpack resources load, it sets the GemOn text key by whether the equipment UI
	/// exists and registers the power-up UI as the last UI. It then opens the backpack list in gem
	/// mode and destroys the equipment and power-up windows.
	/// </summary>
	private void EnterBackPackList()
	{
		StartCoroutine(UICommon.LoadUIRes(UI_BackpackList.GetResName(), delegate
		{
			if (UIManager.UIExist<UI_Equipment>())
			{
				UI_EquipPowerUp.GemOn = "GemOn";
			}
			else
			{
				UI_EquipPowerUp.GemOn = "GemOn2";
			}
			UIManager.AddLastUI<UI_EquipPowerUp>();
			UI_BackpackList backpackList = UIManager.GetBackpackList();
			backpackList.InitUI(BACKPACK_FROM_UI.EQUIP_GEM);
			UICommon.SetUILayerCurtain(backpackList.gameObject);
			UIManager.DestroyEquipment();
			UIManager.DestroyEquipPowerUP();
		}));
	}

	/// <summary>
	/// Eight 0.65-second steps of -45 degrees each give one full turn in 5.2 seconds. The final
	/// callback snaps the model back to the base angle so each repeat starts from the same place;
	/// with base Y 30 the targets run -15, -60 and so on to -330.
	/// </summary>
	private void SetObjRot(GameObject obj)
	{
		float time = 0.65f;
		ActionRotateTo begin = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -45f, 0f));
		ActionRotateTo action = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -90f, 0f));
		ActionRotateTo action2 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -135f, 0f));
		ActionRotateTo action3 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -180f, 0f));
		ActionRotateTo action4 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -225f, 0f));
		ActionRotateTo action5 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -270f, 0f));
		ActionRotateTo action6 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -315f, 0f));
		ActionRotateTo action7 = new ActionRotateTo(time, m_GemModleRot + new Vector3(0f, -360f, 0f));
		iAction.AddAction(obj, new ActionForever(new ActionSequence(begin, action, action2, action3, action4, action5, action6, action7, new ActionCallback(delegate
		{
			obj.transform.eulerAngles = m_GemModleRot;
		}))));
	}

	/// <summary>
	/// Unequip and open use the equipment's own index field for the server call, not
	/// m_CurEquipIndex. Level-up first refuses gems already at the configured maximum level.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj == m_BtnUnequip)
		{
			NTM_Equipment playerEquipByIndex = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
			GemOff(playerEquipByIndex.index);
		}
		else if (obj == m_BtnLevelUp)
		{
			NTM_Equipment m_CurEquip = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
			tbl_GemInfo gemInfo = GameData.GetGemInfo(m_CurEquip.Slot);
			if (gemInfo.Lv >= GameConfig.maxGemLv)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_EquipGem", "GemLevelMax"));
			}
			else
			{
				StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), delegate
				{
					UIManager.GetGemLevelUp().InitData(m_CurEquip.Slot, false);
				}));
			}
		}
		else
		{
			if (!(obj == m_BtnEquip))
			{
				return;
			}
			// Only the UnEquip and Unopen modes act on the equip button; every other mode returns.
			if (m_CurMode == GemState.UnEquip)
			{
				EnterBackPackList();
				return;
			}
			if (m_CurMode != GemState.Unopen)
			{
				return;
			}
			if (UnlockCost > PlayerData.Jade)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_EquipGem", "NeedMoreJade"));
				return;
			}
			NTM_Equipment playerEquipByIndex2 = EquipWrapper.GetPlayerEquipByIndex(m_CurEquipIndex);
			OpenSlot(playerEquipByIndex2.index);
		}
	}

	/// <summary>
	/// Sets the draw depth of each layer and reveals the gem group hidden in Awake. A pending
	/// m_GemID then opens the level-up window once its resources load.
	/// </summary>
	private void Start()
	{
		UIManager.SetDepth(base.gameObject);
		UIManager.SetDepth(m_HeroCircle.gameObject);
		UIManager.SetDepth(base.transform.Find("info/baoshi").gameObject);
		UIManager.SetDepth(base.transform.Find("info/suo").gameObject);
		base.transform.Find("info/baoshi").gameObject.SetActive(true);
		if (m_GemID > 0)
		{
			StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), delegate
			{
				tbl_GemInfo gemInfo = GameData.GetGemInfo(m_GemID);
				if (gemInfo.Lv >= GameConfig.maxGemLv)
				{
					UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_FoodLv3", "stoneLvMax"));
				}
				else
				{
					UIManager.GetGemLevelUp().InitData(m_GemID, false);
					// Cleared only here, so a gem already at the maximum level stays pending and
					// the hint shows again on the next Start.
					m_GemID = 0;
				}
			}));
		}
		GameObject gameObject = base.transform.Find("info/weijiesuo/jiesuotishi_wenzi").gameObject;
		UIManager.SetDepth(gameObject);
	}

	/// <summary>
	/// Hides the 3D gem and effect while the UI_BattleChooseLv3 window exists and shows them again
	/// once it is gone.
	/// </summary>
	private void Update()
	{
		if (!(m_ModelParent != null))
		{
			return;
		}
		if (UIManager.UIExist<UI_BattleChooseLv3>())
		{
			m_ModelParent.SetActive(false);
		}
		else if (!m_ModelParent.activeInHierarchy)
		{
			m_ModelParent.SetActive(true);
		}
	}

	/// <summary>
	/// On success it shows a hint, applies the returned item changes and switches to UnEquip
	/// without re-reading the equipment; on failure it only logs the error.
	/// </summary>
	private void OpenSlot(int index)
	{
		HttpCmd encodeCmd = HttpCmd.CmdOpenSlot(index);
		StartCoroutine(HttpBase.SendMsg(encodeCmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("openslot: " + strJson);
			PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
			if (ret == HttpResult.Success)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_EquipGem", "OpenHoleSuc"));
				PlayerData.UpdateItemChange(result.ItemChange, strJson);
				setBottomLabel(GemState.UnEquip);
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// On success it switches to UnEquip, removes the model, and refreshes the power-up window for
	/// the stored equipment index.
	/// </summary>
	private void GemOff(int index)
	{
		HttpCmd encodeCmd = HttpCmd.CmdGemOff(index);
		StartCoroutine(HttpBase.SendMsg(encodeCmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GemOff: " + strJson);
			PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
			if (ret == HttpResult.Success)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_EquipGem", "GemOffSuc"));
				PlayerData.UpdateItemChange(result.ItemChange, strJson);
				setBottomLabel(GemState.UnEquip);
				DeleteEffectAndGem();
				UIManager.GetEquipPowerUP().ResetData(m_CurEquipIndex);
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}
}
