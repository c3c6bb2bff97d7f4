using UnityEngine;

#region Table
/// <summary>
/// One row per town on the world map; RangeMin defaults to 1 when the table leaves it unset.
/// </summary>
public class tbl_TownInfo
{	
	//故事镜头(1)
	public string StoryCamera;
	
	//城镇的id(2)
	public string Level;
	
	//城镇开放的条件(3)
	public int RangeMin = 1;
	
	//城镇开放的条件(4)
	public int Range;
	
	//地图的底图(5)
	public int Index;

	//地图的名称(6)
	public string Name;
	
	//地图的icon列表(10)
	public string[] Icon;
	
	//地图的背景音乐(11)
	public string BGM;
	
	//托付关卡(12)
	public string StoryEntrust;
}
#endregion
