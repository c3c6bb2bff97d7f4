/*
 * Shows a scrollable help panel built from the guide rows that GameData returns for a UI name.
 * Awake hides the template item and records its position as the first slot. InitData puts the
 * first row into the title and clones the template once for each later row, stacking the clones
 * downward. The close button and Escape both call UIManager.DestroyGameIntroduction, and OnDestroy
 * releases the asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GameIntroduction : MonoBehaviour {
	UILabel m_Title = null;
	UIScrollView m_uiScrv = null;
	GameObject m_ItemObj = null;
	Vector3 m_Offset = Vector3.zero;
	Vector3 m_LastLabelLocation;
	GameObject m_BtnBack = null;
	GameObject m_Curtain = null;

	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, this.gameObject, 0.7f);

		m_BtnBack = transform.Find("guanbi").gameObject;
		
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		m_Title = transform.Find("jingjiecaipui_wenzi").GetComponent<UILabel>();
		m_Title.alignment = NGUIText.Alignment.Center;
		m_Title.pivot = UIWidget.Pivot.Center;
		m_Title.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		m_uiScrv = transform.Find("tankuang/tankuang/ScrollView").GetComponent<UIScrollView>();
		// This is the hidden template: clones take its parent and are placed at
		// m_LastLabelLocation.
		m_ItemObj = transform.Find("tankuang/tankuang/ScrollView/renrong1").gameObject;
		m_ItemObj.SetActive(false);
		m_Offset = new Vector3(0, transform.Find("tankuang/tankuang/ScrollView/renrong2").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
		m_uiScrv.movement = UIScrollView.Movement.Vertical;

		UISprite collider = transform.Find("didi").GetComponent<UISprite>();
		collider.gameObject.AddComponent<BoxCollider>().size = new Vector3((float)collider.width, (float)collider.height, 1);
		m_LastLabelLocation = m_ItemObj.transform.localPosition;

		SetUILayer();
	}
	
	void SetUILayer(){
		// The curtain is found or created and then named, but this panel is not moved under it;
		// only the layer of the panel and its children changes to 10.
		if(GameObject.Find("UI Curtain")==null){
			m_Curtain = GameObject.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
		}else{
			m_Curtain=GameObject.Find("UI Curtain").gameObject;
		}
		m_Curtain.name = "UI Curtain";
		UICommon.SetLayerWithChild(gameObject, 10);
	}
	
	void Start () {
		UIManager.SetDepth(m_uiScrv.gameObject);
	}
	public static List<string> GetResName()
	{
		List<string> resNameList = new List<string>{
			"Tips/UI_GameIntroduction",
		};
		return resNameList;
	}
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_GameIntroduction>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	void returnBack()
	{
		UIManager.DestroyGameIntroduction();
	}
	
	void Update(){
		UIManager.SetEscapeCallback<UI_GameIntroduction> (
			delegate() {
				returnBack();
			}
		);
	}
	public void InitData(string uiName)
	{
		List<tbl_GameGuide> tInfo = GameData.GetGuideByUI(uiName);
		// Row 0 only feeds the title, so the list needs at least one row. With exactly one row, no
		// items appear.
		m_Title.text = tInfo[0].Title;
		NGuiHelper.SetLabelFont(m_Title, 2, Color.black, "FZHTJW");
		
		for(int i = 1; i < tInfo.Count; i++)
		{
			GameObject go = Instantiate(m_ItemObj);
			go.transform.parent = m_ItemObj.transform.parent;
			go.transform.localPosition = m_LastLabelLocation;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.SetActive(true);
			UILabel title = go.transform.Find("neirongbiaoti").GetComponent<UILabel>();
			UILabel content = go.transform.Find("neirong").GetComponent<UILabel>();
			title.pivot = UIWidget.Pivot.Left;
			title.alignment = NGUIText.Alignment.Left;
			title.overflowMethod = UILabel.Overflow.ResizeFreely;
			content.pivot = UIWidget.Pivot.TopLeft;
			content.alignment = NGUIText.Alignment.Left;
			content.overflowMethod = UILabel.Overflow.ResizeHeight;
			title.text = tInfo[i].Title;
			content.text = tInfo[i].Content;
			// Changing the pivot from TopLeft to BottomLeft moves the label's local position down
			// by its resized height, so pointBefore minus pointAfter is minus that height. For
			// example, content 120 high gives -120, and the next item goes 55 + 120 = 175 lower.
			Vector3 pointAfter = content.transform.localPosition;
			content.pivot = UIWidget.Pivot.BottomLeft;
			Vector3 pointBefore = content.transform.localPosition;
			m_LastLabelLocation = m_LastLabelLocation + new Vector3(0, -55, 0) + new Vector3(0, (pointBefore - pointAfter).y, 0);
		}
	}

	void BtnClick(GameObject obj)
	{
		if(obj ==m_BtnBack)
		{
			returnBack();
		}

	}
}
