/*
 * Plain row linking a LookID to a TagID, a tag name and tag tips.
 */
using UnityEngine;

#region Table
public class tbl_HeroTagInfo
{
	//LookID(1 - 20)
	public int LookID;
	
	//TagID(21)
	public int TagID;
	
	//name(22)
	public string TagName;
	
	//tagtags(23)
	public string TagTips;
}
#endregion
