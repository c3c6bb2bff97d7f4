using System.IO;
using BattleProto;
using ProtoBuf;
using Xunit;

public class BattleProtoTests
{
	[Fact]
	public void BattleStartReplyReadsBackItsSeedAndPart()
	{
		MemoryStream stream = new MemoryStream();
		Serializer.Serialize(stream, new ResBattleStart { battleseed = 12345, part = 2 });
		stream.Position = 0;
		ResBattleStart back = Serializer.Deserialize<ResBattleStart>(stream);
		Assert.Equal(12345, back.battleseed);
		Assert.Equal(2, back.part);
	}
}
