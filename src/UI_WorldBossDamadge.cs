/*
 * Shows the world boss damage ranking: three top slots, a scrolling list from fourth place down,
 * and a row for the player's own rank. Awake builds the rows by cloning one content template
 * ("1/neirong") into the player row, slots 2 and 3, and scroll item 4. It collects the slots in
 * m_ItemList so that list index i is rank i+1. InitData fills the rows from a rank array that
 * holds first place at its end, notes the player's rank and damage when the player's ID appears,
 * and pushes them to UI_WorldBoss. Pressing a row shows a reward tip for that rank.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_WorldBossDamadge : MonoBehaviour
{
	private GameObject m_BtnBack;
	private GameObject m_ObjItem;
	
	private PELVATIA_BossRankList m_RankList;
	
	private int m_Rank = 0;
	private GameObject m_MyRank;
	private Vector3 m_NamePos;
	private int m_damage;
	private List<GameObject> m_ItemList = new List<GameObject>();
	
	public static List<string> GetResName()
	{
		List<string> list = new List<string> ();
		list.Add ("WorldBoss/UI_WorldBossDamadge");
		return list;
	}
	
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_WorldBossDamadge>();
		UICommon.ReleaseAssetFromDict(GetResName());
    }
	private void Awake()
	{
		UICommon.ScreenAutoFit (gameObject, true);
		UIManager.GrayShade (-1, gameObject,0.7f);
		m_BtnBack = transform.Find ("back").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;

		UILabel label = transform.Find("shishishanghai").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");
		transform.Find ("dikuang").gameObject.AddComponent<BoxCollider> ().size = new Vector3 (475, 520, 1);

		GameObject objOriginal = transform.Find ("1/neirong").gameObject;
		// The template's own local position is reused for the player-row clone. Slots 2, 3 and 4
		// instead place their clones at each slot's "pos" child.
		m_NamePos = objOriginal.transform.localPosition;
		m_MyRank = transform.Find ("wodepaiming").gameObject;

		GameObject obj = Instantiate (objOriginal);
		obj.transform.parent = m_MyRank.transform;
		obj.transform.localPosition = m_NamePos;
		obj.transform.localScale = Vector3.one;
		obj.name = "neirong";

		GameObject top1 = transform.Find ("1").gameObject;
		// Slot 1 already holds the template itself, so it gets no clone.
		m_ItemList.Add (top1);
		for (int i = 2; i <= 3; i ++) {
			GameObject obji = transform.Find(i.ToString()).gameObject;
			
			GameObject objj = Instantiate (objOriginal);
			objj.transform.parent = obji.transform;
			objj.transform.localPosition = obji.transform.Find("pos").localPosition;
			objj.transform.localScale = Vector3.one;
			objj.name = "neirong";
			
			m_ItemList.Add(obji);
		}

		m_ObjItem = transform.Find ("items/ScrollView/4").transform.gameObject;

		GameObject objit = Instantiate (objOriginal);
		objit.transform.parent = m_ObjItem.transform;
		objit.transform.localPosition = m_ObjItem.transform.Find("pos").transform.localPosition;
		objit.transform.localScale = Vector3.one;
		objit.name = "neirong";

		// After this, m_ItemList holds exactly slots 1 to 4 at indexes 0 to 3, and InitData relies
		// on that count.
		m_ItemList.Add (m_ObjItem); 
	}

	public void InitData (PELVATIA_BossRankList rankList)
	{
		m_RankList = rankList;
		// The rank array is read back to front. With 5 entries, slot 0 shows RankList[4], slot 2
		// shows RankList[2] and slot 3 shows RankList[1]. Slots with no entry are hidden.
		for (int i = 0; i < 3; i ++) {
			if( i < rankList.RankList.Length)
			{
				int index = (rankList.RankList.Length - i - 1) ;
				SetTop3(m_ItemList[i], rankList.RankList[index], i);
			}
			else
			{
				m_ItemList[i].SetActive(false);
			}
		}

		if (3 < rankList.RankList.Length) {
			int i = rankList.RankList.Length - 4;
			SetNormalRank(m_ItemList[3], rankList.RankList[i], 3);
		}
		else {
			m_ItemList[3].SetActive(false);
		}
		
		// Row pitch is the vertical distance from the scroll item to the "xian_pos" marker. Row i
		// (from 4 on) is placed (i - 3) pitches from slot 4, so the fifth entry sits one pitch
		// away.
		float a = transform.Find("items/ScrollView/xian_pos").localPosition.y - m_ObjItem.transform.localPosition.y;
		
		for(int i = 4; i < rankList.RankList.Length; i ++)
		{
			GameObject obj = NGuiHelper.CopyObj(m_ObjItem, (i+1).ToString());
			obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(0,a * (i - 3), 0);
			
			// The copy lands at index i only because the list held four slots before the loop.
			// InitData therefore expects to run once on a freshly built panel.
			m_ItemList.Add(obj);
			
			int index = (rankList.RankList.Length - i - 1);
			SetNormalRank(m_ItemList[i], rankList.RankList[index], i);
		}
		

		// m_Rank and m_damage stay 0 unless the player's ID was found in the rows just filled. If
		// it was, the shared WorldBossInfo is overwritten; if not, its earlier rank and damage are
		// shown unchanged.
		if (m_Rank > 0) {
			UI_WorldBoss.WorldBossInfo.Rank = m_Rank;
		}
		if (m_damage > 0) {
			UI_WorldBoss.WorldBossInfo.Damage = m_damage;
		}
		SetPlayerRank (m_MyRank, UI_WorldBoss.WorldBossInfo.Rank, UI_WorldBoss.WorldBossInfo.Damage);
		
		UIManager.GetWorldBoss ().SetRankAndDamadge (UI_WorldBoss.WorldBossInfo.Damage, UI_WorldBoss.WorldBossInfo.Rank);
		
	}

	private void SetTop3(GameObject obj, NTM_BossRankList info, int index)
	{
		UILabel labelRank = obj.transform.Find ("neirong/siming_wenzi").GetComponent<UILabel> ();
		labelRank.text = (index + 1).ToString ();
		
		UILabel labelName = obj.transform.Find ("neirong/wanjiamingzi_wenzi").GetComponent<UILabel> ();
		labelName.text = info.Name;
		
		UILabel labelDamadge = obj.transform.Find ("neirong/zuanshi_wenzi2").GetComponent<UILabel> ();
		labelDamadge.pivot = UIWidget.Pivot.Left;
		labelDamadge.overflowMethod = UILabel.Overflow.ResizeFreely;
		labelDamadge.text = info.Damage.ToString();

		// Top slots get a new 420 by 36 collider, whereas SetNormalRank resizes the collider its
		// row already carries.
		obj.AddComponent<BoxCollider>().size = new Vector3(420, 36, 1);
		UIEventListener.Get (obj).onPress = OnPress;
		
		// A match on the logged-in player's ID records this row's rank and damage for the player
		// row and the shared boss info.
		if (info.id == PlayerData.PID) {
			m_Rank = (index+1);
			m_damage = info.Damage;
		}
	}

	private void SetNormalRank(GameObject obj, NTM_BossRankList info, int index)
	{
		UILabel labelRank = obj.transform.Find ("neirong/siming_wenzi").GetComponent<UILabel> ();
		labelRank.text = (index + 1).ToString ();
		
		UILabel labelName = obj.transform.Find ("neirong/wanjiamingzi_wenzi").GetComponent<UILabel> ();
		labelName.text = info.Name;
		
		UILabel labelDamadge = obj.transform.Find ("neirong/zuanshi_wenzi2").GetComponent<UILabel> ();
		labelDamadge.pivot = UIWidget.Pivot.Left;
		labelDamadge.overflowMethod = UILabel.Overflow.ResizeFreely;
		labelDamadge.text = info.Damage.ToString();
		
		// Scroll rows reuse the collider already on the item template and its copies, with the
		// center raised 12 units.
		obj.GetComponent<BoxCollider> ().size = new Vector3 (420, 36, 1);
		obj.GetComponent<BoxCollider> ().center = new Vector3 (0, 12, 0);
		UIEventListener.Get (obj).onPress = OnPress;
		
		if (info.id == PlayerData.PID) {
			m_Rank = (index+1);
			m_damage = info.Damage;
		}
	}

	private void SetPlayerRank(GameObject obj, int rank, int damage)
	{
		UILabel labelRank = obj.transform.Find ("neirong/siming_wenzi").GetComponent<UILabel> ();
		// A rank of 0 or less means the player is unranked, so a localized out-of-rank text
		// replaces the number.
		if (rank > 0) {
			labelRank.text = rank.ToString ();
		} else {
			labelRank.text = GameData.GetLocalText("UI_WorldBossDamadge", "OutRank");
		}
		
		UILabel labelName = obj.transform.Find ("neirong/wanjiamingzi_wenzi").GetComponent<UILabel> ();
		labelName.text = PlayerData.NickName;
		
		UILabel labelDamadge = obj.transform.Find ("neirong/zuanshi_wenzi2").GetComponent<UILabel> ();
		labelDamadge.pivot = UIWidget.Pivot.Left;
		labelDamadge.overflowMethod = UILabel.Overflow.ResizeFreely;
		labelDamadge.text = damage.ToString();
		
		obj.AddComponent<BoxCollider> ().size = new Vector3 (420, 36, 1);
		obj.GetComponent<BoxCollider> ().center = new Vector3 (0, 12, 0);
		UIEventListener.Get (obj).onPress = OnPress;
	}
	
	//------------------------------------------------------------------------------
	private void OnPress(GameObject obj, bool state)
	{
		if (state) {
			if (m_MyRank == obj)
			{
				UnityEngine.Debug.Log ("m_MyRank");
				// The player row only opens a tip when this ranking contained the player. The tip
				// is built from the player's own leader, level, name and rarity, plus the reward
				// for m_Rank.
				if (m_Rank > 0) {
					PicTipsBgType type = PicTipsBgType.VerticalBottomRight;
					Vector3 v3 = new Vector3 (-10, -20, 0);

					tbl_WorldBossRankReward reward = GameData.GetWorldBossRankReward (m_Rank);

					NTM_BossRankList info = new NTM_BossRankList();
					info.Leader = HeroWrapper.GetTeamLeaderID();
					info.Lv = HeroWrapper.Player.level;
					info.Name = PlayerData.NickName;
					info.Rare = HeroWrapper.Player.Rare;
					info.Damage = m_damage;
					UI_PicTips.WorldBossRankUITips(obj.transform.Find ("neirong/siming_wenzi").gameObject, info, reward, type, v3);
				}
			}
			else
			{
				for (int i = 0; i < m_ItemList.Count; i ++)
				{
					if (m_ItemList[i] == obj)
					{
						UnityEngine.Debug.Log ("m_ItemList:" + i);
						PicTipsBgType type = PicTipsBgType.VerticalTopRight;
						Vector3 v3 = new Vector3 (-10, 30, 0);
						// Slots past index 5 (rank 7 and lower) put the tip below the row at
						// offset (-10, -20) instead of above it at (-10, 30).
						if (i > 5)
						{
							type = PicTipsBgType.VerticalBottomRight;
							v3 = new Vector3 (-10, -20, 0);
						}
						tbl_WorldBossRankReward reward = GameData.GetWorldBossRankReward (i + 1);

						// Uses the same back-to-front mapping as InitData, so slot i shows the
						// entry for rank i+1.
						int index = (m_RankList.RankList.Length - i - 1);

						UI_PicTips.WorldBossRankUITips(obj.transform.Find ("neirong/siming_wenzi").gameObject, m_RankList.RankList[index], reward, type, v3);
					}
				}
			}
		}else
		{
			// Releasing any row hides all tips.
			UI_PicTips.OffAllTips();
		}
	}

	//----------------------------------------------------------------------
	private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			UnityEngine.Debug.Log("m_BtnBack");
			returnBack();
		}
	}
	
	// Use this for initialization
	void Start()
	{
		UIScrollView scrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		scrollView.movement = UIScrollView.Movement.Vertical;
		UIManager.SetDepth (scrollView.gameObject);
	}

	//----------------------------------------------------------------------
	private void returnBack()
	{
		UIManager.DestroyWorldBossDamadge ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UIManager.SetEscapeCallback<UI_WorldBossDamadge> (() => {
			returnBack();
		});
	}
}
