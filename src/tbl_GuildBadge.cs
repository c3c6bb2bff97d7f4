using UnityEngine;
#region Table
public class tbl_GuildBadge
{
	//标志ID:	
	public int ID;

	//类别:	
	public int Type;

	//纹章,2D:	
	public string Icon_2D;

	//纹章,3D:	
	public string Prefabs;
}
#endregion
