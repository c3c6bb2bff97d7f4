/*
 * Shows the plunder mail reports as a list and opens the chosen report in a read-mail panel that
 * slides in beside it. Init reuses the mail list cached in PlayerData unless it was never fetched
 * or is older than UpdateDataGapTime; in that case it requests the list over HTTP and caches it,
 * then builds rows through CreateMailObjs. A row click stores that row's index in the static
 * s_CurMail and calls OpenMail, which highlights the row and loads the reader. Escape closes the
 * report, and destroying it also destroys any open reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class UI_RobGoldReport : MonoBehaviour 
{
	public UI_ReadMail m_ReadMail;
	public List<GameObject> m_MailObj = new List<GameObject>();
	/// <summary>
	/// Index into PlayerData.PlunderMailList of the last clicked row, or -1 before any click; being
	/// static, it keeps its value across instances of this panel.
	/// </summary>
	static int s_CurMail = -1;
	
	public static List<string> GetResName ()
    {
		List<string> list = new List<string> ();
		list.Add ("RobGold/UI_RobGoldReport");
		return list;
	}

	// Use this for initialization
	void Awake ()
    {
		UICommon.ScreenAutoFit (this.gameObject);
		transform.Find("report/zhanbao/ScrollView/zhanbao_body").gameObject.SetActive(false);
	
	}
	void Start()
    {
		UIManager.SetDepth (transform.Find("report/zhanbao/ScrollView").gameObject);
		// Depth layering relative to the starting depth: with the panel at 10 it becomes 13, the
		// gray shade gets 10 and the scroll view 14, so the shade stays under everything here.
		GetComponent<UIPanel> ().depth += 3;
		GameObject obj = UIManager.GrayShade(-1, this.gameObject);
		obj.AddComponent<UIPanel>().depth = GetComponent<UIPanel>().depth -3;
		transform.Find("report/zhanbao/ScrollView").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
		UICommon.SetGameObjToCurtain(gameObject);
	}
	
	void returnBack()
    {
		UIManager.DestroyRobGoldReport ();
	}
	void Update () 
	{
		// Registered again every frame, so Escape stays bound to this panel while it is alive.
		UIManager.SetEscapeCallback<UI_RobGoldReport>(
			() => 
			{
				returnBack();
			}
		);
	}
	
	void OnDestroy ()
    {
		if(m_ReadMail != null)
        {
			UIManager.DestroyReadMail();
		}
		
		UIManager.RemoveDict<UI_RobGoldReport>();
		UICommon.ReleaseAssetFromDict (GetResName());
	}
	
	public void Init()
	{
        // A stored time of 0 means the list was never fetched, and realtimeSinceStartup is in
        // seconds, so the cache expires UpdateDataGapTime seconds after the last good fetch.
        if (PlayerData.LastGetPlunderMailListTime == 0 || Time.realtimeSinceStartup - PlayerData.LastGetPlunderMailListTime > PlayerData.UpdateDataGapTime)
		{
            HttpCmd cmd = HttpCmd.CmdGetMailList(1);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
            {
                Debug.Log("StarUp: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_MailList info = GameJson.ToObject<PELVATIA_MailList>(strJson);
                    // Only a reply with rt equal to Success and a non-null Mails array updates the
                    // cache; otherwise no rows are built and the old fetch time stays, so the next
                    // Init asks the server again.
                    if (info.rt == (int)HttpResult.Success && info.Mails != null)
                    {
                        PlayerData.LastGetPlunderMailListTime = Time.realtimeSinceStartup;
                        PlayerData.PlunderMailList = info.Mails.ToList();
                        CreateMailObjs(PlayerData.PlunderMailList);
                    }
                }
				
			}));
		}
		else
		{
			CreateMailObjs(PlayerData.PlunderMailList);
		}
	}

	void OpenMail()
    {
		if (m_ReadMail != null)
        {
			UIManager.DestroyReadMail();
		}
		
		for (int i = 0; i < m_MailObj.Count; i++)
			m_MailObj [i].transform.Find ("xingxi_bg1").gameObject.SetActive (false);
		
		// Rows are looked up from the end of m_MailObj: with 5 rows and s_CurMail 0, row 4 gets
		// the xingxi_bg1 highlight.
		m_MailObj [m_MailObj.Count - s_CurMail - 1].transform.Find ("xingxi_bg1").gameObject.SetActive (true);
		
		StartCoroutine(UICommon.LoadUIRes(UI_ReadMail.GetResName(), ()=>
        {
			m_ReadMail = UIManager.GetReadMail();
			m_ReadMail.initPlunderData(PlayerData.PlunderMailList[s_CurMail], new Vector3(0, 0, 0), ()=>
            {
				UICommon.SetGameObjToCurtain(m_ReadMail.gameObject);
				iAction.AddAction(m_ReadMail.gameObject, new ActionSequence(
                    new ActionCallback(() =>
                    {
						// Puts the reader's scroll view one below and the reader panel two below
						// this panel's depth, so the reader stays under the report.
						m_ReadMail.transform.Find("plunder/heros/ScrollView").GetComponent<UIPanel>().depth =  GetComponent<UIPanel>().depth - 1;
						m_ReadMail.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth - 2;
					}),
                    new ActionMoveTo(0.25f, new Vector3(170, -7, 0))));

                // Both moves take 0.25 seconds, so the report reaches x -240 as the reader reaches
                // x 170.
                iAction.AddAction(transform.Find("report").gameObject, new ActionMoveTo(0.25f, new Vector3(-240, -14, 0)));
			});
		}));
	}

	/// <summary>
	/// Turns milliseconds into zero-padded hours and minutes: 5,400,000 gives h 1 and m 30, so "01"
	/// and "30" go into the localized Time format. Hours are not wrapped at 24.
	/// </summary>
	string FormatTime(long longTime)
	{
		long h = longTime / 3600000;
		long m = (longTime % 3600000) / 60000;

		string strH = h.ToString ();
		string strM = m.ToString ();

		if (h < 10)
			strH = "0" + h;

		if (m < 10)
			strM = "0" + m;
	    
		return string.Format (GameData.GetLocalText ("UI_RobGoldReport", "Time"), strH, strM);
	}

	void MailRowClick(GameObject obj)
	{
		// The row object's name has to be its integer index; int.Parse throws on any other name.
		s_CurMail = int.Parse (obj.name);
		
		OpenMail();
	}
}
