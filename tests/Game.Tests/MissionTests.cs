using System.Collections.Generic;
using Xunit;

public class MissionTests
{
	static NTM_Mission M(int id, QuestState state, int schedule = 0) => new NTM_Mission { MissionID = id, State = (int)state, Schedule = schedule };

	// the quest-progress rule (PlayerData.UpdateQuests): an offered quest is Started, accepted and finished quests are
	// kept with their progress, a rewarded one leaves the list unless it is a seven-day quest (genre 4), and the main
	// quest is the first main-line quest not rewarded
	[Fact]
	public void QuestProgressRule()
	{
		GameHarness.Start();
		GameData.Init();
		List<PlayerData.QuestInfo> saved = new List<PlayerData.QuestInfo>(PlayerData.Quests);
		try
		{
			PlayerData.Quests.Clear();
			PlayerData.UpdateQuests(new[] { M(20001, QuestState.Started), M(40101, QuestState.Finished, 1) }, new[] { 10001 });
			Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
			Assert.Equal(10001, QuestWrapper.MainQuestID);
			Assert.Equal(QuestState.Started, QuestWrapper.MainQuestState);

			PlayerData.UpdateQuests(new[] { M(10001, QuestState.Accepted), M(20001, QuestState.Accepted, 2) }, null);
			PlayerData.UpdateQuestsCur(new[] { M(10001, QuestState.Finished, 1), M(20001, QuestState.Finished, 3) });
			Assert.Equal(QuestState.Finished, QuestWrapper.MainQuestState);
			Assert.Equal(3, PlayerData.Quests.Find(q => q.id == 20001).schedule);

			PlayerData.UpdateQuests(new[] { M(10001, QuestState.Rewarded, 1), M(20001, QuestState.Rewarded, 3), M(40101, QuestState.Rewarded, 1) }, new[] { 10002 });
			Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(10001));
			Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
			Assert.Equal(QuestState.Rewarded, PlayerData.GetQuestStateByID(40101));
			Assert.Equal(10002, QuestWrapper.MainQuestID);
		}
		finally
		{
			PlayerData.Quests.Clear();
			PlayerData.Quests.AddRange(saved);
			PlayerData.UpdateQuests(null, null);
		}
	}
}
