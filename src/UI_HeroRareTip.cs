/*
 * Builds a column of up to four pressable hero portraits from a list of hero IDs and shows a hero
 * tip while a portrait is held down. Awake caches a hidden portrait template. When
 * UIManager.GetFoodLv3 returns an object, Awake also moves this panel under that object's "pos"
 * child. Show clones the template once per ID, and each clone's icon is keyed in two dictionaries
 * that ShowTip reads back on press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_HeroRareTip : MonoBehaviour
{
	public GameObject mUI;

	private GameObject m_HeroHead;

	private UILabel m_LabDes;

	private GameObject m_HeroHeadParent;

	/// <summary>
	/// Maps each clone's icon object to the hero ID it shows. Keys are always freshly instantiated
	/// clones, so Add does not collide even if Show runs more than once.
	/// </summary>
	private Dictionary<GameObject, int> m_HeroHeadDic = new Dictionary<GameObject, int>();

	/// <summary>
	/// Maps the same icon objects to their slot index 0..3, which ShowTip uses to pick the tip
	/// layout.
	/// </summary>
	private Dictionary<GameObject, int> m_HeroHeadIndexDic = new Dictionary<GameObject, int>();

	private void Awake()
	{
		this.mUI = base.gameObject;
		// The template stays hidden and is only used as the source for clones.
		this.m_HeroHead = base.transform.Find("hero3/touxiang6").gameObject;
		this.m_HeroHead.SetActive(false);
		this.m_LabDes = base.transform.Find("hero3/get_lbl").gameObject.GetComponent<UILabel>();
		this.m_HeroHeadParent = base.transform.Find("hero3").gameObject;
		base.transform.Find("hero3/rb3").gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 400f, 0f);
		// Unity's object-to-bool conversion makes this false for a null or destroyed result, which
		// leaves the panel where it was loaded.
		if (UIManager.GetFoodLv3())
		{
			base.transform.parent = UIManager.GetFoodLv3().transform.FindChild("pos").transform;
			base.transform.localPosition = Vector3.zero;
			base.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	private void Start()
	{
	}

	public void Show(List<int> userlist)
	{
		for (int i = 0; i < userlist.Count; i++)
		{
			// Only the first four IDs get portraits; the rest of a longer list is ignored.
			if (i >= 4)
			{
				break;
			}
			this.CreateHeroHead(userlist[i], i);
		}
	}

	private void CreateHeroHead(int HeroID, int index)
	{
		GameObject heroHead = UnityEngine.Object.Instantiate(this.m_HeroHead);
		heroHead.name = HeroID.ToString();
		heroHead.SetActive(true);
		UISprite icon = heroHead.transform.FindChild("icon").GetComponent<UISprite>();
		UISprite iconBg = heroHead.transform.FindChild("icon_bg").GetComponent<UISprite>();
		UISprite frame = heroHead.transform.FindChild("frame").GetComponent<UISprite>();
		UISprite classIcon = heroHead.transform.FindChild("class_icon").GetComponent<UISprite>();
		// The icon needs a collider before UIEventListener can deliver press events to it.
		icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 0f);
		UIEventListener.Get(icon.gameObject).onPress = new UIEventListener.BoolDelegate(this.ShowTip);
		this.m_HeroHeadDic.Add(icon.gameObject, HeroID);
		this.m_HeroHeadIndexDic.Add(icon.gameObject, index);
		heroHead.transform.parent = this.m_HeroHeadParent.transform;
		heroHead.transform.localScale = new Vector3(1f, 1f, 1f);
		// Slots step down 114 units from y = 160, so indices 0..3 land at 160, 46, -68 and -182,
		// and all keep the template's x.
		heroHead.transform.localPosition = new Vector3(this.m_HeroHead.transform.localPosition.x, (float)(160 - index * 114), 0f);
		NGuiHelper.ChangeIconByID(icon, HeroID, string.Empty, false, false);
		NGuiHelper.ChangeIconByClass(classIcon, HeroWrapper.FindHeroInfo(HeroID).Class);
		// The frame follows the rarity of a matching owned hero. With no match the frame keeps its
		// cloned sprite, and with several matches the last one wins.
		for (int i = 0; i < PlayerData.Heros.Count; i++)
		{
			if (PlayerData.Heros[i].id == HeroID)
			{
				NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, PlayerData.Heros[i].Rare);
			}
		}
	}

	private void ShowTip(GameObject go, bool isPressed)
	{
		if (isPressed)
		{
			// Slots 0 and 1 use the top-right tip layout, and lower slots use bottom-right.
			if (this.m_HeroHeadIndexDic[go] <= 1)
			{
				UI_PicTips.ShowSignInHeroTips(go, this.m_HeroHeadDic[go], null, PicTipsBgType.VerticalTopRight, new Vector3(0f, 0f, 0f));
			}
			else
			{
				UI_PicTips.ShowSignInHeroTips(go, this.m_HeroHeadDic[go], null, PicTipsBgType.VerticalBottomRight, new Vector3(0f, 0f, 0f));
			}
		}
		else
		{
			// Releasing the press hides every open tip, not only this portrait's tip.
			UI_PicTips.OffAllTips();
		}
	}

	private void Update()
	{
	}

	public static List<string> GetResName()
	{
		return new List<string>
		{
			"HeroRareTip/UI_HeroRareTip"
		};
	}

	public void Close()
	{
		UIManager.DestroyHeroRareTip();
	}

	private void OnDestroy()
	{
	}
}
