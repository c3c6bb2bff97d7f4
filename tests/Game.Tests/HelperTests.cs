/*
 * Parses a reward reply with GameJson, applies its item changes through PlayerData, checks the
 * counts, the coin total and the equipment, then checks that the parsed reply survives a JSON
 * round trip.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// GameJson and PlayerData as the game's code calls them: a reply read into the player's items.
public class HelperTests
{
	[Fact]
	public void RewardReplyIsReadIntoThePlayersItemsAndWrittenBack()
	{
		GameTestEnv.Start();
		// Seeds 100 so that the reply's total of 150 gives a change of 50.
		ItemWrapper.SetItem(50002, 100);
		string json = "{\"rt\":0,\"err\":\"\",\"ItemChange\":{\"Multi\":{\"50002\":150},"
			+ "\"Unique\":[{\"index\":7,\"id\":30005,\"level\":1,\"exp\":0}]}}";

		PELVATIA_Common reply = GameJson.ToObject<PELVATIA_Common>(json);
		Assert.Equal(0, reply.rt);
		Dictionary<int, int> change = PlayerData.UpdateItemChange(reply.ItemChange, json);
		Assert.Equal(50, change[50002]);
		// The unique entry is expected to count as one item.
		Assert.Equal(1, change[30005]);
		Assert.Equal(150, PlayerData.Coin);
		Assert.Equal(30005, EquipWrapper.GetPlayerEquipByIndex(7).id);

		PELVATIA_Common back = GameJson.ToObject<PELVATIA_Common>(GameJson.ToJson(reply));
		Assert.Equal(150, back.ItemChange.Multi["50002"]);
		Assert.Equal(30005, back.ItemChange.Unique[0].id);
	}
}
