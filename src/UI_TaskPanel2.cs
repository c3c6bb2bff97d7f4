using UnityEngine;
using System.Collections.Generic;

public class UI_TaskPanel2 : MonoBehaviour
{
	/// <summary>
	/// Lists the asset path this panel is loaded from; OnDestroy passes the same list to
	/// UICommon.ReleaseAssetFromDict.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>() { "Task/UI_TaskPanel2"};
	}

	int m_DialogID;
	System.Action m_NextFunc;
	MissionCallback m_MissionCallback;

	/// <summary>
	/// Is 0 on a 16:9 screen and grows on taller screens: 1920x1080 gives (1.7777778*1080/1920 -
	/// 1)*3 = 0, while 1024x768 gives (1.3333 - 1)*3 = 1. It shifts the clip region and each new
	/// bubble downward by 100 units per unit of factor.
	/// </summary>
	float m_AdjustFactor = (1.7777778f/Screen.width*Screen.height - 1)*3;


	GameObject m_LeftGroup;
	GameObject m_RightGroup;
	GameObject m_BtnSkip;

	UIPanel m_uiPanel;

	List<UnityEngine.GameObject> m_GroupList = new List<GameObject>();

	List<tbl_DialogInfo> m_DialogList;
	int m_DialogIndex = 0;

	/// <summary>
	/// Is false while the bubbles scroll, so NextDialog ignores taps until the callback queued at
	/// the end of NextDialog sets it back to true.
	/// </summary>
	bool m_MoveStop = true;
	int m_MainQuestID;
	
	
	/// <summary>
	/// InitData reads m_DialogID in Start, so one of these overloads has to be called before then.
	/// NextPanel runs whichever callback was stored.
	/// </summary>
	public void SetDialogID( int mainQuestID , int dialogID, System.Action nextFunc)
	{
		m_MainQuestID = mainQuestID;
		m_DialogID = dialogID;
		m_NextFunc = nextFunc;
	}
	
	/// <summary>
	/// Same as the overload above, but NextPanel calls this callback with m_MainQuestID.
	/// </summary>
	public void SetDialogID( int mainQuestID , int dialogID, MissionCallback missionCallback)
	{
		m_MainQuestID = mainQuestID;
		m_DialogID = dialogID;
		m_MissionCallback = missionCallback;
	}

	void Awake()
	{
		InitCtrl();
		transform.localScale *= 1.005f;
	}
	
	void Start()
	{
		// Every touch-up anywhere on screen advances the dialog. OnDestroy removes this handler.
		EasyTouch.On_TouchUp += OnTouchUp;
		UIManager.SetDepth(transform.Find("dialog").gameObject);
		InitData();
	
	}
	
	void OnDestroy()
	{
		// Closes the analytics pair opened in InitData. The event key is 700000 plus the dialog
		// ID, so dialog 12 gives "700012-…".
		TalkingGameHelper.OnEvent(string.Format("{0}-对话{1}号", 700000 + m_DialogID, m_DialogID), "End");
		EasyTouch.On_TouchUp -= OnTouchUp;
		UIManager.RemoveDict<UI_TaskPanel2>();
		
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void InitCtrl()
	{
		m_uiPanel = transform.Find("dialog").GetComponent<UIPanel>();
		m_uiPanel.clipping = UIDrawCall.Clipping.SoftClip;
		m_uiPanel.clipSoftness = new Vector2(0, 50);
		// The visible strip is 1136 wide and 250 tall, and its centre is lowered by
		// 100*m_AdjustFactor. Bubbles that scroll out of it fade over 50 units vertically.
		m_uiPanel.baseClipRegion = new Vector4(0, -100*m_AdjustFactor, 1136, 250);


		m_LeftGroup = transform.Find("dialog/group1").gameObject;
		// Both groups are hidden templates that NextDialog clones once per line.
		m_LeftGroup.SetActive(false);
		
		m_RightGroup = transform.Find("dialog/group2").gameObject;
		m_RightGroup.SetActive(false);
		
		
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){
			transform.Find("heipian/tiaoguo").GetComponent<UIAnchor>(),
			transform.Find("heipian/heipian").GetComponent<UIAnchor>(),
			transform.Find("heipian/heipian1").GetComponent<UIAnchor>(),
			transform.Find("heipian/jixuduihua").GetComponent<UIAnchor>(),
			transform.Find("heipian/duihuazhezhao__FHTBarV").GetComponent<UIAnchor>(),
		}
			,gameObject, null, false);
		
		
		m_BtnSkip = transform.Find("heipian/tiaoguo/icon_skip").gameObject;
		UIEventListener.Get(m_BtnSkip).onClick = BtnClick;
		
		m_uiLabelSkip = transform.Find ("heipian/tiaoguo/tiaoguo_wenzi").GetComponent<UILabel>();
		m_uiLabelContinute = transform.Find ("heipian/jixuduihua/jixuduihua_wenzi").GetComponent<UILabel>();
		SetLabelMultiLanguage();
		
		NGuiHelper.SetLabelFont(m_uiLabelSkip, 2, Color.black, "FZHTJW");
		NGuiHelper.SetLabelFont(m_uiLabelContinute, 2, Color.black, "FZHTJW");
		
	}

	UILabel m_uiLabelSkip;
	UILabel m_uiLabelContinute;
	
	void SetLabelMultiLanguage()
	{
		// 多语言文字移入LocalText表中
		m_uiLabelSkip.text = GameData.GetLocalText("UI_TaskPanel2","Skip");
		m_uiLabelContinute.text = GameData.GetLocalText("UI_TaskPanel2","ClickSkip");
	}

	void InitData()
	{
		TalkingGameHelper.OnEvent(string.Format("{0}-对话{1}号", 700000 + m_DialogID, m_DialogID), "Start");

		m_DialogList = QuestWrapper.GetDialogList(m_DialogID);
		NextDialog();
	}

	/// <summary>
	/// Each callback is cleared after it runs so it fires at most once. Destroy then triggers
	/// OnDestroy, which does the cleanup.
	/// </summary>
	void NextPanel()
	{
		if (m_NextFunc != null)
		{
			m_NextFunc();
			m_NextFunc = null;
		}

		if (m_MissionCallback != null)
		{
			m_MissionCallback(m_MainQuestID);
			m_MissionCallback = null;
		}
		Destroy(gameObject);
	}

	void NextDialog()
	{
		if (!m_MoveStop)
		{
			return;
		}

		// When the index equals Count, every line has been shown, so the next tap closes the
		// panel. The increment makes later taps (index > Count) do nothing, so NextPanel is not
		// reached twice this way. An empty list closes the panel on the first call.
		if (m_DialogIndex >= m_DialogList.Count)
		{
			if (m_DialogIndex == m_DialogList.Count)
			{
				m_DialogIndex++;
				NextPanel();
			}
			return;
		}

		tbl_DialogInfo talk = m_DialogList [m_DialogIndex];
		GameObject group = null;


		// Direction 0 builds a left-side bubble; any other value builds a right-side one.
		if (talk.Direction == 0)
		{
			group = Instantiate(m_LeftGroup);
			group.transform.parent = m_uiPanel.transform;
			group.transform.localScale = Vector3.one;

			// Places the clone below the visible strip in panel space. With a factor of 0 this is
			// -285 minus the panel's own y.
			Vector3 pos = new Vector3(m_LeftGroup.transform.localPosition.x, - (285f +100*m_AdjustFactor) - m_uiPanel.transform.localPosition.y, m_LeftGroup.transform.localPosition.z);
			group.transform.localPosition = pos;

		}
		else
		{
			group = Instantiate(m_RightGroup);
			group.transform.parent = m_uiPanel.transform;
			group.transform.localScale = Vector3.one;

			Vector3 pos = new Vector3(m_RightGroup.transform.localPosition.x,	- (285f + 100*m_AdjustFactor)- m_uiPanel.transform.localPosition.y, m_RightGroup.transform.localPosition.z);
			group.transform.localPosition = pos;
		}


		if (talk.Direction == 0)
		{

			UILabel name1 = group.transform.Find("words1").GetComponent<UILabel>();
			name1.gameObject.transform.localPosition += new Vector3(2,-2,0);
			name1.alignment = NGUIText.Alignment.Left;
			name1.pivot = UIWidget.Pivot.Left;
			UILabel text2 = group.transform.Find("words2").GetComponent<UILabel>();
			UISprite dikuang = group.transform.Find("dikuang").GetComponent<UISprite>();	
			UISprite jiantou = group.transform.Find("jiantou").GetComponent<UISprite>();
			UISprite talkerIcon = group.transform.Find("role2").GetComponent<UISprite>();
			int talkerID = talk.TalkerID;
			// A talker ID of -1 stands for the player's hero.
			if (talkerID == -1)
			{
				talkerID = HeroWrapper.Player.id;
			}
			name1.text = ResWrapper.GetName(talkerID, false, -1);
			NGuiHelper.ChangeTalkIconByID(talkerIcon, talkerID, "L");

			string content = talk.Content;
			Vector2 rect = new Vector2(text2.width, text2.height);
			// ResizeFreely lets the label grow to fit the text so its drawn width can be measured.
			// SetDimensions then keeps that width but restores the label's original height.
			text2.overflowMethod = UILabel.Overflow.ResizeFreely;	
			text2.pivot = UIWidget.Pivot.Left;
			text2.text = content;
			
			int width = (int)( text2.drawingDimensions.z - text2.drawingDimensions.x);

			// This is how far the frame is widened beyond a 260-unit base. For example, width 400
			// gives offset 140, so the frame grows 140 and the arrow shifts right 140; width 100
			// gives -160, which shrinks the frame. The value never goes below -1000.
			int offset = Mathf.Max(width - 260, -1000);

			text2.SetDimensions(width, (int) rect.y);
			text2.color = Color.black;

			dikuang.pivot = UIWidget.Pivot.Left;
			dikuang.SetDimensions(dikuang.width + offset, dikuang.height);

			jiantou.transform.localPosition += new Vector3(offset,0,0);

		}
		else
		{
			
			UILabel name3 = group.transform.Find("words3").GetComponent<UILabel>();
			name3.gameObject.transform.localPosition += new Vector3(0,-1,0);
			name3.alignment = NGUIText.Alignment.Right;
			name3.pivot = UIWidget.Pivot.Right;
			UILabel text4 = group.transform.Find("words4").GetComponent<UILabel>();
			UISprite dikuang1 = group.transform.Find("dikuang1").GetComponent<UISprite>();	
			UISprite jiantou = group.transform.Find("jiantou").GetComponent<UISprite>();
			UISprite talkerIcon = group.transform.Find("role4").GetComponent<UISprite>();
			UISprite dikuang_jiantou = group.transform.Find("dikuang_jiantou").GetComponent<UISprite>();
			int talkerID = talk.TalkerID;
			if( talkerID == -1)
			{
				talkerID = HeroWrapper.Player.id;
			}
			name3.text = ResWrapper.GetName(talkerID, false, -1);
			NGuiHelper.ChangeTalkIconByID(talkerIcon, talkerID,"R");
			// Right-side bubbles get a light green tint on both the frame and its tail.
			dikuang1.color = new Color(150f/255, 1, 150f/255);
			dikuang_jiantou.color = new Color(150f/255, 1, 150f/255);

			string content = talk.Content;
			Vector2 rect = new Vector2(text4.width, text4.height);
			text4.overflowMethod = UILabel.Overflow.ResizeFreely;	
			text4.pivot = UIWidget.Pivot.Right;
			text4.text = content;

			int width = (int)( text4.drawingDimensions.z - text4.drawingDimensions.x);

			// The same width rule as the left side applies, but the right bubble's arrow is not
			// moved.
			int offset = Mathf.Max(width - 260, -1000);
			
			text4.SetDimensions(width, (int) rect.y);
			text4.color = Color.black;

			dikuang1.pivot = UIWidget.Pivot.Right;
			dikuang1.SetDimensions(dikuang1.width + offset, dikuang1.height);

		}


		group.SetActive(true);
		// The newest bubble is kept at index 0.
		m_GroupList.Insert(0, group);

		m_MoveStop = false;
		// Only the two newest bubbles stay visible. The newest gets a bouncing arrow, the previous
		// one loses its arrow, and both scroll up 150 over 0.3s; every older bubble is hidden.
		for (int i = 0; i < m_GroupList.Count; i++)
		{
			GameObject child = m_GroupList[i];

			if (i > 1)
			{
				child.SetActive(false);
			}
			else
			{
				GameObject jiantou = child.transform.Find("jiantou").gameObject;

				if (i > 0)
				{
					jiantou.SetActive(false);
				}
				else
				{
					iAction.AddAction(jiantou, new ActionForever(new ActionSequence(new ActionMoveBy(0.3f, new Vector3(0, 5, 0)), new ActionMoveBy(0.3f, new Vector3(0, -5, 0)))));
				}

				iAction.AddAction(child, new ActionMoveBy(0.3f, new Vector3(0, 150, 0)));
			}
		}



		// The 0.3s wait matches the scroll duration, so the next tap is accepted only after the
		// move ends.
		iAction.AddAction(group, new ActionSequence(new ActionInterval(0.3f),new ActionCallback( ()=>{ m_MoveStop = true;})));



		m_DialogIndex++;
	}

	void BtnClick(GameObject button)
	{
		if (button == m_BtnSkip)
		{
			NextPanel();
		}
	}

	void OnTouchUp(Gesture act)
	{
		NextDialog();
	}
	
	void Update()
	{
		// Any town NPC dialog is closed on every frame while this panel exists.
		if (UIManager.UIExist<Town_NPCDialog>())
		{
			UIManager.DestroyTownNpcDialog();
		}


		// The Escape callback is re-registered each frame. It skips the dialog only while the skip
		// button is active in the hierarchy.
		UIManager.SetEscapeCallback<UI_TaskPanel2>(() => {

			if (m_BtnSkip.activeInHierarchy)
			{
				NextPanel();  
			}

		});
	}
}
