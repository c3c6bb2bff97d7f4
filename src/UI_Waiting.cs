/*
 * Shows a blocking waiting overlay. Awake covers the screen with a BoxCollider sized from
 * UICommon.GetScreenSize, and the panel depth is forced to 9999 on Start and on each enable. Init
 * activates the overlay, records the start time and hides the background, spinner and hint. Update
 * rotates the spinner and, once hideInterval seconds have passed, shows the background and
 * spinner.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Waiting : MonoBehaviour {
    UILabel m_LabelTimer;
    UILabel m_LabelHint;

    UISprite m_SprAnim;
    UISprite m_SprBg;
    float m_StartTime;
    float m_HideInterval = 1;

	public int Ref;

    public static List<string> GetResName()
    {
        return new List<string>() { "Prefabs/UI/Loading/UI_Waiting"};
    }
	// Use this for initialization
	void Awake () 
    {
        UICommon.ScreenAutoFit(gameObject, true);

        m_LabelHint = transform.Find("bar_fonts").GetComponent<UILabel>();
        m_LabelTimer = transform.Find("Timer").GetComponent<UILabel>();
        m_LabelTimer.text = string.Empty;
        m_SprBg = transform.Find("heipian").GetComponent<UISprite>();
        m_SprAnim = transform.Find("loadingwhite").GetComponent<UISprite>();
        UICommon.SetGameObjToCurtain(gameObject);
        Vector2 vec = UICommon.GetScreenSize();
        gameObject.AddComponent<BoxCollider>().size = new Vector3(vec.x, vec.y, 1);
	}

	void Start()
	{
		GetComponent<UIPanel> ().depth = 9999;
	}

	void OnEnable()
	{
		GetComponent<UIPanel> ().depth = 9999;
	}
	
	public void Init(float hideInterval)
    {
        gameObject.SetActive(true);
        m_HideInterval = hideInterval;
        // realtimeSinceStartup ignores Time.timeScale, so the delay still elapses while the game
        // is paused.
        m_StartTime = Time.realtimeSinceStartup;
        m_LabelHint.gameObject.SetActive(false);
        m_SprBg.gameObject.SetActive(false);
        m_SprAnim.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update () 
    {
        float time = Time.realtimeSinceStartup - m_StartTime;

        // The spinner turns 3 degrees every frame, even while it is hidden, so its speed depends
        // on the frame rate.
        m_SprAnim.transform.localEulerAngles += new Vector3(0, 0, 3f);

        if(time > m_HideInterval)
        {
            m_SprBg.gameObject.SetActive(true);
            m_SprAnim.gameObject.SetActive(true);
            // The hint label stays hidden even after the delay.
            m_LabelHint.gameObject.SetActive(false);
        }
	}
}
