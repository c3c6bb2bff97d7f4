/*
 * Shows the result panel after a world boss fight: this fight's damage, the total damage, and a
 * row of icons for the items in PlayerData.BattleRewardsItemsAll. Awake caches the labels and
 * hides the item template, so Init must run after it. The back button and the escape key both lead
 * to returnBack, which queues UI_WorldBoss as the screen to return to, switches scene and destroys
 * the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WorldBossBattleEnd : MonoBehaviour
{
	private GameObject m_BtnBack;
	private UILabel m_LabelDamage;
	private UILabel m_LabelDamageSum;
	private GameObject m_ObjItem;

	public static List<string> GetResName()
	{
		List<string> list = new List<string> ();
		list.Add ("WorldBoss/UI_WorldBossBattleEnd");

		// The panel's resource list also carries UI_Taitou's. OnDestroy releases this same list,
		// so loading and release stay matched.
		list.AddRange (UI_Taitou.GetResName ());
		return list;
	}
	
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_WorldBossBattleEnd>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	private void Awake()
	{
		UICommon.ScreenAutoFit (gameObject, true);
		UIManager.GrayShadeBg (-1, gameObject,0.7f);
		m_BtnBack = transform.Find ("get/get_btn").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;
		
		m_ObjItem = transform.Find ("items/item").gameObject;
		m_ObjItem.SetActive (false);

		UILabel label = transform.Find ("jiuguan").GetComponent<UILabel> ();
		label.text = GameData.GetLocalText ("UI_WorldBossBattleEnd", "ChallengeOver");
		
		m_LabelDamage = transform.Find ("tiaozhan_shuzi").GetComponent<UILabel> ();
		// A left pivot with free resizing makes the number grow rightward from a fixed start,
		// whatever its length.
		m_LabelDamage.pivot = UIWidget.Pivot.Left;
		m_LabelDamage.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		m_LabelDamageSum = transform.Find ("tiaozhan_shuzi1").GetComponent<UILabel> ();
		m_LabelDamageSum.pivot = UIWidget.Pivot.Left;
		m_LabelDamageSum.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	public void Init (int damage, int damageSum)
	{
		m_LabelDamage.text = GlobalTools.GetDamadgeString(damage);
		m_LabelDamageSum.text = GlobalTools.GetDamadgeString(damageSum);
		
		Dictionary<int,int> dic = PlayerData.BattleRewardsItemsAll;
		int num = 0;
		foreach(KeyValuePair<int, int> pair in dic)
		{
			// Each reward clones the hidden template under the same parent and is named by its
			// item ID. Slots follow the dictionary's enumeration order.
			GameObject obj = Instantiate(m_ObjItem);

			obj.name = pair.Key.ToString();
			obj.SetActive(true);
			obj.transform.parent = m_ObjItem.transform.parent;
			obj.transform.localScale = Vector3.one;
			// Slots step 96 units right of the template, so the third reward (num 2) sits at +192.
			obj.transform.localPosition = m_ObjItem.transform.localPosition +  new Vector3(96*num, 0, 0 );

			int itemID = pair.Key;
			int itemnum = pair.Value;
			UISprite spr_icon = obj.transform.Find("icon").GetComponent<UISprite>();
			UI_ItemTips.SetItemTips(spr_icon.gameObject, itemID, itemnum, PicTipsBgType.HorizontalBottomLeft);
			// 道具图标
			NGuiHelper.ChangeIconByLookID(spr_icon, ResWrapper.GetLookID(itemID));
			UISprite spr_frame = obj.transform.Find("frame").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(spr_frame, itemID);
			UILabel labelNum = obj.transform.Find("num").GetComponent<UILabel>();
			labelNum.text = itemnum.ToString();
			
			num++;
		}
	}
	
	//----------------------------------------------------------------------
	private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
	}
	
	//----------------------------------------------------------------------
	private void returnBack()
	{
		UIManager.AddLastUI<UI_WorldBoss>();
		// The scene switch runs on UIManager's coroutine host rather than on this component,
		// because the next line destroys this panel and a coroutine started on it would stop with
		// it.
		UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_boss", true));
		UIManager.DestroyWorldBossBattleEnd();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Re-registers the escape handler every frame, pointing it at the same returnBack as the
		// back button.
		UIManager.SetEscapeCallback<UI_WorldBossBattleEnd> (() => {
			returnBack();
		});
	}
}
