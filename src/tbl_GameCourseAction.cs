using UnityEngine;
#region Table
public class tbl_GameCourseAction
{
	/// <summary>
	/// Values follow the Type column: 0 click, 1 story, 2 UI animation; keep the order in step with
	/// the table.
	/// </summary>
	public enum CourseActionType{
		Click_Btn=0,    //点击操作
		Play_Story,     //播放剧情
		Play_UIAnim,    //播放UI动画
	};
	
	//引导ID(0):
	public int ID;
	
	//操作类型(1):（0 - 点击操作  1 - 播放剧情 2 - 播放UI动画）
	public int Type;
	
	//寻找目标路径(2-11):
	public string[] TargetPath;
}
#endregion
