/*
 * Shows tooltip bubbles next to a widget and short floating messages. ShowTips briefly changes the
 * anchor widget's pivot and shifts it 24 units toward the bubble side, reads that point's screen
 * position, passes it to setTips, then restores the widget's pivot and position. setTips moves the
 * shared tips object under the "UI Curtain" object, creating that object from its asset if it is
 * missing. For the chosen direction it sets pivots and alignment, and initTips places the
 * background, arrow and label and sizes the background around the text. MessageHint instead clones
 * the tips subtree, floats and fades it, and destroys the clone and the tips object after 2
 * seconds.
 */
using UnityEngine;

public class UI_Tips : MonoBehaviour {
	
	GameObject m_TipsObj;
	UILabel m_uiLabelTips;
	UILabel m_uiLabelIconName;
	UILabel m_uiLabelIconText;
	UILabel m_uiLabelItemName;
	
	GameObject m_TriangleBottom;
	GameObject m_TriangleLeft;
	GameObject m_TriangleTop;
	GameObject m_TriangleRight;
	GameObject m_Icon;
	GameObject m_bg;
	/// <summary>
	/// Side of the anchor the bubble sits on. Each value picks the arrow triangle, the pivots and
	/// the offsets used in ShowTips and setTips.
	/// </summary>
	public enum TipsTriDir {TopLeft, TopRight, Left, BottomLeft, BottomRight, Right};

    /// <summary>
    /// Scale returned by ScreenAutoFit; setTips multiplies the requested width by its x component.
    /// </summary>
    Vector2 m_ScreenScale;
	
	void Awake () {
        m_ScreenScale = UICommon.ScreenAutoFit(gameObject);
		
		m_TipsObj = transform.Find("tishi").gameObject;
		
		m_TriangleBottom = m_TipsObj.transform.Find("sanjiao").gameObject;
		m_TriangleBottom.SetActive(false);
		
		m_TriangleLeft= m_TipsObj.transform.Find("sanjiao1").gameObject;
		m_TriangleLeft.SetActive(false);
		
		m_TriangleTop= m_TipsObj.transform.Find("sanjiao3").gameObject;
		m_TriangleTop.SetActive(false);
		
		m_TriangleRight= m_TipsObj.transform.Find("sanjiao2").gameObject;
		m_TriangleRight.SetActive(false);
		
		m_Icon= m_TipsObj.transform.Find("tubiao").gameObject;
		
		m_uiLabelIconName = m_TipsObj.transform.Find("xingxitishi").GetComponent<UILabel>();
		m_uiLabelIconName.gameObject.SetActive(false);
		
		m_uiLabelIconText = m_TipsObj.transform.Find("daojumingzii").GetComponent<UILabel>();
		m_uiLabelIconText.gameObject.SetActive(false);
		
		m_uiLabelItemName = m_TipsObj.transform.Find("xingxitishi1").GetComponent<UILabel>();
		m_uiLabelItemName.gameObject.SetActive(false);
		
		m_bg = m_TipsObj.transform.Find("xingxitishi_bg").gameObject;
		
		m_uiLabelTips = transform.Find("tishi/tishiyu").GetComponent<UILabel>();
		m_uiLabelTips.fontSize = 24;
		m_uiLabelTips.transform.localPosition = new Vector3(0, 0, 0);
		m_uiLabelTips.alignment = NGUIText.Alignment.Center;
		m_uiLabelTips.pivot = UIWidget.Pivot.Center;
		m_uiLabelTips.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_uiLabelTips.gameObject.SetActive(false);
	}

	void Start () {
	}
	
	public static void ShowTips(GameObject parent, TipsTriDir dir, string des, int maxW) {
		// A parent without a UIWidget has no pivot to adjust, so no tip is shown.
		if (parent.GetComponent<UIWidget>() == null) {
			return;
		}
		
		Vector3 pos = new Vector3(0, 0, 0);
		UI_Tips tips = UIManager.GetTips();

		// 放大、缩小的时候可以保证父物体在正确的位置
		Vector3 parentPos = new Vector3(parent.transform.localPosition.x, parent.transform.localPosition.y, 0);
		UIWidget.Pivot parentPivot = parent.GetComponent<UIWidget>().pivot;
		
		// Each case sets the pivot to the edge or corner facing the bubble and moves the widget 24
		// units toward it, so the point read lies just outside the widget. Example: BottomLeft
		// uses the TopLeft pivot moved up 24, giving a point 24 units above the widget's top-left
		// corner, where the bubble's downward arrow points.
		switch (dir) {
		case TipsTriDir.BottomLeft:
            parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft;
            parent.transform.localPosition += new Vector3(0, 24, 0);
            pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		case TipsTriDir.Left:
			parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;
			parent.transform.localPosition += new Vector3(24, 0, 0);
			pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		case TipsTriDir.TopLeft:
			parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomLeft;
			parent.transform.localPosition += new Vector3(0, -24, 0);
			pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		case TipsTriDir.TopRight:
			parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
			parent.transform.localPosition += new Vector3(0, -24, 0);
			pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		case TipsTriDir.Right:
			parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
			parent.transform.localPosition += new Vector3(-24, 0, 0);
			pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		case TipsTriDir.BottomRight:
			parent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopRight;
			parent.transform.localPosition += new Vector3(0, 24, 0);
			pos = UICommon.GetScreenPos(parent.transform.position);
			break;
		}
		
		// The bubble is placed from this value, so restoring the widget afterwards does not move
		// the tip.
		tips.setTips(pos, dir, des, maxW);

        // Restores the pivot the widget had before.
        parent.GetComponent<UIWidget>().pivot = parentPivot;
		// Pivot first, then position: the saved local position is put back last, so the widget
		// ends where it started.
		parent.transform.localPosition = parentPos;
	}
	
	public static void CloseTips() {
		UIManager.DestroyTips();
	}	
	
	public static void MessageHint(GameObject parent, string des) {
		// The manager's tips instance serves as a template. The text is set and sized on it, its
		// tishi subtree is cloned, and the template's subtree is then hidden.
		UI_Tips uiTips = UIManager.GetTips();
		uiTips.setTips(des);
		GameObject tipsRoot = uiTips.getTipsObj();
		GameObject go = Instantiate(tipsRoot);

		// Finds the curtain by name, or creates it from the asset and names it so later lookups
		// here and in setTips find it.
		if (GameObject.Find("UI Curtain") == null)
        {
            parent = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
        }
        else
        {
            parent = GameObject.Find("UI Curtain");
        }

        parent.name = "UI Curtain";

        go.transform.parent = parent.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(0, -100f, 0f);
        go.SetActive(true);
		go.AddComponent<UIPanel>();

        UIManager.SetDepth(go);
		// Hides the template's tishi object; only the clone is seen.
		tipsRoot.SetActive(false);
		UICommon.SetLayerWithChild(go, 10);
		
		// Only direct children with a UIWidget animate. Each rises 30 units over 0.5 s while a
		// parallel sequence waits 1 s and then fades over 0.5 s, so it is gone 1.5 s after the
		// start.
		for (int i = 0; i < go.transform.childCount; i++) {
			Transform sTrans = go.transform.GetChild(i);
			UIWidget scale = sTrans.GetComponent<UIWidget>();
			if (scale != null) {
				ActionMoveBy moveBy = new ActionMoveBy(0.5f, new Vector3(0, 30, 0));
				ActionInterval aInterval = new ActionInterval(1.0f);
				ActionFadeOutNGUI aFadeOut = new ActionFadeOutNGUI(0.5f, 1.0f);
				iAction.AddAction(sTrans.gameObject, moveBy);
				iAction.AddAction(sTrans.gameObject, new ActionSequence(new ActionBase[] { aInterval, aFadeOut }));
			}
		}	
		
		// Runs at 2 s, after the 1.5 s fade has ended, and removes both the clone and the
		// template's object.
		iAction.AddActionCallbackDelay(uiTips.gameObject, 2.0f, () => {
			Destroy(uiTips.gameObject);
			Destroy(go);
		});
	}
	
	/// <summary>
	/// Puts the background at parentPos and the arrow and label at fixed offsets from it. It fixes
	/// the label width to maxW so the text wraps and grows in height, then sizes the background to
	/// the label plus 40 by 20 units. Example: with maxW 200 and a label 44 tall, the background
	/// becomes 240 by 64.
	/// </summary>
	private void initTips(Vector3 parentPos, GameObject tri, UISprite bg, UILabel tips, string des, 
		Vector3 triPos, Vector3 tipsPos, int maxW) {
		
		bg.gameObject.transform.localPosition = parentPos;
		bg.gameObject.SetActive(true);
		
		tri.transform.localPosition = parentPos + triPos;
		tri.SetActive(true);
		
		tips.width = maxW;
		tips.overflowMethod = UILabel.Overflow.ResizeHeight;
		tips.text = des;
		tips.fontSize = 18;
		tips.gameObject.transform.localPosition = parentPos + tipsPos;
		tips.gameObject.SetActive(true);
		
		// Comes after the text is set so the label's resulting height is the one used.
		bg.SetDimensions(tips.width + 40, tips.height + 20);
	}
	
	public void setTips(Vector3 parentPos, TipsTriDir dir, string des, int maxW) {

        // Example: maxW 300 with a screen scale x of 0.8 gives 240.
        maxW = (int)(maxW * m_ScreenScale.x);

		GameObject curtain;
		if (GameObject.Find("UI Curtain") == null)
		{
			curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
			curtain.name = "UI Curtain";
		}
		else
		{
			curtain = GameObject.Find("UI Curtain");
		}
		
		// Each call reparents the tips object under the curtain and resets it and its tishi child
		// to the curtain's origin, so parentPos is measured from there.
		gameObject.transform.parent = curtain.transform;
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		gameObject.transform.Find("tishi").localPosition = new Vector3(0, 0, 0);
		
		// Same layer 10 as the other curtain content in this file.
		UICommon.SetLayerWithChild(gameObject, 10);
		
		// The offsets mirror across cases. Bottom cases put the arrow 9 units below the bubble and
		// top cases 9 above, while right-anchored cases use negative x where the left ones use
		// positive. Label pivot and alignment follow the bubble's pivot, so text grows away from
		// the arrow.
		switch (dir) {
		case TipsTriDir.BottomRight:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomRight;
			m_uiLabelTips.pivot = UIWidget.Pivot.BottomRight;
			m_uiLabelTips.alignment = NGUIText.Alignment.Right;
			initTips(parentPos, m_TriangleBottom, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(-49, -9, 0), new Vector3(-20, 10, 0), maxW);
			break;
			
		case TipsTriDir.BottomLeft:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
			m_uiLabelTips.pivot = UIWidget.Pivot.BottomLeft;
			m_uiLabelTips.alignment = NGUIText.Alignment.Left;
			initTips(parentPos, m_TriangleBottom, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(49, -9, 0), new Vector3(20, 10, 0), maxW);
			break;
			
		case TipsTriDir.Left:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
			m_uiLabelTips.pivot = UIWidget.Pivot.Left;
			m_uiLabelTips.alignment = NGUIText.Alignment.Left;
			initTips(parentPos, m_TriangleLeft, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(-9, -2, 0), new Vector3(20, 0, 0), maxW);
			break;
			
			
		case TipsTriDir.TopRight:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopRight;
			m_uiLabelTips.pivot = UIWidget.Pivot.TopRight;
			m_uiLabelTips.alignment = NGUIText.Alignment.Right;
			initTips(parentPos, m_TriangleTop, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(-49, 9, 0), new Vector3(-20, -10, 0), maxW);
			break;
			
		case TipsTriDir.TopLeft:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopLeft;
			m_uiLabelTips.pivot = UIWidget.Pivot.TopLeft;
			m_uiLabelTips.alignment = NGUIText.Alignment.Left;
			initTips(parentPos, m_TriangleTop, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(49, 9, 0), new Vector3(20, -10, 0), maxW);
			break;
			
		case TipsTriDir.Right:
			m_bg.GetComponent<UISprite>().pivot = UIWidget.Pivot.Right;
			m_uiLabelTips.pivot = UIWidget.Pivot.Right;
			m_uiLabelTips.alignment = NGUIText.Alignment.Right;
			initTips(parentPos, m_TriangleRight, m_bg.GetComponent<UISprite>(),
					m_uiLabelTips, des, new Vector3(9, -2, 0), new Vector3(-20, 0, 0), maxW);
			break;
			
		}
	}
	
	/// <summary>
	/// Used by MessageHint: shows the label with the given text and sizes the background from the
	/// label's drawn extents, with the same 40 by 20 padding as initTips. Triangles and positions
	/// are left alone. Example: extents from x -60 to 60 and y -12 to 12 give 160 by 44.
	/// </summary>
	public void setTips(string des) {
		m_uiLabelTips.gameObject.SetActive(true);
		m_uiLabelTips.text = des;
		
		// 下面需要更具文本的描述调整背景板的长宽
		m_bg.GetComponent<UISprite>().SetDimensions((int)(m_uiLabelTips.drawingDimensions.z - m_uiLabelTips.drawingDimensions.x) + 40,
				(int)(m_uiLabelTips.drawingDimensions.w - m_uiLabelTips.drawingDimensions.y) + 20);
	}
	
	public GameObject getTipsObj() {
		return m_TipsObj;
	}
	
	void Update () {
		
	}
	
}
