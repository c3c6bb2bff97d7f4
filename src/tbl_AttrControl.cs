using UnityEngine;

#region Table
/// <summary>
/// Per-class, per-property stat modifiers; every stat here is a float multiplier or bonus.
/// </summary>
public class tbl_AttrControl
{
	//职业（0）
	public int Class;
	
	//enum(id:属性) (1)
	public int Property;
	
	//生命（2）	
	public float HP;
	
	//攻击力（3）
	public float AtkPoint;
	
	//魔攻	（4）
	public float MagicAtkPoint;
	
	//物理抗性（5）
	public float Armor;
	
	//魔法抗性（6）
	public float MagicResistance;
	
	//命中加成（7）
	public float HitPoint;
	
	//闪避加成（8）
	public float DodgePoint;
	
	//暴击加成（9）
	public float CritPoint;
	
	//抗暴击加成（10）
	public float AntiCritPoint;
}
#endregion
