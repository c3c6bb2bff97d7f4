using UnityEngine;

#region Table
public class tbl_QuestInfo
{
	//奨励 経験値(2)
	public int EXP;

	//依頼先ID(3)
	public int StartNPC;
	
	//依頼ID(4)
	public int EndNPC;
	//目標ID(5)
	public int TargetID;

	//依頼名(7)
	public string Name;
	//任務タイプ(8)
	public int Type;
	
	//ボス戦闘ID(9)
	public int Param;
	//推図ステージID(10)
	public int StageID;
	
	//任務中の対話数(11)
	public int[] Dialogue1;
	public int[] Dialogue2;
	public int[] Dialogue3;
	public int[] Dialogue4;
	public int[] Dialogue5;
	public int[] Dialogue6;
	public int[] Dialogue7;

	//報酬ゴールド(18)
	public int[] Gold;
	//次へ行き先(25)
	public int[] NextID;
	
	//報酬(32)
	public int[] Reward1;
	public int[] Reward2;
	public int[] Reward3;
	public int[] Reward4;
	public int[] Reward5;
	public int[] Reward6;
	public int[] Reward7;
	public int[] Reward8;
	//奨励報酬種類(39)
	public int RewardType;

	//任務ID(40)
	public int MissionID;
	//開放機能(41)
	public int OpenFuncID;
	
	//任務内容(42)
	public string MissionText;
	//期限(43)
	public int Days;
	//任務グループ(44)
	public int Tabs;
	
	//任務リスト(45)
	public int MissionList;
	//タイプ(46)
	public int Genre;

	//ジャンプインターフェース(47)
	public int JumpInterface;
	//完成条件パラメーター 1(48)
	public int CompleteParam1;
	//完成条件パラメーター 2(49)
	public int CompleteParam2;
	//完成条件パラメーター 3(50)
	public int CompleteParam3;
	//重要度(51)
	public int Priority;

	//マップ(52)
	public int Town;
}
#endregion
