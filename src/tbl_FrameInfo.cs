/*
 * Plain row of a Rare value with two string arrays of frame names.
 */
using UnityEngine;
#region Table
public class tbl_FrameInfo
{
	//稀有度(1)
	public int Rare;
	
	//物品小图标框(17)
	public string[] Frame_Item_Small;	
	
	public string[] RarePic_Combo;	//合成や進化のターゲットに置けるRare素材（稀有度枠）
}
#endregion
