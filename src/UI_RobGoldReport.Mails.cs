using UnityEngine;
using System.Collections.Generic;

public partial class UI_RobGoldReport : MonoBehaviour
{
	/// <summary>
	/// One row per plunder mail, cloned from the hidden "zhanbao_body" template, newest at the top: mail k is row
	/// Count-1-k and the row is named k, which MailRowClick reads back. Rows stack down by the height of the selection frame.
	/// </summary>
	void CreateMailObjs(List<PELVATIA_MailInfo> mails)
	{
		for (int i = 0; i < m_MailObj.Count; i++)
		{
			Destroy(m_MailObj[i]);
		}
		m_MailObj.Clear();
		GameObject template = transform.Find("report/zhanbao/ScrollView/zhanbao_body").gameObject;
		float rowHeight = template.transform.Find("xingxi_bg1").GetComponent<UIWidget>().height;
		for (int k = mails.Count - 1; k >= 0; k--)
		{
			GameObject row = NGuiHelper.CopyObj(template, k.ToString());
			row.transform.localPosition = template.transform.localPosition - new Vector3(0, rowHeight * m_MailObj.Count, 0);
			row.SetActive(true);
			row.transform.Find("xingxi_bg1").gameObject.SetActive(false);
			UIEventListener.Get(row).onClick = MailRowClick;
			m_MailObj.Add(row);
		}
	}
}
