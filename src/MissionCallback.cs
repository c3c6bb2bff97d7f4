//回调参数为任务表中MISSION_COMMANDS字段
public delegate void MissionCallback(int missionid);
