/// <summary>
/// ushort limits ids to 0 through 65535. Each request is odd and its response is the next even
/// number, for example 1001 and 1002.
/// </summary>
public enum   ProtoIDDefine : ushort
{
    //请求开始一场战斗
    BATTLE_START_REQUEST	=	1001,
	//开始战斗服务端返回
	BATTLE_START_RESPONSE	=	1002,
	//请求开始下一轮
	ROUND_START_REQUEST	=	1003,
	//开始一轮服务端返回
	ROUND_START_RESPONSE	=	1004,
	//请求技能释放
	SUPER_CAST_REQUEST	=	1005,
	//技能释放服务端返回
	SUPER_CAST_RESPONSE	=	1006,
}
