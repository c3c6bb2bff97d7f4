/*
 * Plain asset row keyed by LookID, holding 2D and 3D resource name arrays, effect id arrays and
 * scale values. tbl_NpcInfo.Prefab reads Model3D[0] of the row found for its LookID, so such rows
 * need at least one Model3D entry.
 */
using UnityEngine;
#region Table
public class tbl_ResInfo
{
	//LookID(0)
	public int LookID;
	
	//身体2D素材(5 - 6)
	public string[] Body_2D;
	
	//图鉴用2D素材(7)
	public string[] Book_2D;
	
	//Icon用2D素材(8 - 9)
	public string[] Icon_2D;
	
	//对话时的2D素材(10 - 12)
	public string[] Talk_2D;
	
	//interface内2D素材(13)
	public string[] InBattle_2D;
	
	public string[] Function_2D;
	
	//素材3D素材(33 - 34)
	public string[] Model3D;
	
	//(37 - 38)
	public int[] ShopEffect;
	
	//(39 - 40)
	public int[] SignEffect;
	
	//(41 - 42)
	public int[] EventEffect;
	
	//人物显示比例(48)
	public int ScaleInUI;
	
	//2D素材的显示比例(49)
	public float Scale_2D;
	
	//2D素材的显示坐标(50 - 52)
	public float[] Position_2D;
	
	//影子的比例(53)
	public float ShadowScale;
}
#endregion
