using UnityEngine;
#region Table
public class tbl_SickSkillInfo
{
	//技能ID(1):
	public int ID;

	//技能名称(2):
	public string Name;

	//技能资源ID(3):
	public int LookID;


	//是否有ioc界面素材
	public int IsInShop;

	//技能解放等级(20):
	public int LvLimit;

	//技能下一阶(21):	
	public int NextID;	

	//能力限定(30):	
	public int Class;

	//技能标识(32):	
	public int Tag;	

	//技能触发状态(37):	
	public int StateID;		

	//技能作用目标(38):	
	public string Target;

	//触发状态描述(39):	
	public string TriggerState;

	//技能类型(40):	
	public int Type;	

	//技能解放数据(41-50):	
	public int[] UnlockID;	

	//技能效果ID0(51-58):	
	public int[] SkillID0;	

	//技能效果ID1(59-66):	
	public int[] SkillID1;	

	//技能效果ID2(67-74):	
	public int[] SkillID2;	

	//技能效果ID3(75-82):	
	public int[] SkillID3;	

	//技能效果ID4(83-90):	
	public int[] SkillID4;	

	//技能效果ID5(91-98):	
	public int[] SkillID5;	

	//技能效果ID6(99-106):	
	public int[] SkillID6;	

	//技能特效ID0(107-114):	
	public int[] SkillEffect0;	

	//技能特效ID1(115-122):	
	public string[] SkillEffect1;	

	//技能特效名1(123-130):	
	public string[] SkillEffectName;	

	//功能开放条件(131):	
	public string SkillOpen;

	//稀有度参数(132-134):	
	public int[] RarePow;	

	//转生次数参数(135-137):	
	public int[] StarPow;	
	
	/// <summary>
	/// Seven slots, one for each of SkillID0 through SkillID6.
	/// </summary>
	public int[][] SkillID = new int[7][];
}
#endregion
