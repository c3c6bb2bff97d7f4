/*
 * A Unity panel behaviour for the Union/UI_MyTeams resource. Awake fits the panel to the screen,
 * hides the kuan and zhai children and routes the back button to BtnClick. Both that button and
 * the escape callback registered in Update end in returnBack, which asks UIManager to destroy the
 * panel. OnDestroy then removes the panel from UIManager's dictionary and releases the assets that
 * GetResName lists.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_MyTeams : MonoBehaviour {
	private GameObject m_BtnBack;

	/// <summary>
	/// OnDestroy passes this same list to ReleaseAssetFromDict, so any path added here is also
	/// released there.
	/// </summary>
	public static List<string> GetResName() {
		return new List<string> () {"Union/UI_MyTeams"};
	}

	private void OnDestroy() {
		UIManager.RemoveDict<UI_MyTeams> ();
		UICommon.ReleaseAssetFromDict (GetResName ());
	}

	private void Awake() {
		
		UICommon.ScreenAutoFit(gameObject);

		m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = this.BtnClick;



		transform.Find ("kuan").gameObject.SetActive (false);
		transform.Find ("zhai").gameObject.SetActive (false);

	}

	private void SetPLayerInfo()
	{
		UILabel name = transform.Find ("cyxx/name_lbl").GetComponent<UILabel> ();
		UILabel level = transform.Find ("cyxx/level_lbl").GetComponent<UILabel> ();
		UILabel sm_lv = transform.Find ("cyxx/sm_lbl").GetComponent<UILabel> ();
		


		UISprite icon = transform.Find ("iconInfo/icon").GetComponent<UISprite> ();

	}

	// Use this for initialization
	void Start () {
	}
		
	/// <summary>
	/// Builds one hero cell per entry by cloning the hidden zhanlipingzu template and laying the
	/// clones out in a row.
	/// </summary>
	private void setTeamInfo(GameObject obj){

		UILabel power_lbl=obj.transform.Find ("power_lbl").GetComponent<UILabel>();

		List<NTM_Hero> heroes = new List<NTM_Hero>();
		GameObject cell = obj.transform.Find ("zhanlipingzu").gameObject;
		cell.SetActive (false);
		// The gap between cells is the x distance from the template to the pos marker. For
		// example, a template at x=-100 and pos at x=-20 give 80, so hero i sits at -100 + 80*i.
		float between = obj.transform.Find("pos").localPosition.x - cell.transform.localPosition.x;	

		for ( int i = 0; i < heroes.Count; i++ ) {
			GameObject coder = NGuiHelper.CopyObj (cell,"hero" + i);
			coder.SetActive (true);
			coder.transform.localPosition = cell.transform.localPosition + new Vector3 (between * i,0,0);
				
			UISprite icon = coder.transform.Find ("touxiang_icon").GetComponent<UISprite> ();
			NGuiHelper.ChangeIconByID (icon, heroes [i].id);
			UISprite frame = coder.transform.Find ("touxiangkuang_icon").GetComponent<UISprite>();	// 图标框
			NGuiHelper.ChangeItemSmallFrameByRare (frame,heroes [i].Rare);
		}
	}
		
	private void BtnClick(GameObject obj) 
	{
		if(obj == m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			returnBack();
		}


	}


	private void returnBack()
	{
		UIManager.DestroyMyTeams ();
	}

	// Update is called once per frame
	void Update () {
		// This runs every frame, so the escape handler is registered again while the panel is
		// alive.
		UIManager.SetEscapeCallback<UI_SetUnionIcon> (delegate {
			returnBack ();
		});
	}

}
