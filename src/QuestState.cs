/// <summary>
/// Three quest enums; QuestState starts at -1 for Error, and QuestTypeEnum starts at 1.
/// </summary>
public enum QuestState
{
    Error = -1,
    Started = 0,
    Accepted = 1,
    Finished = 2,
    Rewarded = 3,
    OverTime = 4,
}

public enum QuestType
{
	Defeat = 0,
	Dialogue = 1,
	NoReward = 2,
}

public enum QuestTypeEnum
{
	Achieve = 1,
	Daily = 2,
	Main = 3,
}
