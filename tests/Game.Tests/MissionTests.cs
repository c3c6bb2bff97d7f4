using Xunit;

// The quest-progress rule that every reply goes through (PlayerData.UpdateQuests, QuestWrapper.GetQuestInfoList).
public class MissionRuleTests
{
	static string Quest(int id, int genre, int param1) => "{\"MissionID\":" + id + ",\"Genre\":" + genre + ",\"Type\":5,\"Name\":\"q" + id
		+ "\",\"CompleteParam1\":" + param1 + ",\"Gold\":[50002,100],\"JumpInterface\":2,\"Reward1\":[-1,0],\"Reward2\":[-1,0],\"Reward3\":[-1,0],\"Reward4\":[-1,0]}";

	static NTM_Mission M(int id, QuestState state, int schedule = 0) => new NTM_Mission { MissionID = id, State = (int)state, Schedule = schedule };

	// an offered quest is Started, accepted and finished quests keep their progress, a rewarded one leaves the list
	// unless it is a seven-day quest (genre 4); the main quest is the first main-line quest not rewarded; the mission
	// list shows the side quests in progress with their progress against their goal
	[Fact]
	public void QuestProgressRule()
	{
		GameTestEnv.Start(("quest_info", "[" + Quest(10001, 3, 0) + "," + Quest(10002, 3, 0) + "," + Quest(20001, 2, 3) + "," + Quest(40101, 4, 1) + "]"),
			("hero_info", "[{\"ID\":10001,\"Class\":0}]"));
		PlayerData.Heros.Add(new NTM_Hero { index = 1, id = 10001 });

		PlayerData.UpdateQuests(new[] { M(20001, QuestState.Started), M(40101, QuestState.Finished, 1) }, new[] { 10001 });
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
		Assert.Equal(10001, QuestWrapper.MainQuestID);
		Assert.Equal(QuestState.Started, QuestWrapper.MainQuestState);

		PlayerData.UpdateQuests(new[] { M(10001, QuestState.Accepted), M(20001, QuestState.Accepted, 2) }, null);
		MissionInfo daily = QuestWrapper.GetQuestInfoList().Find(m => m.m_Id == 20001);
		Assert.Equal(2, daily.m_CurSchedule);
		Assert.Equal(3, daily.m_TotalSchedule);
		Assert.Equal(100, daily.m_Gold);
		Assert.DoesNotContain(QuestWrapper.GetQuestInfoList(), m => m.m_Id == 10001);

		PlayerData.UpdateQuestsCur(new[] { M(10001, QuestState.Finished, 1), M(20001, QuestState.Finished, 3) });
		Assert.Equal(QuestState.Finished, QuestWrapper.MainQuestState);
		Assert.Equal(QuestState.Finished, QuestWrapper.GetQuestInfoList().Find(m => m.m_Id == 20001).m_State);

		PlayerData.UpdateQuests(new[] { M(10001, QuestState.Rewarded, 1), M(20001, QuestState.Rewarded, 3), M(40101, QuestState.Rewarded, 1) }, new[] { 10002 });
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(10001));
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
		Assert.Equal(QuestState.Rewarded, PlayerData.GetQuestStateByID(40101));
		Assert.Equal(10002, QuestWrapper.MainQuestID);
	}
}
