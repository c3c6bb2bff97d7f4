using System.Collections.Generic;
using UnityEngine;
using Xunit;

// GameJson, GlobalTools, ResourceMgr and NGuiHelper as the game's code calls them.
public class HelperTests
{
	[Fact]
	public void RewardReplyIsReadIntoThePlayersItemsAndWrittenBack()
	{
		GameTestEnv.Start();
		ItemWrapper.SetItem(50002, 100);
		string json = "{\"rt\":0,\"err\":\"\",\"ItemChange\":{\"Multi\":{\"50002\":150},"
			+ "\"Unique\":[{\"index\":7,\"id\":30005,\"level\":1,\"exp\":0}]}}";

		PELVATIA_Common reply = GameJson.ToObject<PELVATIA_Common>(json);
		Assert.Equal(0, reply.rt);
		Dictionary<int, int> change = PlayerData.UpdateItemChange(reply.ItemChange, json);
		Assert.Equal(50, change[50002]);
		Assert.Equal(1, change[30005]);
		Assert.Equal(150, PlayerData.Coin);
		Assert.Equal(30005, EquipWrapper.GetPlayerEquipByIndex(7).id);

		PELVATIA_Common back = GameJson.ToObject<PELVATIA_Common>(GameJson.ToJson(reply));
		Assert.Equal(150, back.ItemChange.Multi["50002"]);
		Assert.Equal(30005, back.ItemChange.Unique[0].id);
	}

	[Fact]
	public void TableRowsAreReadAndWrittenBack()
	{
		string json = "[{\"Lv\":3,\"Cost\":20,\"Equip_Tier0\":[1,2],\"Equip_Tier1\":[3,4]},{\"Lv\":4,\"Cost\":30}]";
		List<tbl_EquipLvupCost> rows = GameJson.ToObject<List<tbl_EquipLvupCost>>(json);
		List<tbl_EquipLvupCost> back = GameJson.ToObject<List<tbl_EquipLvupCost>>(GameJson.ToJson(rows));
		Assert.Equal(2, back.Count);
		Assert.Equal(new[] { 3, 4 }, back[0].Equip_Tier1);
		Assert.Equal(30, back[1].Cost);
	}

	[Fact]
	public void TimeSpansAreFormattedAndGameDaysStartAtFive()
	{
		long span = ((26 * 60 + 3) * 60 + 4) * 1000L; // 1 day 2:03:04, in ms
		Assert.Equal("26:03:04", GlobalTools.FormatTime(span));
		Assert.Equal("1:02:03:04", GlobalTools.FormatTime3(span));
		Assert.Equal("02:03:04", GlobalTools.FormatTime3(span - 86400000L));
		Assert.Equal(new List<int> { 1, 2, 3, 4 }, GlobalTools.FormatTime4(span));
		Assert.Equal("00:00:00", GlobalTools.FormatTime(-5000));

		GameTestEnv.Start();
		long hour = 3600000L;
		Assert.Equal(5 * hour, GlobalTools.GetCreateTimeFrom5(28 * hour)); // 04:00 of day 2 is still day 1
		Assert.Equal(29 * hour, GlobalTools.GetCreateTimeFrom5(30 * hour));
	}

	[Fact]
	public void TextAssetIsLoadedOnceKeptAndReleased()
	{
		GameTestEnv.Start(("notes", "[1]"));
		string path = "Json/GameData/notes";
		TextAsset first = ResourceMgr.GetRes<TextAsset>(path, true);
		Assert.Equal("[1]", first.text);
		Assert.Same(first, ResourceMgr.GetRes<TextAsset>(path, true));

		ResourceMgr.ReleaseRes(path);
		Assert.Null(ResourceMgr.GetRes<TextAsset>(path));
	}

	[Fact]
	public void ItemIconFromTheTablesIsShownOnASpriteFoundInTheTree()
	{
		GameTestEnv.Start(("item_info", "[{\"ID\":50101,\"LookID\":900}]"),
			("res_info", "[{\"LookID\":900,\"Icon_2D\":[\"Item/Item_Atlas\",\"potion\"]}]"));
		GameObject root = new GameObject("UI_Bag");
		GameObject slot = new GameObject("slot");
		slot.transform.parent = root.transform;
		GameObject icon = new GameObject("icon");
		icon.transform.parent = slot.transform;
		UISprite sprite = icon.AddComponent<UISprite>();
		sprite.color = Color.gray;
		icon.SetActive(false);

		NGuiHelper.ChangeIconByID(GlobalTools.FindChild(root.transform, "icon").GetComponent<UISprite>(), 50101);
		Assert.Equal("potion", sprite.spriteName);
		Assert.NotNull(sprite.atlas);
		Assert.Equal(Color.white, sprite.color);
		Assert.True(icon.activeSelf);
	}
}
