/*
 * Lists every rob title from GameData.GetRobTile as a vertical scroll of rows cloned from the
 * ixingxi template, each showing title, lower rank bound, item amounts and icon. The row whose
 * ShowRank range holds the player's honor gets a progress bar and the current-row look, and the
 * scroll view is moved so that row is in view. Awake sets up the scroll direction, back button,
 * light effect and shade, InitData builds the rows, and Start sets depths for the scroll view and
 * the light. Escape or the back button closes the panel through UIManager.DestroyRobHonor.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RobHonor : MonoBehaviour 
{
	/// <summary>
	/// Light effect attached to biaoti/guangxiao; Start needs it for its depth.
	/// </summary>
	private UI_PubsBackground m_Pb;
	/// <summary>
	/// Collects every row made by InitData, in the same order as the title list.
	/// </summary>
	private List<GameObject> m_TitleList = new List<GameObject>();

	#region Init

	public static List<string> GetResName ()
    {
		List<string> list = new List<string> ();
		list.Add ("Prefabs/UI/RobGold/UI_RobHonor");
		return list;
	}
	
	void OnDestroy ()
    {
		UIManager.RemoveDict<UI_RobHonor>();
		UICommon.ReleaseAssetFromDict (GetResName());
	}

	// Use this for initialization
	void Awake () 
	{
		UICommon.ScreenAutoFit (this.gameObject);

		UIManager.GrayShade(-1, this.gameObject);

		UIScrollView ScrollView = transform.Find ("xingxi/ScrollView").GetComponent<UIScrollView> ();
		ScrollView.movement = UIScrollView.Movement.Vertical;

		UIEventListener.Get (transform.Find ("back").gameObject).onClick = (UnityEngine.GameObject _obj) => 
		{
			returnBack();	
		};

		m_Pb = UI_PubsBackground.GetLight(transform.Find ("biaoti/guangxiao").gameObject, 0.3f);
		UICommon.SetGameObjToCurtain(this.gameObject);
	}

	public void InitData(int honor)
	{
		// The template is reset to the non-current look and hidden before cloning, so each clone
		// starts with xuetiao and jiantou off and shenhuang_di on, and only the matching row turns
		// them back.
		GameObject ItemClone = transform.Find ("xingxi/ScrollView/ixingxi").gameObject;

		ItemClone.transform.Find ("xuetiao").gameObject.SetActive (false);
		ItemClone.transform.Find ("jiantou").gameObject.SetActive (false);
		ItemClone.transform.Find ("shenhuang_di").gameObject.SetActive (true);
		ItemClone.transform.Find ("dangqian_di").gameObject.SetActive (false);

		ItemClone.SetActive (false);

		Vector3 BeginPos = ItemClone.transform.localPosition;
		// Row step comes from the ixingxi_pos marker; only its y part is used, so rows stack
		// straight down or up from the template.
		Vector3 SpaceSize = transform.Find ("xingxi/ScrollView/ixingxi_pos").localPosition - BeginPos;

		List<tbl_RobTitle> titleList = GameData.GetRobTile ();
		
		// j always equals i, so rows sit one step apart in table order.
		for(int i = 0, j = 0; i < titleList.Count; i++, j++)
		{
			GameObject Item = Instantiate(ItemClone);
			Item.transform.parent = ItemClone.transform.parent;
			Item.transform.localScale = new Vector3(1, 1, 1);
			// With BeginPos.y 100 and SpaceSize.y -80, row 2 lands at y -60.
			Item.transform.localPosition = BeginPos + (j) * new Vector3(0, SpaceSize.y, 0);

			Item.transform.Find ("name").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
			Item.transform.Find ("name").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			Item.transform.Find ("name").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			Item.transform.Find("name").GetComponent<UILabel>().text = titleList[i].Title;
			NGuiHelper.NGuiRebindFont (Item.transform.Find ("name"), "Fonts/FZHTJW");

			Item.transform.Find ("gongxun_shuzhi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
			Item.transform.Find("gongxun_shuzhi").GetComponent<UILabel>().text = titleList[i].ShowRank[0].ToString();
			NGuiHelper.NGuiRebindFont (Item.transform.Find ("gongxun_shuzhi"), "Fonts/FZHTJW");

			Item.transform.Find ("jinbi_wenzi2").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
			Item.transform.Find ("jinbi_wenzi2").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			Item.transform.Find ("jinbi_wenzi2").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			Item.transform.Find("jinbi_wenzi2").GetComponent<UILabel>().text = titleList[i].ItemNum[0].ToString();
			NGuiHelper.NGuiRebindFont (Item.transform.Find ("jinbi_wenzi2"), "Fonts/FZHTJW");

			// A second item amount of zero or less hides both zuanshi_wenzi2 and arouse_pic1 for
			// that row.
			if(titleList[i].ItemNum[1] > 0)
			{
				Item.transform.Find ("zuanshi_wenzi2").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
				Item.transform.Find ("zuanshi_wenzi2").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
				Item.transform.Find ("zuanshi_wenzi2").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
				Item.transform.Find("zuanshi_wenzi2").GetComponent<UILabel>().text = titleList[i].ItemNum[1].ToString();
				NGuiHelper.NGuiRebindFont (Item.transform.Find ("zuanshi_wenzi2"), "Fonts/FZHTJW");
			}
			else
			{
				Item.transform.Find ("zuanshi_wenzi2").gameObject.SetActive(false);
				Item.transform.Find ("arouse_pic1").gameObject.SetActive(false);
			}

			NGuiHelper.ChangeIconByLookID(Item.transform.Find("chenghao_icon").GetComponent<UISprite>(), titleList[i].LookID);
	
			// Both bounds are inclusive, so honor equal to ShowRank[1] still marks this row.
			if(honor >= titleList[i].ShowRank[0] && honor <= titleList[i].ShowRank[1])
			{
				Item.transform.Find ("xuetiao").gameObject.SetActive (true);
				Item.transform.Find ("jiantou").gameObject.SetActive (true);
				Item.transform.Find ("shenhuang_di").gameObject.SetActive (false);
				Item.transform.Find ("dangqian_di").gameObject.SetActive (true);
				Item.transform.Find ("gongxun_shuzhi").gameObject.SetActive(false);

				Item.transform.Find ("xuetiao/xuetiao_bantouming").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
				// Float division keeps the bar fraction: honor 150 with an upper bound of 300
				// scales the bar to 0.5 width from its left pivot.
				Item.transform.Find ("xuetiao/xuetiao_bantouming").localScale = new Vector3((float)honor / titleList[i].ShowRank[1],1,1);
				Item.transform.Find ("xuetiao/xuetiao1_wenzi").GetComponent<UILabel>().text = honor.ToString() + "/" + titleList[i].ShowRank[1].ToString();
				Item.transform.Find ("xuetiao/xuetiao1_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
				NGuiHelper.NGuiRebindFont (Item.transform.Find ("xuetiao/xuetiao1_wenzi"), "Fonts/FZHTJW");

				// Scrolls so the current row shows as the fifth one: the shift is (i - 4) *
				// SpaceSize.y, e.g. i 7 with step -80 gives -240. Setting clipOffset to that
				// amount while moving the panel by its negative keeps the clip window in place and
				// moves the content. Rows 0 to 4 cause no scroll.
				if(i > 4 && i < titleList.Count - 4)
				{
					UIPanel uiPanel = ItemClone.transform.parent.GetComponent<UIPanel>();	
					uiPanel.clipOffset = new Vector2(0, (BeginPos + (i) * new Vector3(0, SpaceSize.y, 0) - (BeginPos + 4 * new Vector3(0, SpaceSize.y, 0)) ).y);

					Transform TempTF = ItemClone.transform.parent;
					TempTF.localPosition = TempTF.localPosition - new Vector3(0, (BeginPos + (i) * new Vector3(0, SpaceSize.y, 0) - (BeginPos + 4 * new Vector3(0, SpaceSize.y, 0)) ).y, 0);
				}
				else if(i >= titleList.Count - 4 && titleList.Count > 8)
				{
					UIPanel uiPanel = ItemClone.transform.parent.GetComponent<UIPanel>();	
					uiPanel.clipOffset = new Vector2(0, (BeginPos + (titleList.Count - 4) * new Vector3(0, SpaceSize.y, 0) - (BeginPos + 4 * new Vector3(0, SpaceSize.y, 0)) ).y);
					
					Transform TempTF = ItemClone.transform.parent;
					TempTF.localPosition = TempTF.localPosition - new Vector3(0, (BeginPos + (titleList.Count - 4) * new Vector3(0, SpaceSize.y, 0) - (BeginPos + 4 * new Vector3(0, SpaceSize.y, 0)) ).y, 0);
				}
			}

			Item.SetActive(true);
			m_TitleList.Add(Item);
		}
	}

    #endregion

    /// <summary>
    /// Runs after Awake and after InitData if it was called right after creation, so depths cover
    /// the built rows and the light made in Awake.
    /// </summary>
    void Start()
    {
		UIManager.SetDepth(transform.Find("xingxi/ScrollView").gameObject);
		UIManager.SetDepth (m_Pb.gameObject);
    }

    void returnBack()
    {
		UIManager.DestroyRobHonor ();
	}

	void Update () 
	{
		UIManager.SetEscapeCallback<UI_RobHonor>(
			() => 
			{
				returnBack();
			}
		);
	}
}
