/*
 * Holds one quest's state, progress counters, display text and rewards as plain public fields with
 * no behaviour of its own. The two reward lists start out empty, so callers can add to them
 * without null checks, while the reference fields m_Name and m_TaskDes stay null until assigned.
 */
using UnityEngine; 
using System.Collections.Generic;
using ProtoBuf;

public class MissionInfo
{
    public QuestState m_State;
	public int m_Id;                        //任务id
	public int m_Type;                      //任务类型（主线，支线，的日常），根据该类型去对应的表中去找对应的数据
    public int m_CurSchedule;               //当前进度
    public int m_QuestType;
    public int StageId;
	public int m_TotalSchedule;             //总进度
	public string m_Name;
	public int m_Gold;                      //星钻数量
	public int m_Exp;
	public int m_Power;
	public int m_MonthID;
	public int m_Ticket;
	public int m_Days;
	public int m_Tabs;
	public int m_MissionList;
	public JumpInterfaceType m_JumpType;
	public int m_Priority;
	public int m_DailyTaskType;
	public int m_PowerRewardState;          //领取体力奖励状态
	
	public List<int> m_RewardIds = new List<int>();
	public List<int> m_RewardNums = new List<int>();
	
	public string m_TaskDes;
    public int m_CompleteParam3;
}
