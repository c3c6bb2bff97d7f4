/*
 * Supplies the exploration screen with a fixed list of two stage records, each holding a name,
 * seconds left, finder, difficulty and enemy level; the getter builds the list fresh on every read
 * of Stages.
 */
using System.Collections.Generic;

/// <summary>
/// 探索关卡数据包装类
/// </summary>
public class GoblinStage
{
	public string name; // /< 名字

	public int timeLeft; // /< 剩余时间（秒）

	public string finder; // /< 发现人

	public int difficulty; // /< 难度

	public int enemyLevel; // /< 敌人等级
}

/// <summary>
/// 探索界面数据包装器
/// </summary>
public class GoblinWrapper
{
	/// <summary>
	/// 关卡列表
	/// </summary>
	public static List<GoblinStage> Stages
	{
		get
		{
			// Each get creates a new list and new stage objects, so a caller may change the result
			// without affecting later reads.
			List<GoblinStage> list = new List<GoblinStage>();
			GoblinStage goblinStage = new GoblinStage();
			goblinStage.name = "宝箱1";
			goblinStage.timeLeft = 12;
			goblinStage.finder = "盖伦";
			goblinStage.difficulty = 1;
			goblinStage.enemyLevel = 30;
			list.Add(goblinStage);
			GoblinStage goblinStage2 = new GoblinStage();
			goblinStage2.name = "宝箱2";
			goblinStage2.timeLeft = 25;
			goblinStage2.finder = "赵信";
			goblinStage2.difficulty = 2;
			goblinStage2.enemyLevel = 31;
			list.Add(goblinStage2);
			return list;
		}
	}
}
