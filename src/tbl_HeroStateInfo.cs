/*
 * Data row whose four Anim getters read slots 0 to 3 of Anim, so Anim needs at least four entries
 * or they throw.
 */
using UnityEngine;
#region Table
public class tbl_HeroStateInfo
{
	//状态名称(2)
	public string StateName;
	
	//状态说明(3)
	public string State;
	
	//字体样式(4)
	public string Font;
	
	//状态颜色下方(5)
	public float[] ColorBottom;

	//状态颜色上方(6)
	public float[] ColorTop;

	//动画间隔(7)
	public float[] Anim;	
	public float AnimInterval
	{
		get{
			return Anim[0];
		}
	}
	
	public float AnimStaticTime
	{
		get{
			return Anim[1];
		}
	}
	public float AnimMoveTime
	{
		get{
			return Anim[2];
		}
	}
	public float AnimMoveSpeed
	{
		get{
			return Anim[3];
		}
	}
}
#endregion
