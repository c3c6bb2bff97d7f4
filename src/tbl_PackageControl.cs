using UnityEngine;
#region Table
public class tbl_PackageControl
{
	//标签序号(id = 0):
    public int index;//标签序号

	//标签名(id = 1):
	public string Sprname;//标签名

	//页名(id = 2):
	public string pagename;//页名
}
#endregion
