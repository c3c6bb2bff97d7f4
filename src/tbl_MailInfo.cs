using UnityEngine;
#region Table
public class tbl_MailInfo
{
	//郵便通知ID(0)
	public int Index;
	
	//タイプ(1)
	public int Type;
	
	//送信先(4)
	public string Sender;
	
	//主題(5)
	public string Theme;

	//内容(6)
	public string Content;
}
#endregion
