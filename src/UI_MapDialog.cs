/*
 * Shows a short-lived speech bubble at a screen position on a shared curtain layer. Awake finds or
 * creates the single "UI Curtain" root, parents the bubble under it and hides it; SetPosAndContent
 * fills the label, sizes the background around the text, picks the left or right tail by which
 * half of the screen the point falls in, and destroys the bubble two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_MapDialog : MonoBehaviour
{
	private GameObject m_root;
	private GameObject m_Bg;
	private GameObject m_Left;
	private GameObject m_Right;
	private GameObject m_Words;

	public static List<string> GetResName()
	{
		var resList = new List<string>
		{
			"BattleChoose/UI_MapDialog",
			"Camera/UI_Curtain"
		};

		return resList;
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_MapDialog>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void Awake()
	{
        UICommon.ScreenAutoFit(gameObject, true);
        m_Bg = transform.Find("dialog/dikuang").gameObject;
		m_Left = transform.Find("dialog/weiba_left").gameObject;
		m_Right = transform.Find("dialog/weiba_right").gameObject;
		m_Words = transform.Find("dialog/words").gameObject;

		// Reuses an existing curtain so several dialogs share one root; otherwise the curtain
		// asset must already be in the dictionary, as GetResName lists it.
		if (GameObject.Find("UI Curtain") == null)
		{
			m_root = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
			m_root.name = "UI Curtain";
		}
		else
		{
			m_root = GameObject.Find("UI Curtain").gameObject;
		}

		gameObject.transform.parent = m_root.transform;
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		gameObject.transform.localPosition = new Vector3(0, 0, 0);

		// ResizeFreely with zero width lets the label size itself from its text, which
		// SetPosAndContent relies on to size the background.
		m_Words.GetComponent<UILabel>().overflowMethod = (UILabel.Overflow.ResizeFreely);
		m_Words.GetComponent<UILabel>().text = string.Empty;
		m_Words.GetComponent<UILabel>().width = 0;
		m_Words.GetComponent<UILabel>().fontSize = 24;
		UICommon.SetLayerWithChild(gameObject, (int)UICommon.UILayerName.Curtain);
		// Stays hidden until SetPosAndContent is called.
		gameObject.SetActive(false);
	}

	void Start()
	{

	}

	void Update()
	{
	}

	public void SetPosAndContent(string content, Vector3 pos)
	{
		// Cancels a pending destroy timer from an earlier call, so the bubble gets a fresh two
		// seconds.
		iAction.ClearAction(gameObject, true);
		gameObject.SetActive(true);

		UILabel textLabel = m_Words.GetComponent<UILabel>();
		textLabel.text = content;

		// The background is the label's drawn size plus 20 on each axis; text drawn 200 by 30
		// gives a 220 by 50 frame.
		m_Bg.GetComponent<UISprite>().SetDimensions((int)(textLabel.drawingDimensions.z - textLabel.drawingDimensions.x) + 20, (int)(textLabel.drawingDimensions.w - textLabel.drawingDimensions.y) + 20);

		// On the right half, bottom-right pivots make the bubble grow leftward from the tail
		// toward the centre; the left half mirrors this.
		if (pos.x > Screen.width / 2)
		{
			m_Bg.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
			m_Right.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
			m_Words.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
			m_Words.GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;

			// pos is a screen point converted through the curtain's own Camera child, then the
			// tail is shifted 20 left and 30 down locally; the words land back on the converted
			// point and the background 10 right and 10 below the words.
			m_Right.transform.position = m_root.transform.Find("Camera").GetComponent<Camera>().ScreenToWorldPoint(pos);
			m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x - 20, m_Right.transform.localPosition.y - 30, 0);
			m_Words.transform.localPosition = new Vector3(m_Right.transform.localPosition.x + 20, m_Right.transform.localPosition.y + 30, 0);
			m_Bg.transform.localPosition = new Vector3(m_Right.transform.localPosition.x + 30, m_Right.transform.localPosition.y + 20, 0);

			m_Right.SetActive(true);
			m_Left.SetActive(false);
		}
		else
		{
			m_Bg.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomLeft;
			m_Left.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomLeft;
			m_Words.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomLeft;
			m_Words.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;

			m_Left.transform.position = m_root.transform.Find("Camera").GetComponent<Camera>().ScreenToWorldPoint(pos);
			m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x + 20, m_Left.transform.localPosition.y - 30, 0);
			m_Words.transform.localPosition = new Vector3(m_Left.transform.localPosition.x - 20, m_Left.transform.localPosition.y + 30, 0);
			m_Bg.transform.localPosition = new Vector3(m_Left.transform.localPosition.x - 30, m_Left.transform.localPosition.y + 20, 0);

			m_Left.SetActive(true);
			m_Right.SetActive(false);
		}

		GameObject obj = gameObject;
		iAction.AddAction(obj, new ActionSequence(new ActionInterval(2f),
			new ActionCallback(delegate ()
			{
				Destroy(obj);
			})));
	}
}
