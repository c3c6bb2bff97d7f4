using UnityEngine;
#region Table
public class tbl_HeroFrameInfo
{
	//稀有度(1)
	public int Rare;
	
	//2D图片_对话用(6)
	public string[] Frame_Hero_Large;
	
	//角色小图标框(7)
	public string[] Frame_Hero_Small;
	
	//角色主页图标框(8)
	public string[] Frame_Hero_Middle;
	
	//角色图标框(9)
	public string[] Frame_Hero_Food;
	
	//角色图标框-大(10)
	public string[] Frame_Hero_Food_Large;
	
	//装备小图标框(12)
	public string[] Frame_Equip_Small;
	
	//英雄咕洞 的scrollView grid 所使用的碎片用图标框(17)
	public string[] Fragment_Frame;
}
#endregion
