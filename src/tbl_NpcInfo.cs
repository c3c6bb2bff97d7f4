using UnityEngine;
#region Table
public class tbl_NpcInfo
{
	//台词1(0)
	public int[] Dialogue;
	
	//台词2(1)
	public int[] Dialogue2;
	
	//名字(2)
	public string Name;
	
	//对话使用的坐标(3)
	public float[] TalkPosition;
	
	//进行对话的范围(8)
    public float TalkDist;
	public int ID;
	
	public int LookID;
	
	//角色可以到达的场景(11)
    public string Level;
	
	//角色的坐标(12)
	public float[] Position;
	
	//角色的朝向(13)
	public float[] Rotation;
	
	//角色的缩放(14)
	public float[] Scale;
	
	//按钮的名字1(16)
	public string ButtonName;
	
	//按鈕的文字2(17)
	public string ButtonName2;
	
	//NPC的类型(18)
	public int Type;
	
	//等级限制(19)
	public int LevelLimit;
	
	//锁定功能(20)
	public int Open;
	
	//如果不是公會boss，值要是-1
	public int HeroID = -1;
	/// <summary>
	/// Any value other than -1 makes this NPC a guild boss, per GuildBoss below; keep the -1
	/// default for ordinary NPCs.
	/// </summary>
	public int WeaponStar = -1; // If this value contains a value other than -1, this npc will become a Guild boss.
	/// <summary>
	/// Used directly as the weapon look ID; values of -1 and below show no weapon.
	/// </summary>
	public int WeaponModel;	// This value will be -1 usually. But this will show a weapon on NPCs, if you pass the value, which is greater than -1.
	
	
	public int WeaponLookID
	{
		get{return WeaponModel;}
	}
	
	/// <summary>
	/// Returns null when LookID is -1; otherwise the first 3D model of the resource row, so that
	/// row must exist and have a non-empty Model3D.
	/// </summary>
	public string Prefab
	{
		get
		{
			if(LookID == -1)
				return null;
			else
				return GameData.FindResInfo(LookID).Model3D[0];
		}
	}
	
	/// <summary>
	/// True whenever WeaponStar differs from -1, whatever HeroID holds.
	/// </summary>
	public bool GuildBoss
	{
		get{return WeaponStar != -1;}
	}
}
#endregion
