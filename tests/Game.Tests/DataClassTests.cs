/*
 * Checks game rules against small tables that GameTestEnv.Start loads from name and JSON pairs.
 * Whether an equipment can level up depends on the coin cost in the tier column of the hero
 * wearing it. Rich text is checked as RTData surviving a JSON round trip, as the label and sprite
 * children CreateRichText builds, as a marked-up string that reuses a given label, and as
 * placement by pivot.
 */
using UnityEngine;
using Xunit;

// EquipWrapper's rules from table rows and the player's equipment; rich text through RTData and from a label.
public class DataClassTests
{
	[Fact]
	public void EquipCanLevelUpOnlyWithTheCoinsOfItsWearersTierColumn()
	{
		GameTestEnv.Start(("hero_info", "[{\"ID\":10002,\"Tier\":2}]"),
			("equip_info", "[{\"ID\":30001,\"Type\":1,\"LvLimit\":10}]"),
			// level 3 costs 100 coins for an armour (slot 1) of a tier 0 hero, 500 for a tier 2 hero
			("equip_lvup_cost", "[{\"Lv\":3,\"Equip_Tier0\":[0,100,0,0,0,0],\"Equip_Tier2\":[0,500,0,0,0,0]}]"));
		GameData.HeroListToDict();
		GameData.EquipListToDict();
		// Equipids links equipment index 7 to this tier 2 hero, so the cost comes from
		// Equip_Tier2.
		HeroWrapper.AddHero(GameJson.ToObject<NTM_Hero>("{\"index\":2,\"id\":10002,\"Equipids\":[7]}"));
		EquipWrapper.AddEquip(GameJson.ToObject<NTM_Equipment>("{\"index\":7,\"id\":30001,\"level\":3}"));

		PlayerData.Coin = 499;
		// 499 coins fall one short of the tier 2 cost; reading Equip_Tier0 would have allowed it
		// at 100.
		Assert.False(EquipWrapper.IsEquipLvup(7));
		PlayerData.Coin = 500;
		Assert.True(EquipWrapper.IsEquipLvup(7));
		Assert.True(EquipWrapper.IsHaveEquipCanLvUp(10002, (int)EquipWrapper.EquipOperateType.LV));
	}

	[Fact]
	public void RichTextRoundTripsThroughRTDataAndBuildsItsPieces()
	{
		GameTestEnv.Start();
		string json = "{\"info\":{\"x\":10,\"y\":20,\"w\":100000},\"nodes\":["
			+ "{\"type\":\"text\",\"text\":\"Gold \",\"fontSize\":22,\"color\":\"ff8000\",\"scale\":1},"
			+ "{\"type\":\"sprite\",\"atlas\":\"Prefabs/UI/Icons/Common/Common_Atlas\",\"sprName\":\"coin\",\"scale\":2}]}";

		// Data is turned to JSON and back, so the checks cover both conversions.
		RTData data = RichTextHelper.ToData(RichTextHelper.ToJson(RichTextHelper.ToData(json)));
		Assert.Equal(20f, data.info.y);
		Assert.Equal("ff8000", data.nodes[0].color);
		Assert.Equal("coin", data.nodes[1].sprName);

		GameObject root = RichTextHelper.CreateRichText(new GameObject("panel").transform, data);
		// The second number in a child's name follows its node's position in nodes.
		UILabel label = root.transform.Find("lab_0_0").GetComponent<UILabel>();
		Assert.Equal("Gold ", label.text);
		Assert.Equal(22, label.fontSize);
		// Each hex pair of "ff8000" is divided by 255: ff gives 1, 80 gives 128/255 and 00 gives
		// 0.
		Assert.Equal(new Color(1f, 128 / 255f, 0f), label.color);
		Transform spr = root.transform.Find("spr_0_1");
		Assert.Equal("coin", spr.GetComponent<UISprite>().spriteName);
		Assert.Equal(Vector3.one * 2, spr.localScale);
	}

	[Fact]
	public void RichTextOfALabelStartingWithAnIconKeepsTheLabelForItsText()
	{
		GameTestEnv.Start();
		UILabel label = new GameObject("lab").AddComponent<UILabel>();
		GameObject root = RichTextHelper.CreateRichText(new GameObject("panel").transform, "$$[[Prefabs/UI/Icons/Common/Common_Atlas$coin]]$$ 100", label);
		// The icon comes first and becomes spr_0_0 with no label, so the given label goes to the
		// text after it.
		Assert.Null(root.transform.Find("spr_0_0").GetComponent<UILabel>());
		Assert.Same(label, root.transform.Find("lab_0_1").GetComponent<UILabel>());
		Assert.Equal(" 100", label.text);
	}

	[Fact]
	public void RichTextOfALabelReadsAnIconsDecimalScaleOnACommaDecimalSystem()
	{
		GameTestEnv.Start();
		UILabel label = new GameObject("lab").AddComponent<UILabel>();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// The German culture uses a comma as the decimal separator, so "0.4" must still be read as
		// 0.4.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			GameObject root = RichTextHelper.CreateRichText(new GameObject("panel").transform, "$$[[Prefabs/UI/Icons/Common/Common_Atlas$coin$0.4]]$$ 100", label);
			Assert.Equal(Vector3.one * 0.4f, root.transform.Find("spr_0_0").localScale);
		}
		finally
		{
			// The culture is restored even on failure, so later tests parse numbers as before.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void RichTextPivotedAtTheTopHangsBelowItsAnchorAndAtTheBottomStandsOnIt()
	{
		GameTestEnv.Start();
		RTData data = new RTData();
		data.info.y = 20;
		data.info.pivot = UIWidget.Pivot.Top;
		data.nodes.Add(new RTNode { type = "text", text = "Gold", fontSize = 22 });
		// With a Top pivot, the font size of 22 is subtracted from y 20, giving -2; with a Bottom
		// pivot, y stays at 20.
		Assert.Equal(20f - 22f, RichTextHelper.CreateRichText(new GameObject("panel").transform, data).transform.localPosition.y);
		data.info.pivot = UIWidget.Pivot.Bottom;
		Assert.Equal(20f, RichTextHelper.CreateRichText(new GameObject("panel").transform, data).transform.localPosition.y);
	}
}
