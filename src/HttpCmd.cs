/*
 * Builds request descriptions for a game client. Each static factory returns a new HttpCmd whose
 * url joins one of three base addresses from HttpConfig (zone, login or game server) with a fixed
 * path. Its param is a Unity WWWForm filled with named fields. Strings and ints go in directly,
 * while arrays, lists and nested arrays are first turned into one text value by GameJson.ToJson.
 * Commands with no arguments mostly leave param null rather than sending an empty form. Channel,
 * version and device values are read from static PlayerData, GameInfo and VerCtrl members when the
 * factory runs, so they must already hold their values by then; no method here sends the request
 * or keeps the object it returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class HttpCmd
{
	/// <summary>
	/// Full request address, made by plain string concatenation of a base address and a path. Every
	/// path literal here starts with a slash and no separator is inserted, so a base that ends in a
	/// slash would give a doubled slash. The base is read at the moment the factory runs, so
	/// changing HttpConfig later does not affect commands already built.
	/// </summary>
	public string url;
	/// <summary>
	/// Form body for the request, or null for bodyless commands, so any code reading it must handle
	/// both. WWWForm keeps fields in the order AddField is called, which is why the ordering inside
	/// each factory is preserved as written.
	/// </summary>
	public WWWForm param;

	/// <summary>
	/// Leaves url and param at null. The factories fill them immediately, either in an object
	/// initializer or by assignment on the next lines.
	/// </summary>
	public HttpCmd()
	{
	}

	/// <summary>
	/// Asks the zone server for an address and identifies the client with six fields: channel,
	/// version, own channel id, MAC, phone type and IMEI. CmdGetServerList sends the same six keys
	/// in the same order to a different path, so the two only stay in step if they are edited
	/// together.
	/// </summary>
	public static HttpCmd CmdGetAddr()
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.ZoneSvrUrl + "/getaddr",
			param = new WWWForm()
		};
		// Version goes in exactly as VerCtrl.Version holds it. CmdGetUpdateInfo is the one command
		// that rewrites it before sending.
		httpCmd.param.AddField("channel", PlayerData.Channel);
		httpCmd.param.AddField("version", VerCtrl.Version);
		httpCmd.param.AddField("channelid", PlayerData.SelfChannel);
		httpCmd.param.AddField("mac", GameInfo.MacAddr);
		httpCmd.param.AddField("phonetype", GameInfo._PhoneType);
		httpCmd.param.AddField("imei", GameInfo._IMEI);
		return httpCmd;
	}

	/// <summary>
	/// Sends a name and password to the login server under the short keys na and pwd, plus the
	/// channel read from PlayerData at call time. Both strings are added exactly as passed in.
	/// CmdRegister builds the same three fields for the register path.
	/// </summary>
	public static HttpCmd CmdLogin(string user, string pwd)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.LoginSvrUrl + "/login/login",
			param = new WWWForm()
		};
		httpCmd.param.AddField("na", user);
		httpCmd.param.AddField("pwd", pwd);
		httpCmd.param.AddField("channel", PlayerData.Channel);
		return httpCmd;
	}

	/// <summary>
	/// Targets the same /login/login path as CmdLogin but with a different field set. Channel comes
	/// from the argument instead of PlayerData, the id is sent under the key userid, and no name or
	/// password is included.
	/// </summary>
	public static HttpCmd CmdLoginKK(string channel, string client_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.LoginSvrUrl + "/login/login",
			param = new WWWForm()
		};
		// Both values are written to the Unity log before they are added to the form. The log
		// label says userid because that is the key client_id is sent under.
		Debug.Log("channel: " + channel);
		Debug.Log("userid: " + client_id);
		httpCmd.param.AddField("channel", channel);
		httpCmd.param.AddField("userid", client_id);
		return httpCmd;
	}

	/// <summary>
	/// Field for field the same as CmdLogin (na, pwd, channel). It differs only in posting to
	/// /login/register.
	/// </summary>
	public static HttpCmd CmdRegister(string user, string pwd)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.LoginSvrUrl + "/login/register",
			param = new WWWForm()
		};
		httpCmd.param.AddField("na", user);
		httpCmd.param.AddField("pwd", pwd);
		httpCmd.param.AddField("channel", PlayerData.Channel);
		return httpCmd;
	}

	/// <summary>
	/// Requests the account's player list from the game server. Param stays null, so the request
	/// carries no form body.
	/// </summary>
	public static HttpCmd CmdGetPlayer()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/startgame/getmyplayers",
			param = null
		};
	}

	/// <summary>
	/// Same six identity fields, in the same order, as CmdGetAddr, sent to the zones path of the
	/// zone server.
	/// </summary>
	public static HttpCmd CmdGetServerList()
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.ZoneSvrUrl + "/zones",
			param = new WWWForm()
		};
		httpCmd.param.AddField("channel", PlayerData.Channel);
		httpCmd.param.AddField("version", VerCtrl.Version);
		httpCmd.param.AddField("channelid", PlayerData.SelfChannel);
		httpCmd.param.AddField("mac", GameInfo.MacAddr);
		httpCmd.param.AddField("phonetype", GameInfo._PhoneType);
		httpCmd.param.AddField("imei", GameInfo._IMEI);
		return httpCmd;
	}

	/// <summary>
	/// Requests update information from the zone server. It is the only command that sends the
	/// version in rewritten form, and it puts channelid before channel.
	/// </summary>
	public static HttpCmd CmdGetUpdateInfo()
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.ZoneSvrUrl + "/updateinfo",
			param = new WWWForm()
		};
		// Every dot becomes an underscore. For example, a VerCtrl.Version of "1.2.30" is sent as
		// "1_2_30", while a version with no dots passes through unchanged.
		string value = VerCtrl.Version.Replace(".", "_");
		httpCmd.param.AddField("channelid", PlayerData.SelfChannel);
		httpCmd.param.AddField("channel", PlayerData.Channel);
		httpCmd.param.AddField("version", value);
		httpCmd.param.AddField("mac", GameInfo.MacAddr);
		httpCmd.param.AddField("phonetype", GameInfo._PhoneType);
		httpCmd.param.AddField("imei", GameInfo._IMEI);
		// Prints the raw and rewritten version side by side so they can be compared. Each label is
		// joined to its value with no separator.
		Debug.Log("channelid" + PlayerData.SelfChannel);
		Debug.Log("channel" + PlayerData.Channel);
		Debug.Log("version" + VerCtrl.Version);
		Debug.Log("version2" + value);
		return httpCmd;
	}

	/// <summary>
	/// Every other factory here takes its base from HttpConfig, but this one uses a fixed absolute
	/// address. Param is never assigned, so it keeps the null left by the constructor.
	/// </summary>
	public static HttpCmd CmdGetServerList_Loco()
	{
		HttpCmd httpCmd = new HttpCmd();
		// Every part of the address, including the trailing path segments, lives in this one
		// literal, so retargeting this request means editing the string itself.
		httpCmd.url = "http://serverlist.example:50000/148/0.930.001/214890201/";
		return httpCmd;
	}

	/// <summary>
	/// Opens a session for the chosen player id and attaches channel and device details. The pid is
	/// followed by eight fields read from PlayerData and GameInfo at call time.
	/// </summary>
	public static HttpCmd CmdInitPlayer(int pid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/startgame/initplayer",
			param = new WWWForm()
		};
		// This uses the int overload of WWWForm.AddField, which stores the number as its decimal
		// text. For example, pid 42 arrives as "42".
		httpCmd.param.AddField("pid", pid);
		httpCmd.param.AddField("channelid", PlayerData.SelfChannel);
		httpCmd.param.AddField("channel", PlayerData.Channel);
		// From here on the keys and order match the tail of CmdCreatePlayer exactly: os,
		// device_id, osversion, phonetype, imei, idfa.
		httpCmd.param.AddField("os", GameInfo.OS);
		httpCmd.param.AddField("device_id", GameInfo._DeviceID);
		httpCmd.param.AddField("osversion", GameInfo._OsVersion);
		httpCmd.param.AddField("phonetype", GameInfo._PhoneType);
		httpCmd.param.AddField("imei", GameInfo._IMEI);
		httpCmd.param.AddField("idfa", GameInfo._IDFA);
		return httpCmd;
	}

	/// <summary>
	/// Creates a player from a name and an integer type, then appends channelid, channel and the
	/// same six device fields as CmdInitPlayer in the same order.
	/// </summary>
	public static HttpCmd CmdCreatePlayer(string name, int type, string os, string model)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/startgame/newplayer",
			param = new WWWForm()
		};
		// The name string is added as given. No trimming or length check happens in this method.
		httpCmd.param.AddField("name", name);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("channelid", PlayerData.SelfChannel);
		httpCmd.param.AddField("channel", PlayerData.Channel);
		httpCmd.param.AddField("os", GameInfo.OS);
		httpCmd.param.AddField("device_id", GameInfo._DeviceID);
		httpCmd.param.AddField("osversion", GameInfo._OsVersion);
		httpCmd.param.AddField("phonetype", GameInfo._PhoneType);
		httpCmd.param.AddField("imei", GameInfo._IMEI);
		httpCmd.param.AddField("idfa", GameInfo._IDFA);
		return httpCmd;
	}

	/// <summary>
	/// Sends the target town as id.
	/// </summary>
	public static HttpCmd CmdSwitchTown(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/switchtown",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Deletes a player. The id goes under pid, the same key CmdInitPlayer uses.
	/// </summary>
	public static HttpCmd CmdRemovePlayer(int pid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/startgame/removeplayer",
			param = new WWWForm()
		};
		httpCmd.param.AddField("pid", pid);
		return httpCmd;
	}

	/// <summary>
	/// The flag index is sent under the lowercase key flagindex.
	/// </summary>
	public static HttpCmd CmdSetFlag(int flagIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/setflag",
			param = new WWWForm()
		};
		httpCmd.param.AddField("flagindex", flagIndex);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless command: param is null, so only the path tells the server what to do.
	/// </summary>
	public static HttpCmd CmdQuestReset()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/resetmission",
			param = null
		};
	}

	/// <summary>
	/// Writes the quest id to the log at warning level before building the request. Accept and
	/// complete both send the id under missionid.
	/// </summary>
	public static HttpCmd CmdQuestAccept(int questID)
	{
		Debug.LogWarning("CmdQuestAccept " + questID);
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/town/missionaccept";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("missionid", questID);
		return httpCmd;
	}

	/// <summary>
	/// Same missionid field as CmdQuestAccept, posted to the missioncomplete path instead.
	/// </summary>
	public static HttpCmd CmdQuestComplete(int questID)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/missioncomplete",
			param = new WWWForm()
		};
		httpCmd.param.AddField("missionid", questID);
		return httpCmd;
	}

	/// <summary>
	/// The notice id travels under the generic key id.
	/// </summary>
	public static HttpCmd CmdNoticeAward(int noticeId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/noticeaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", noticeId);
		return httpCmd;
	}

	/// <summary>
	/// Sends the dialog id under dialogid to the town path.
	/// </summary>
	public static HttpCmd CmdRequestDialog(int dialogid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/requestdialog",
			param = new WWWForm()
		};
		httpCmd.param.AddField("dialogid", dialogid);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to the activemodule path.
	/// </summary>
	public static HttpCmd CmdActiveModule(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/activemodule",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Starts a stage battle. Type is added first and the stage goes out under id, not under a
	/// stage-specific key.
	/// </summary>
	public static HttpCmd CmdPveBattleStart(int type, int stageID)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/pvebattlestart",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("id", stageID);
		return httpCmd;
	}

	/// <summary>
	/// Reports the end of a stage battle with three integers and two serialized collections.
	/// Result, combo count and damage are sent as numbers; the kill list and the super-skill nodes
	/// each become one text field through GameJson.ToJson.
	/// </summary>
	public static HttpCmd CmdPveBattleResult(int result, int maxComboNum, int goblinDamage, List<int> list, List<SuperSkillNode> supers)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/pvebattleresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("result", result);
		// The key names differ from the parameter names: maxComboNum becomes maxcombo,
		// goblinDamage becomes goblin and list becomes killlist.
		httpCmd.param.AddField("maxcombo", maxComboNum);
		httpCmd.param.AddField("goblin", goblinDamage);
		httpCmd.param.AddField("killlist", GameJson.ToJson(list));
		httpCmd.param.AddField("supers", GameJson.ToJson(supers));
		return httpCmd;
	}

	/// <summary>
	/// The recipe id goes to the recipemake path under id.
	/// </summary>
	public static HttpCmd CmdRecipeItem(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/recipemake",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// heroIndex goes under heroindex and foodPosition under position.
	/// </summary>
	public static HttpCmd CmdEatFood(int heroIndex, int foodPosition)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/eatfood",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("position", foodPosition);
		return httpCmd;
	}

	/// <summary>
	/// The hero id goes to the herocall path under id.
	/// </summary>
	public static HttpCmd CmdMakeHero(int heroId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/herocall",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", heroId);
		return httpCmd;
	}

	/// <summary>
	/// Sends only heroindex to heroupgrade.
	/// </summary>
	public static HttpCmd CmdHeroUpgrade(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/heroupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends a grid index to tradeshopitem. CmdBuyShopItem uses the same grididx key but also names
	/// the shop type.
	/// </summary>
	public static HttpCmd CmdTradeShopItem(int grididx)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/tradeshopitem",
			param = new WWWForm()
		};
		httpCmd.param.AddField("grididx", grididx);
		return httpCmd;
	}

	/// <summary>
	/// Sends heroindex and flag. Flag is passed through as an integer with no range check here.
	/// </summary>
	public static HttpCmd CmdOneKeyEat(int heroIndex, int flag)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/onekeyeat",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("flag", flag);
		return httpCmd;
	}

	/// <summary>
	/// Sends only heroindex, to the starupgrade path.
	/// </summary>
	public static HttpCmd CmdHeroStarUpgrade(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/starupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends a hero index and a skill index under heroindex and skillindex.
	/// </summary>
	public static HttpCmd CmdHeroSkillUpgrade(int heroIndex, int skillIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/skillupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("skillindex", skillIndex);
		return httpCmd;
	}

	/// <summary>
	/// Equips by index: heroindex and equipindex.
	/// </summary>
	public static HttpCmd CmdHeroEquip(int heroIndex, int equipIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equip",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("equipindex", equipIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends the hero index plus the equipment id array as one JSON text field named equips. The
	/// array is handed straight to GameJson.ToJson without being inspected here.
	/// </summary>
	public static HttpCmd CmdHeroEquipAuto(int heroIndex, int[] equipIds)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/onekeyequip",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("equips", GameJson.ToJson(equipIds));
		return httpCmd;
	}

	/// <summary>
	/// The equipType argument is sent under the key equippos.
	/// </summary>
	public static HttpCmd CmdHeroUnEquip(int heroIndex, int equipType)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/unequip",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		httpCmd.param.AddField("equippos", equipType);
		return httpCmd;
	}

	/// <summary>
	/// Sets the main lineup. The index array becomes a single lineup field via GameJson.ToJson and
	/// the leader is a separate integer. Four other factories also send the keys lineup and leader,
	/// to different paths.
	/// </summary>
	public static HttpCmd CmdHeroOnBattle(int[] heroIndex, int leader)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/onbattle",
			param = new WWWForm()
		};
		httpCmd.param.AddField("lineup", GameJson.ToJson(heroIndex));
		httpCmd.param.AddField("leader", leader);
		return httpCmd;
	}

	/// <summary>
	/// Removes one hero from battle by heroindex.
	/// </summary>
	public static HttpCmd CmdHeroUnBattle(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/unbattle",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sets the leader by heroindex to setleader.
	/// </summary>
	public static HttpCmd CmdSetTeamLead(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/setleader",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Same two fields as CmdHeroOnBattle, posted to setpvplineup.
	/// </summary>
	public static HttpCmd CmdHeroOnArenaBattle(int[] heroIndex, int leader)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/setpvplineup";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("lineup", GameJson.ToJson(heroIndex));
		httpCmd.param.AddField("leader", leader);
		return httpCmd;
	}

	/// <summary>
	/// Arena counterpart of CmdSetTeamLead, with the same heroindex key, posted to setpvpleader.
	/// </summary>
	public static HttpCmd CmdSetArenaTeamLead(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/setpvpleader",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// The capitalised parameters Tier and Path are sent under the lowercase keys tier and path.
	/// </summary>
	public static HttpCmd CmdOpenCombineSkill(int Tier, int Path)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/opencombineskill",
			param = new WWWForm()
		};
		httpCmd.param.AddField("tier", Tier);
		httpCmd.param.AddField("path", Path);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex and type to equiplvup.
	/// </summary>
	public static HttpCmd CmdEquipLvUp(int equipIndex, int type)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equiplvup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Material indices travel as one JSON field named material. The two-argument
	/// CmdUpgradePropertyBadge uses the same pattern.
	/// </summary>
	public static HttpCmd CmdEquipOrnamentLvUp(int equipIndex, int[] material)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equipaddexp",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		httpCmd.param.AddField("material", GameJson.ToJson(material));
		return httpCmd;
	}

	/// <summary>
	/// Sends heroindex to heroequiplvup.
	/// </summary>
	public static HttpCmd CmdHeroEquipLvUp(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/heroequiplvup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heroindex", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex to the equipevo path.
	/// </summary>
	public static HttpCmd CmdEquipForge(int equipIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equipevo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex to equipstarupgrade. CmdEquipStarDown is identical apart from the path.
	/// </summary>
	public static HttpCmd CmdEquipStarUp(int equipIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equipstarupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex to equipstardown.
	/// </summary>
	public static HttpCmd CmdEquipStarDown(int equipIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/equipstardown",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex to sellequip.
	/// </summary>
	public static HttpCmd CmdSellEquip(int equipIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/sellequip",
			param = new WWWForm()
		};
		httpCmd.param.AddField("equipindex", equipIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends one fightpoint value. CmdUpdatePVEPower sends a fightpoint again, to the synchronous
	/// path, along with two more totals.
	/// </summary>
	public static HttpCmd CmdUpDataFightPoint(int fightpoint)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/fight_point",
			param = new WWWForm()
		};
		httpCmd.param.AddField("fightpoint", fightpoint);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to the lottery enterbar path.
	/// </summary>
	public static HttpCmd CmdEnterBar()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/lottery/enterbar",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to resettower.
	/// </summary>
	public static HttpCmd CmdResetTower()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/resettower",
			param = null
		};
	}

	/// <summary>
	/// Sends the layer number to towerseckill.
	/// </summary>
	public static HttpCmd CmdTowerseckill(int layer)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/towerseckill",
			param = new WWWForm()
		};
		httpCmd.param.AddField("layer", layer);
		return httpCmd;
	}

	/// <summary>
	/// Sends count to activestar.
	/// </summary>
	public static HttpCmd CmdActiveStar(int count)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/activestar",
			param = new WWWForm()
		};
		httpCmd.param.AddField("count", count);
		return httpCmd;
	}

	/// <summary>
	/// Sends type and combo to the lottery path.
	/// </summary>
	public static HttpCmd CmdPickChest(int type, int combo)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/lottery/lottery";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("combo", combo);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless. CmdPickSoulBoxRK posts to a sibling path and adds a combo field.
	/// </summary>
	public static HttpCmd CmdPickSoulBox()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/lottery/soulbox",
			param = null
		};
	}

	/// <summary>
	/// Sends combo to soulboxkr.
	/// </summary>
	public static HttpCmd CmdPickSoulBoxRK(int combo)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/lottery/soulboxkr",
			param = new WWWForm()
		};
		httpCmd.param.AddField("combo", combo);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request for the PvP target list.
	/// </summary>
	public static HttpCmd CmdPvpTargetList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/pvptargetlist",
			param = null
		};
	}

	/// <summary>
	/// Sends rank to worship.
	/// </summary>
	public static HttpCmd CmdWorship(int rank)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/worship",
			param = new WWWForm()
		};
		httpCmd.param.AddField("rank", rank);
		return httpCmd;
	}

	/// <summary>
	/// Sends type then index to pvpbattleresult.
	/// </summary>
	public static HttpCmd CmdPvpBattleResult(int type, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/pvpbattleresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to rankreward.
	/// </summary>
	public static HttpCmd CmdRankAward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/rankreward",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to getrankreward. CmdGetRankReward posts to the same path but adds an index
	/// field.
	/// </summary>
	public static HttpCmd CmdGetRankAward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/getrankreward",
			param = null
		};
	}

	/// <summary>
	/// Sends index to pvptargetinfo.
	/// </summary>
	public static HttpCmd CmdPvpTargetInfo(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/pvptargetinfo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request for the war report.
	/// </summary>
	public static HttpCmd CmdGetWarReport()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getwarreport",
			param = null
		};
	}

	/// <summary>
	/// This is one of two overloads that share the upgradepropertybadge path. This one adds a
	/// material array serialized to JSON; the one-argument overload sends index alone.
	/// </summary>
	public static HttpCmd CmdUpgradePropertyBadge(int index, int[] material)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/upgradepropertybadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("material", GameJson.ToJson(material));
		return httpCmd;
	}

	/// <summary>
	/// Sends combo to makepropertybadge.
	/// </summary>
	public static HttpCmd CmdMakePropertyBadge(int combo)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/makepropertybadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("combo", combo);
		return httpCmd;
	}

	/// <summary>
	/// Sends four integers: id, type, pos and heroindex. CmdEquipBadgeOther sends the same four
	/// plus heroequip.
	/// </summary>
	public static HttpCmd CmdEquipBadge(int id, int type, int pos, int heroindex)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/equip_badge";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("pos", pos);
		httpCmd.param.AddField("heroindex", heroindex);
		return httpCmd;
	}

	/// <summary>
	/// Sends index and type as numbers and the idxs array as one JSON field.
	/// </summary>
	public static HttpCmd CmdOneKeyEquipBadgeUpDown(int index, int type, int[] idxs)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/propertybadgesequip",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("idxs", GameJson.ToJson(idxs));
		return httpCmd;
	}

	/// <summary>
	/// Uses the same keys as CmdEquipBadge minus id, and posts to unequip_badge.
	/// </summary>
	public static HttpCmd CmdUnequipBadge(int type, int pos, int heroindex)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/unequip_badge";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("pos", pos);
		httpCmd.param.AddField("heroindex", heroindex);
		return httpCmd;
	}

	/// <summary>
	/// Posts to the same path as the two-argument overload, but with no material field in the form.
	/// </summary>
	public static HttpCmd CmdUpgradePropertyBadge(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/upgradepropertybadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index and onekey, both as integers.
	/// </summary>
	public static HttpCmd CmdPropertyBadgeLvUp(int index, int onekey)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/propertybadgelvup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("onekey", onekey);
		return httpCmd;
	}

	/// <summary>
	/// Sends five integer fields: the four from CmdEquipBadge plus heroequip.
	/// </summary>
	public static HttpCmd CmdEquipBadgeOther(int id, int type, int pos, int heroindex, int heroequip)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/equipbadgeother";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("pos", pos);
		httpCmd.param.AddField("heroindex", heroindex);
		httpCmd.param.AddField("heroequip", heroequip);
		return httpCmd;
	}

	/// <summary>
	/// Sends heroindex and the new skill name string exactly as passed in.
	/// </summary>
	public static HttpCmd CmdChangeSkillName(int heroindex, string skillname)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/setskillname";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("heroindex", heroindex);
		httpCmd.param.AddField("skillname", skillname);
		return httpCmd;
	}

	/// <summary>
	/// The index parameter is sent under petindex and the name under name.
	/// </summary>
	public static HttpCmd CmdChangePetName(int index, string name)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/setpetname",
			param = new WWWForm()
		};
		httpCmd.param.AddField("petindex", index);
		httpCmd.param.AddField("name", name);
		return httpCmd;
	}

	public static HttpCmd CmdChangeSkillNameEx(int heroindex, string skillnameex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/setskillnameex",
			param = new WWWForm()
		};
		httpCmd.param.AddField("skillname", skillnameex);
		return httpCmd;
	}

	/// <summary>
	/// Sends type to the hangon path.
	/// </summary>
	public static HttpCmd CmdHook(int type)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/hangon",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Sends shoptype to getshopitem. The next two factories send the same single key to other shop
	/// paths.
	/// </summary>
	public static HttpCmd CmdGetShopItems(int shopType)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/getshopitem",
			param = new WWWForm()
		};
		httpCmd.param.AddField("shoptype", shopType);
		return httpCmd;
	}

	/// <summary>
	/// Sends shoptype to refreshshop.
	/// </summary>
	public static HttpCmd CmdRefreshShop(int shopType)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/refreshshop",
			param = new WWWForm()
		};
		httpCmd.param.AddField("shoptype", shopType);
		return httpCmd;
	}

	/// <summary>
	/// Sends shoptype to unlockgrid.
	/// </summary>
	public static HttpCmd CmdUnlockGrid(int shopType)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/unlockgrid",
			param = new WWWForm()
		};
		httpCmd.param.AddField("shoptype", shopType);
		return httpCmd;
	}

	/// <summary>
	/// Sends shoptype and grididx to buyshopitem.
	/// </summary>
	public static HttpCmd CmdBuyShopItem(int shopType, int gridIdx)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buyshopitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("shoptype", shopType);
		httpCmd.param.AddField("grididx", gridIdx);
		return httpCmd;
	}

	/// <summary>
	/// The caller must pass text that is already serialized. Unlike the array-taking factories,
	/// nothing is converted here.
	/// </summary>
	public static HttpCmd CmdSellItem(string itemJson)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/sellitem",
			param = new WWWForm()
		};
		httpCmd.param.AddField("sellitems", itemJson);
		return httpCmd;
	}

	/// <summary>
	/// This is the first of five factories that post to buyitem. All of them send itemtype; the
	/// others add one more key (index, stageindex or stageid).
	/// </summary>
	public static HttpCmd CmdBuyItem(int itemType)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/buyitem",
			param = new WWWForm()
		};
		httpCmd.param.AddField("itemtype", itemType);
		return httpCmd;
	}

	/// <summary>
	/// Builds the same path and the same two fields as CmdTreatHero; only the method name differs.
	/// </summary>
	public static HttpCmd CmdBuyRentHero(int itemType, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buyitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemtype", itemType);
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Same path and the same itemtype and index fields as CmdBuyRentHero.
	/// </summary>
	public static HttpCmd CmdTreatHero(int itemType, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buyitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemtype", itemType);
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends itemtype plus stageindex to buyitem.
	/// </summary>
	public static HttpCmd CmdBuyActivityStageTimeItem(int itemType, int stageIndex)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buyitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemtype", itemType);
		httpCmd.param.AddField("stageindex", stageIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends itemtype plus stageid to buyitem.
	/// </summary>
	public static HttpCmd CmdBuyPveStageTimeItem(int itemType, int stageId)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buyitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemtype", itemType);
		httpCmd.param.AddField("stageid", stageId);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getfriend.
	/// </summary>
	public static HttpCmd CmdGetMyFriendList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/getfriend",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to the friend recommendation path, spelled as written in the literal.
	/// </summary>
	public static HttpCmd CmdGetAddFriendList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/getfriendrecommand",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request for the friend apply list. CmdGetApplyList uses the same last segment under
	/// the guild path.
	/// </summary>
	public static HttpCmd CmdGetFriendApplyList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/getapplylist",
			param = null
		};
	}

	/// <summary>
	/// Type defaults to 0, so a call with only an id still sends a type field with the value 0.
	/// </summary>
	public static HttpCmd CmdGiveFriendGift(int id, int type = 0)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/friend/friendgift";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Sends the target id to applyfriend.
	/// </summary>
	public static HttpCmd CmdApplyFriend(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/applyfriend",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends the search name string as given.
	/// </summary>
	public static HttpCmd CmdSearchFriend(string name)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/searchfriend",
			param = new WWWForm()
		};
		httpCmd.param.AddField("name", name);
		return httpCmd;
	}

	/// <summary>
	/// Sends the applicant id and an integer result.
	/// </summary>
	public static HttpCmd CmdReplyFriend(int id, int result)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/friend/replyfriend";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("result", result);
		return httpCmd;
	}

	/// <summary>
	/// With the default, type 0 is sent. The field is present on every call.
	/// </summary>
	public static HttpCmd CmdOneKeyGiveFriendGift(int type = 0)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/friendgiftall",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Sends the pid array as one JSON field named pids.
	/// </summary>
	public static HttpCmd CmdOneKeyGiveKKFriendGift(int[] pids)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/friendgiftallkakao",
			param = new WWWForm()
		};
		httpCmd.param.AddField("pids", GameJson.ToJson(pids));
		return httpCmd;
	}

	/// <summary>
	/// Sends type, which defaults to 0, to getfriendgift.
	/// </summary>
	public static HttpCmd CmdOneKeyGetFriendGift(int type = 0)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/getfriendgift",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to rejectall.
	/// </summary>
	public static HttpCmd CmdRefuseAllFriend()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/rejectall",
			param = null
		};
	}

	/// <summary>
	/// Type defaults to 0 and is sent on every call.
	/// </summary>
	public static HttpCmd CmdGetMailList(int type = 0)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/getmaillist",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to onekeymailitem.
	/// </summary>
	public static HttpCmd CmdGetAllMail()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/onekeymailitem",
			param = null
		};
	}

	/// <summary>
	/// Sends the mail id to getmailitem.
	/// </summary>
	public static HttpCmd CmdGetMailItem(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/getmailitem",
			param = new WWWForm()
		};
		// The mail id travels under the generic key id.
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends the mail id to openmail.
	/// </summary>
	public static HttpCmd CmdOpenMail(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/openmail",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Posts the mail id to the getmailreport path.
	/// </summary>
	public static HttpCmd CmdSetMailReport(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/getmailreport",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to diamondcoin.
	/// </summary>
	public static HttpCmd CmdGetGoldStoneInfo()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/diamondcoin",
			param = null
		};
	}

	/// <summary>
	/// The pid argument is sent under id, not pid.
	/// </summary>
	public static HttpCmd CmdGetFriendPlayerInfo(int pid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/getfriendinfo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", pid);
		return httpCmd;
	}

	/// <summary>
	/// Same id key as CmdGetFriendPlayerInfo, posted to the battle path.
	/// </summary>
	public static HttpCmd CmdGetArenaPlayerInfo(int pid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getplayerinfo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", pid);
		return httpCmd;
	}

	/// <summary>
	/// The nickname goes under the key name.
	/// </summary>
	public static HttpCmd CmdChangeNickName(string nickName)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/setnickname",
			param = new WWWForm()
		};
		httpCmd.param.AddField("name", nickName);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request for boss information.
	/// </summary>
	public static HttpCmd CmdGetBossInfo()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getbossinfo",
			param = null
		};
	}

	/// <summary>
	/// Sends index to buybossbuff.
	/// </summary>
	public static HttpCmd CmdBuyBossBuff(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/buybossbuff",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to clearbosscd.
	/// </summary>
	public static HttpCmd CmdClearBossCD()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/clearbosscd",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request for the boss rank list.
	/// </summary>
	public static HttpCmd CmdGetBossRankList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getbossranklist",
			param = null
		};
	}

	/// <summary>
	/// Sends the title string as given.
	/// </summary>
	public static HttpCmd CmdChangeTitle(string title)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/settitle",
			param = new WWWForm()
		};
		httpCmd.param.AddField("title", title);
		return httpCmd;
	}

	/// <summary>
	/// This is one of three factories that post to useitem. It alone adds the hero index, under the
	/// key index, ahead of itemid and count.
	/// </summary>
	public static HttpCmd CmdEatExp(int heroIndex, int itemId, int count)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/useitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("index", heroIndex);
		httpCmd.param.AddField("itemid", itemId);
		httpCmd.param.AddField("count", count);
		return httpCmd;
	}

	/// <summary>
	/// Sends only itemid and count to useitem.
	/// </summary>
	public static HttpCmd CmdUseItem(int itemId, int count)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/useitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemid", itemId);
		httpCmd.param.AddField("count", count);
		return httpCmd;
	}

	/// <summary>
	/// Sends itemid and count to useitem, plus soulid.
	/// </summary>
	public static HttpCmd CmdOpenSoulBox(int itemId, int count, int soulid)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/useitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("itemid", itemId);
		httpCmd.param.AddField("count", count);
		httpCmd.param.AddField("soulid", soulid);
		return httpCmd;
	}

	/// <summary>
	/// Sends the friend id to delfriend.
	/// </summary>
	public static HttpCmd CmdDeleFriend(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/delfriend",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to superskillupgrade.
	/// </summary>
	public static HttpCmd CmdSuperSkillUpgrade()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/superskillupgrade",
			param = null
		};
	}

	/// <summary>
	/// Sends three totals to the synchronous path and logs each value right after adding it.
	/// maxPower is sent under the key expeditionfightpoint.
	/// </summary>
	public static HttpCmd CmdUpdatePVEPower(int fightpoint, int totalfightpoint, int maxPower)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/town/synchronous";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("fightpoint", fightpoint);
		Debug.Log("fightpoint:" + fightpoint);
		httpCmd.param.AddField("totalfightpoint", totalfightpoint);
		Debug.Log("totalfightpoint:" + totalfightpoint);
		httpCmd.param.AddField("expeditionfightpoint", maxPower);
		Debug.Log("expeditionfightpoint:" + maxPower);
		return httpCmd;
	}

	/// <summary>
	/// The parameter order (stage, type) matches the field order, which is the reverse of
	/// CmdPveBattleStart. The stage id is sent under the key id.
	/// </summary>
	public static HttpCmd CmdBattleSecKill(int stageID, int type)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/pvebattleseckill";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", stageID);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// The jagged lineup array, the leader array and the aura array each become one JSON text
	/// field. The form therefore has exactly three fields, with no plain integers.
	/// </summary>
	public static HttpCmd CmdSetRobGoldDefFormation(int[][] lineup, int[] leaderArr, int[] aura)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/setdeflineup";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("lineup", GameJson.ToJson(lineup));
		httpCmd.param.AddField("leader", GameJson.ToJson(leaderArr));
		httpCmd.param.AddField("aura", GameJson.ToJson(aura));
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request for plunder targets.
	/// </summary>
	public static HttpCmd CmdGetplundertarget()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getplundertarget",
			param = null
		};
	}

	/// <summary>
	/// Sends index to refreshplundertarget.
	/// </summary>
	public static HttpCmd CmdRefreshplundertarget(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/refreshplundertarget",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to giveupplunder.
	/// </summary>
	public static HttpCmd CmdGiveupplunder()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/giveupplunder",
			param = null
		};
	}

	/// <summary>
	/// The one-argument overload sends only index. The four-argument overload posts to the same
	/// plunderresult path with result and three JSON fields.
	/// </summary>
	public static HttpCmd CmdPlunderresult(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/plunderresult",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getexploitlist.
	/// </summary>
	public static HttpCmd CmdGetexploitlist()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getexploitlist",
			param = null
		};
	}

	/// <summary>
	/// The mail id argument is sent under id.
	/// </summary>
	public static HttpCmd CmdRevenge(int mailId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/revenge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", mailId);
		return httpCmd;
	}

	/// <summary>
	/// The index parameter is sent under the key leader, next to the lineup array serialized as
	/// JSON.
	/// </summary>
	public static HttpCmd CmdSetatklineup(int[] lineup, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/setatklineup";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("lineup", GameJson.ToJson(lineup));
		httpCmd.param.AddField("leader", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to getplundertargetinfo.
	/// </summary>
	public static HttpCmd CmdGetplundertargetinfo(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getplundertargetinfo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to plunderrequest.
	/// </summary>
	public static HttpCmd CmdPlunderrequest(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/plunderrequest",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// The count array is sent as one JSON field named buycount.
	/// </summary>
	public static HttpCmd CmdBuyshieldtime(int[] count)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/buyshieldtime",
			param = new WWWForm()
		};
		httpCmd.param.AddField("buycount", GameJson.ToJson(count));
		return httpCmd;
	}

	/// <summary>
	/// Sends result as an integer, then heros, supers and herohp, each serialized by
	/// GameJson.ToJson, to the same path as the one-argument overload.
	/// </summary>
	public static HttpCmd CmdPlunderresult(int result, int[] heros, List<SuperSkillNode> superskills, int[] herohp)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/plunderresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("result", result);
		httpCmd.param.AddField("heros", GameJson.ToJson(heros));
		httpCmd.param.AddField("supers", GameJson.ToJson(superskills));
		httpCmd.param.AddField("herohp", GameJson.ToJson(herohp));
		return httpCmd;
	}

	/// <summary>
	/// Sends index to openslot.
	/// </summary>
	public static HttpCmd CmdOpenSlot(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/openslot",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index and gem to gemon.
	/// </summary>
	public static HttpCmd CmdGemOn(int index, int gem)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/gemon";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("gem", gem);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to gemoff.
	/// </summary>
	public static HttpCmd CmdGemOff(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/gemoff",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends stageid to stagereplay.
	/// </summary>
	public static HttpCmd CmdStageReplay(int stageid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/stagereplay",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stageid", stageid);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to gemcompose.
	/// </summary>
	public static HttpCmd CmdGemCompose(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/gemcompose",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends id plus equipindex to gemcomposeequip.
	/// </summary>
	public static HttpCmd CmdGemComposeEquip(int id, int equipindex)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/gemcomposeequip";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("equipindex", equipindex);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to signinaward.
	/// </summary>
	public static HttpCmd CmdSigninAward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/signinaward",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to signin.
	/// </summary>
	public static HttpCmd CmdSignin()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/signin",
			param = null
		};
	}

	/// <summary>
	/// The date is an integer and is sent as its decimal text under date.
	/// </summary>
	public static HttpCmd CmdResignin(int date)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/resignin",
			param = new WWWForm()
		};
		httpCmd.param.AddField("date", date);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to dismakeskill.
	/// </summary>
	public static HttpCmd CmdDismakeSkill(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/dismakeskill",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// ComboId is sent under id to upgradeskillbadge.
	/// </summary>
	public static HttpCmd CmdComboRareUp(int ComboId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/upgradeskillbadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", ComboId);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to stardownskill.
	/// </summary>
	public static HttpCmd CmdStarDownSkill(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/stardownskill",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// ComboId is sent under id to starupskillbadge.
	/// </summary>
	public static HttpCmd CmdComboStarUp(int ComboId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/starupskillbadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", ComboId);
		return httpCmd;
	}

	/// <summary>
	/// heroIndex is sent under the key index, not heroindex.
	/// </summary>
	public static HttpCmd CmdRevivehero(int heroIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/revivehero",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", heroIndex);
		return httpCmd;
	}

	/// <summary>
	/// Sends equipindex, type and combo. CmdCulturePet uses the same type and combo keys with
	/// petindex instead.
	/// </summary>
	public static HttpCmd CmdActiveEquip(int equipIndex, int type, int combo)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/activeequip";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("equipindex", equipIndex);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("combo", combo);
		return httpCmd;
	}

	/// <summary>
	/// Shares the confirmactive path and the result key with CmdCulturePetShure.
	/// </summary>
	public static HttpCmd CmdConfirmActive(int result)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/confirmactive",
			param = new WWWForm()
		};
		httpCmd.param.AddField("result", result);
		return httpCmd;
	}

	/// <summary>
	/// The hero array is sent as one JSON field named heros.
	/// </summary>
	public static HttpCmd CmdReviveAllHero(int[] heros)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/reviveallhero",
			param = new WWWForm()
		};
		httpCmd.param.AddField("heros", GameJson.ToJson(heros));
		return httpCmd;
	}

	/// <summary>
	/// Adds content before id, the reverse of the parameter order.
	/// </summary>
	public static HttpCmd CmdPrivateChat(int id, string content)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/chat/privatechat";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("content", content);
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends the message text as given.
	/// </summary>
	public static HttpCmd CmdWorldChat(string content)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/chat/worldchat",
			param = new WWWForm()
		};
		httpCmd.param.AddField("content", content);
		return httpCmd;
	}

	/// <summary>
	/// firstlogin is an integer flag, sent as its decimal text.
	/// </summary>
	public static HttpCmd CmdGetChat(int firstlogin)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/chat/getchat",
			param = new WWWForm()
		};
		httpCmd.param.AddField("firstlogin", firstlogin);
		return httpCmd;
	}

	/// <summary>
	/// Sends the recharge id to the recharge path.
	/// </summary>
	public static HttpCmd CmdRecharge(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/recharge/recharge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends viplv to buyvipitem. CmdBuyVipPackage sends the same key to a sibling path.
	/// </summary>
	public static HttpCmd CmdBuyVipItem(int viplv)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/buyvipitem",
			param = new WWWForm()
		};
		httpCmd.param.AddField("viplv", viplv);
		return httpCmd;
	}

	/// <summary>
	/// The pet id goes to petcall under id.
	/// </summary>
	public static HttpCmd CmdMakePet(int petId)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/petcall",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", petId);
		return httpCmd;
	}

	/// <summary>
	/// Sends petindex to petstarupgrade.
	/// </summary>
	public static HttpCmd CmdPetStarUpgrade(int petIndex)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/petstarupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("petindex", petIndex);
		return httpCmd;
	}

	/// <summary>
	/// The materials string is added as given, so the caller supplies it already formatted.
	/// </summary>
	public static HttpCmd CmdPetUpgrade(int petIndex, string materials)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/petupgrade";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("petindex", petIndex);
		httpCmd.param.AddField("materials", materials);
		return httpCmd;
	}

	/// <summary>
	/// Sends the pet index and lock index as integers and the material list as one JSON field.
	/// </summary>
	public static HttpCmd CmdPetChangeSkill(int petIndex, int lockindex, List<PetMaterial> material)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/petchangeskill",
			param = new WWWForm()
		};
		httpCmd.param.AddField("petindex", petIndex);
		httpCmd.param.AddField("lockindex", lockindex);
		httpCmd.param.AddField("material", GameJson.ToJson(material));
		return httpCmd;
	}

	/// <summary>
	/// Sends petindex and clearcd to petgetnewskill.
	/// </summary>
	public static HttpCmd CmdPetGetSkill(int petIndex, int clearCd)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/petgetnewskill";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("petindex", petIndex);
		httpCmd.param.AddField("clearcd", clearCd);
		return httpCmd;
	}

	/// <summary>
	/// Sends petindex and confirm to petconfirm.
	/// </summary>
	public static HttpCmd CmdPetSkillChange(int petIndex, int confirm)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/petconfirm";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("petindex", petIndex);
		httpCmd.param.AddField("confirm", confirm);
		return httpCmd;
	}

	/// <summary>
	/// The caller's JSON text goes straight in under lineup with no conversion.
	/// </summary>
	public static HttpCmd CmdPetOnBattle(string json)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/petonbattle",
			param = new WWWForm()
		};
		httpCmd.param.AddField("lineup", json);
		return httpCmd;
	}

	/// <summary>
	/// Posts the index to the viewentrust path.
	/// </summary>
	public static HttpCmd CmdSkipEntrust(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/viewentrust",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to refreshentrust.
	/// </summary>
	public static HttpCmd CmdRefreshEntrust(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/refreshentrust",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends the index, plus heros as text already prepared by the caller.
	/// </summary>
	public static HttpCmd CmdStartEntrust(int index, string heros)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/acceptentrust",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("heros", heros);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to initialentrust.
	/// </summary>
	public static HttpCmd CmdGetFirstEntrust()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/initialentrust",
			param = null
		};
	}

	/// <summary>
	/// Sends index to completeentrust.
	/// </summary>
	public static HttpCmd CmdCompletEntrust(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/completeentrust",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to poweraward.
	/// </summary>
	public static HttpCmd CmdGetPower()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/poweraward",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to vipaward.
	/// </summary>
	public static HttpCmd CmdGetVipReward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/vipaward",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to bossaward.
	/// </summary>
	public static HttpCmd CmdBossReward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/bossaward",
			param = null
		};
	}

	/// <summary>
	/// ID is sent under the lowercase key id to recharge/dailyreward.
	/// </summary>
	public static HttpCmd CmdGetMonthReward(int ID)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/recharge/dailyreward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", ID);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to cannonupgrade.
	/// </summary>
	public static HttpCmd CmdCannonRareUp(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/cannonupgrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Raises the star level of the cannon at the given index.
	/// </summary>
	public static HttpCmd CmdCannonStarUp(int index)
	{
		// Sends index alone to the cannonstarup path.
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/cannonstarup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// The one-argument overload sends only index. The two-argument overload posts to the same
	/// cannonlvup path and adds onekey.
	/// </summary>
	public static HttpCmd CmdCannonLvUp(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/cannonlvup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Same path as the overload above, with onekey added as a second integer.
	/// </summary>
	public static HttpCmd CmdCannonLvUp(int index, int oneKey)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/cannonlvup";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("onekey", oneKey);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to activecannon. CmdUnlockCannon posts id to a different path.
	/// </summary>
	public static HttpCmd CmdCannonUnlock(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/activecannon",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// The int parameter named param does not clash with the form field, because the form is always
	/// reached as httpCmd.param. The integer is sent under the key param.
	/// </summary>
	public static HttpCmd CmdEventAward(int index, int param)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/eventaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("param", param);
		return httpCmd;
	}

	/// <summary>
	/// Sends type to buyfoundation.
	/// </summary>
	public static HttpCmd CmdBuyFoundation(int type)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/buyfoundation",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Sends type and lv to foundationaward.
	/// </summary>
	public static HttpCmd CmdFoundationAward(int type, int lv)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/reward/foundationaward";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("lv", lv);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to resetplundertarget.
	/// </summary>
	public static HttpCmd CmdResetRobGoldTarget()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/resetplundertarget",
			param = null
		};
	}

	/// <summary>
	/// The index argument is sent under the key day.
	/// </summary>
	public static HttpCmd CmdLuxuryReward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/signex",
			param = new WWWForm()
		};
		httpCmd.param.AddField("day", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends viplv to buyvipitemex.
	/// </summary>
	public static HttpCmd CmdBuyVipPackage(int viplv)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/buyvipitemex",
			param = new WWWForm()
		};
		httpCmd.param.AddField("viplv", viplv);
		return httpCmd;
	}

	/// <summary>
	/// Sends id and count to openbox.
	/// </summary>
	public static HttpCmd CmdOpenbox(int id, int count)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/town/openbox";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("count", count);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to gethireinfo. CmdMercenaryShop builds an identical request.
	/// </summary>
	public static HttpCmd CmdGethireinfo()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/gethireinfo",
			param = null
		};
	}

	/// <summary>
	/// Sends type and index to hire.
	/// </summary>
	public static HttpCmd CmdHire(int type, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/hire";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to the lineup path, spelled as written in the literal.
	/// </summary>
	public static HttpCmd CmdMercenaryBattle()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getlengendlineup",
			param = null
		};
	}

	/// <summary>
	/// Same path as CmdGethireinfo, and also bodyless.
	/// </summary>
	public static HttpCmd CmdMercenaryShop()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/gethireinfo",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to setlengend.
	/// </summary>
	public static HttpCmd CmdSetlengend()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/setlengend",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request for the tower rank.
	/// </summary>
	public static HttpCmd CmdGetTowerRank()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/gettowerrank",
			param = null
		};
	}

	/// <summary>
	/// Sends the super-skill list as JSON first, then damage as an integer.
	/// </summary>
	public static HttpCmd CmdBossBattleResult(List<SuperSkillNode> superskills, int damage)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/bossbattleresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("supers", GameJson.ToJson(superskills));
		httpCmd.param.AddField("damage", damage);
		return httpCmd;
	}

	/// <summary>
	/// The code string is sent as given under cdkey.
	/// </summary>
	public static HttpCmd CmdCdkeyaward(string cdkey)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/cdkeyaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("cdkey", cdkey);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to seticon.
	/// </summary>
	public static HttpCmd CmdSetIcon(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/seticon",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends the lineup array as JSON plus the leader as an integer, to setbosslineup.
	/// </summary>
	public static HttpCmd CmdSetBossLineup(int[] lineup, int leader)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/setbosslineup";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("lineup", GameJson.ToJson(lineup));
		httpCmd.param.AddField("leader", leader);
		return httpCmd;
	}

	/// <summary>
	/// The purchase text is passed through unchanged under the key purchase.
	/// </summary>
	public static HttpCmd CmdGooglePurchase(string purchaseJsonData)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/recharge/googlepurchase",
			param = new WWWForm()
		};
		httpCmd.param.AddField("purchase", purchaseJsonData);
		return httpCmd;
	}

	/// <summary>
	/// Sends three strings as given: appid, txid and signdata.
	/// </summary>
	public static HttpCmd CmdTstorePurchase(string appid, string txid, string signdata)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/recharge/rechargeonestore";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("appid", appid);
		httpCmd.param.AddField("txid", txid);
		httpCmd.param.AddField("signdata", signdata);
		return httpCmd;
	}

	/// <summary>
	/// Adds the two strings first and the integer id last.
	/// </summary>
	public static HttpCmd CmdNaverPurchase(int id, string paymentSeq, string nonce)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/recharge/rechargenaver";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("paymentSeq", paymentSeq);
		httpCmd.param.AddField("nonce", nonce);
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends type, and adds fightpoint only when type is 0 or 10; for any other type the fightpoint
	/// argument is ignored.
	/// </summary>
	public static HttpCmd CmdGetRanklist(int type, int fightpoint = 0)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/town/getranklist";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("type", type);
		// For example, type 10 with fightpoint 500 gives two fields, type=10 and fightpoint=500.
		// Type 3 gives only type=3. Type 0 with the default also sends fightpoint=0.
		if (type == 0 || type == 10)
		{
			httpCmd.param.AddField("fightpoint", fightpoint);
		}
		return httpCmd;
	}

	/// <summary>
	/// Sends id and type to the worldaward path.
	/// </summary>
	public static HttpCmd CmdGetStarBoxReward(int id, int type)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/reward/worldaward";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("id", id);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to evaluateaward.
	/// </summary>
	public static HttpCmd CmdGetUserEvaluationReward()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/evaluateaward",
			param = null
		};
	}

	/// <summary>
	/// Guild commands use snake_case keys. Here the name and icon strings come first, then
	/// join_type and min_lev as integers.
	/// </summary>
	public static HttpCmd CmdCreateGuild(string guildName, string guildIcon, int joinType, int minLev)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/createguild";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("guild_name", guildName);
		httpCmd.param.AddField("guild_icon", guildIcon);
		httpCmd.param.AddField("join_type", joinType);
		httpCmd.param.AddField("min_lev", minLev);
		return httpCmd;
	}

	/// <summary>
	/// Sends start_index to getguildlist.
	/// </summary>
	public static HttpCmd CmdGetGuildList(int start_index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getguildlist",
			param = new WWWForm()
		};
		httpCmd.param.AddField("start_index", start_index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to openguildui.
	/// </summary>
	public static HttpCmd CmdOpenGuildUI()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/openguildui",
			param = null
		};
	}

	/// <summary>
	/// Sends guild_id to applyguild.
	/// </summary>
	public static HttpCmd CmdApplyGuild(int guild_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/applyguild",
			param = new WWWForm()
		};
		httpCmd.param.AddField("guild_id", guild_id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to the guild getapplylist path, not the friend path with the same last
	/// segment.
	/// </summary>
	public static HttpCmd CmdGetApplyList()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getapplylist",
			param = null
		};
	}

	/// <summary>
	/// Sends proc_type and player_id to procapply.
	/// </summary>
	public static HttpCmd CmdProcapply(int proc_type, int player_id)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/procapply";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("proc_type", proc_type);
		httpCmd.param.AddField("player_id", player_id);
		return httpCmd;
	}

	/// <summary>
	/// Sends the icon, join type, minimum level and notice to modifyguildinfo.
	/// </summary>
	public static HttpCmd CmdModifyGuildInfo(string guild_icon, int join_type, int min_lev, string notice)
	{
		// A null notice is replaced before AddField, so the notice key is present on every call.
		if (notice == null)
		{
			notice = string.Empty;
		}
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/modifyguildinfo";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("guild_icon", guild_icon);
		httpCmd.param.AddField("join_type", join_type);
		httpCmd.param.AddField("min_lev", min_lev);
		httpCmd.param.AddField("notice", notice);
		return httpCmd;
	}

	/// <summary>
	/// new_pos is added before player_id, the reverse of the parameter order.
	/// </summary>
	public static HttpCmd CmdAdjustGuildPos(int player_id, int new_pos)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/adjustguildpos";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("new_pos", new_pos);
		httpCmd.param.AddField("player_id", player_id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to exitguild.
	/// </summary>
	public static HttpCmd CmdExitGuild()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/exitguild",
			param = null
		};
	}

	/// <summary>
	/// Sends player_id to kickout.
	/// </summary>
	public static HttpCmd CmdKickOut(int player_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/kickout",
			param = new WWWForm()
		};
		httpCmd.param.AddField("player_id", player_id);
		return httpCmd;
	}

	/// <summary>
	/// Sends donate_type to guilddonate.
	/// </summary>
	public static HttpCmd CmdGuildDonate(int donate_type)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/guilddonate",
			param = new WWWForm()
		};
		httpCmd.param.AddField("donate_type", donate_type);
		return httpCmd;
	}

	/// <summary>
	/// Sends guild_name as given.
	/// </summary>
	public static HttpCmd CmdFindGuild(string guild_name)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/findguild",
			param = new WWWForm()
		};
		httpCmd.param.AddField("guild_name", guild_name);
		return httpCmd;
	}

	/// <summary>
	/// Guild chat is posted under the chat path, not the guild path.
	/// </summary>
	public static HttpCmd CmdGuildChat(string content)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/chat/guildchat",
			param = new WWWForm()
		};
		httpCmd.param.AddField("content", content);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getguildstage.
	/// </summary>
	public static HttpCmd CmdGetGuildStage()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getguildstage",
			param = null
		};
	}

	/// <summary>
	/// Sends stage_id to holdguildstage.
	/// </summary>
	public static HttpCmd CmdHoldGuildStage(int stage_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/holdguildstage",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", stage_id);
		return httpCmd;
	}

	/// <summary>
	/// Sends stage_id to openguildstage.
	/// </summary>
	public static HttpCmd CmdOpenGuildStage(int stage_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/openguildstage",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", stage_id);
		return httpCmd;
	}

	/// <summary>
	/// Sends stage_id and force_reset, both as integers.
	/// </summary>
	public static HttpCmd CmdResetStage(int stage_id, int force_reset)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/resetstage";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", stage_id);
		httpCmd.param.AddField("force_reset", force_reset);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to disbands.
	/// </summary>
	public static HttpCmd CmdDisBands()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/disbands",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to getsendlog.
	/// </summary>
	public static HttpCmd CmdGetSendLog()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getsendlog",
			param = null
		};
	}

	/// <summary>
	/// Sends stage_id to enterguildstage.
	/// </summary>
	public static HttpCmd CmdEnterGuildStage(int stage_id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/enterguildstage",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", stage_id);
		return httpCmd;
	}

	/// <summary>
	/// Posts to the battle path, not the guild path. The stage id is an integer, followed by the
	/// super-skill list and two HP arrays, each serialized to JSON.
	/// </summary>
	public static HttpCmd CmdGuildStageBattleResult(int stage_id, List<SuperSkillNode> superskills, int[] deltahp, int[] remainhp)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/guildstagebattleresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", stage_id);
		httpCmd.param.AddField("supers", GameJson.ToJson(superskills));
		httpCmd.param.AddField("deltahp", GameJson.ToJson(deltahp));
		httpCmd.param.AddField("remainhp", GameJson.ToJson(remainhp));
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to openguildbattleui.
	/// </summary>
	public static HttpCmd CmdOpenGuildBattleUI()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/openguildbattleui",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to signup.
	/// </summary>
	public static HttpCmd CmdSignup()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/signup",
			param = null
		};
	}

	/// <summary>
	/// Sends point to getmylineup.
	/// </summary>
	public static HttpCmd CmdGetMyLineup(int point)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getmylineup",
			param = new WWWForm()
		};
		httpCmd.param.AddField("point", point);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getskillinfo.
	/// </summary>
	public static HttpCmd CmdGetSkillInfo()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getskillinfo",
			param = null
		};
	}

	/// <summary>
	/// Adds used_point first, then the skill level list as one JSON field.
	/// </summary>
	public static HttpCmd CmdSetGuildSkill(List<NTM_SkillInfo> skill_levs, int used_point)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/setguildskill";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("used_point", used_point);
		httpCmd.param.AddField("skill_levs", GameJson.ToJson(skill_levs));
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to resetguildskill.
	/// </summary>
	public static HttpCmd CmdResetGuildSkill()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/resetguildskill",
			param = null
		};
	}

	/// <summary>
	/// Sends the mail id to delmail.
	/// </summary>
	public static HttpCmd CmdDelmail(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/message/delmail",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends type to the lottery turntable path.
	/// </summary>
	public static HttpCmd CmdTurntable(int type)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/lottery/turntable",
			param = new WWWForm()
		};
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to the chat path for turntable messages.
	/// </summary>
	public static HttpCmd CmdGetTurntableNotice()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/chat/turntablemsg",
			param = null
		};
	}

	/// <summary>
	/// The id argument is sent as stage_id, followed by type.
	/// </summary>
	public static HttpCmd CmdOpenGuildDamageList(int id, int type)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/guildstagerank";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", id);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// The id argument is sent as stage_id to receivereward.
	/// </summary>
	public static HttpCmd CmdGetGuildDamageReward(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/receivereward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", id);
		return httpCmd;
	}

	/// <summary>
	/// The id argument is sent as stage_id to getapplyqueue.
	/// </summary>
	public static HttpCmd CmdGetGuildRewardList(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getapplyqueue",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", id);
		return httpCmd;
	}

	/// <summary>
	/// This is the first of four factories that send the same stage_id and item_id pair; they
	/// differ only in path.
	/// </summary>
	public static HttpCmd CmdGetGuildApplyItem(int id, int itemID)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/applyitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", id);
		httpCmd.param.AddField("item_id", itemID);
		return httpCmd;
	}

	/// <summary>
	/// Sends stage_id and item_id to cancelitem.
	/// </summary>
	public static HttpCmd CmdGetGuildCancelItem(int id, int itemID)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/cancelitem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", id);
		httpCmd.param.AddField("item_id", itemID);
		return httpCmd;
	}

	/// <summary>
	/// Sends stage_id and item_id to applyplayerlist.
	/// </summary>
	public static HttpCmd CmdGetGuildPlayerRewardList(int id, int itemID)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/applyplayerlist";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", id);
		httpCmd.param.AddField("item_id", itemID);
		return httpCmd;
	}

	/// <summary>
	/// Sends stage_id and item_id to applyitemex.
	/// </summary>
	public static HttpCmd CmdGetGuildApplyPlayerItem(int id, int itemID)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/applyitemex";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", id);
		httpCmd.param.AddField("item_id", itemID);
		return httpCmd;
	}

	/// <summary>
	/// The id argument is sent as stage_id to getfirstguildrank.
	/// </summary>
	public static HttpCmd CmdGetGuildPassRankList(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getfirstguildrank",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", id);
		return httpCmd;
	}

	/// <summary>
	/// The id argument is sent as stage_id to getfirstplayerrank.
	/// </summary>
	public static HttpCmd CmdGetGuildPlayerKillDamageList(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getfirstplayerrank",
			param = new WWWForm()
		};
		httpCmd.param.AddField("stage_id", id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getdropitemlist.
	/// </summary>
	public static HttpCmd CmdGetGuildRewardByHand()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getdropitemlist",
			param = null
		};
	}

	/// <summary>
	/// Sends stage_id, item_id and player_id to forcesenditem.
	/// </summary>
	public static HttpCmd CmdGetGuildHandReward(int stage_id, int item_id, int player_id)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/guild/forcesenditem";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("stage_id", stage_id);
		httpCmd.param.AddField("item_id", item_id);
		httpCmd.param.AddField("player_id", player_id);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getguildlog.
	/// </summary>
	public static HttpCmd CmdGetGuildLog()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getguildlog",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to onekeydiamondcoin.
	/// </summary>
	public static HttpCmd CmdOneKeyStone()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/onekeydiamondcoin",
			param = null
		};
	}

	/// <summary>
	/// recastType is sent under the key type.
	/// </summary>
	public static HttpCmd CmdRecastEquip(int heroindex, int recastType)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/equipreset";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("heroindex", heroindex);
		httpCmd.param.AddField("type", recastType);
		return httpCmd;
	}

	/// <summary>
	/// Sends the souls string as given.
	/// </summary>
	public static HttpCmd CmdGetSoulShopItem(string souls)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/soultrade",
			param = new WWWForm()
		};
		httpCmd.param.AddField("souls", souls);
		return httpCmd;
	}

	public static HttpCmd CmdChangeSitePoint(int playerid, int leaderid, int oldsite, int newsite)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + string.Empty;
		// Builds a form with four integers under snake_case keys: player_id, leader_id, old_site
		// and new_site.
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("player_id", playerid);
		httpCmd.param.AddField("leader_id", leaderid);
		httpCmd.param.AddField("old_site", oldsite);
		httpCmd.param.AddField("new_site", newsite);
		return httpCmd;
	}

	/// <summary>
	/// Sends id to unlockskillbadge.
	/// </summary>
	public static HttpCmd CmdUnlockComboskill(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/unlockskillbadge",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends tag, medalindex and lv. CmdSetMedal sends the same three keys to setmedal.
	/// </summary>
	public static HttpCmd CmdBuyMedal(int tag, int medalindex, int lv)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/buymedal";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("tag", tag);
		httpCmd.param.AddField("medalindex", medalindex);
		httpCmd.param.AddField("lv", lv);
		return httpCmd;
	}

	/// <summary>
	/// Same fields as CmdBuyMedal, posted to setmedal.
	/// </summary>
	public static HttpCmd CmdSetMedal(int tag, int medalindex, int lv)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/shop/setmedal";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("tag", tag);
		httpCmd.param.AddField("medalindex", medalindex);
		httpCmd.param.AddField("lv", lv);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to arenapointaward.
	/// </summary>
	public static HttpCmd CmdArenaPointAward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/arenapointaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to totalsignaward.
	/// </summary>
	public static HttpCmd CmdTotalSignAward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/totalsignaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Same path as CmdGetRankAward, but this one carries an index field.
	/// </summary>
	public static HttpCmd CmdGetRankReward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/getrankreward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to getexpeditionreward.
	/// </summary>
	public static HttpCmd CmdGetHonorReward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/getexpeditionreward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// The id argument is sent under chestid, to the path spelled as written in the literal.
	/// </summary>
	public static HttpCmd CmdAdvancedStageBox(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/advcancedstagebox",
			param = new WWWForm()
		};
		httpCmd.param.AddField("chestid", id);
		return httpCmd;
	}

	/// <summary>
	/// Sends petindex, type and combo to activepet.
	/// </summary>
	public static HttpCmd CmdCulturePet(int petindex, int type, int combo)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/hero/activepet";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("petindex", petindex);
		httpCmd.param.AddField("type", type);
		httpCmd.param.AddField("combo", combo);
		return httpCmd;
	}

	/// <summary>
	/// Result defaults to 0. The request is the same as CmdConfirmActive with that value.
	/// </summary>
	public static HttpCmd CmdCulturePetShure(int result = 0)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/confirmactive",
			param = new WWWForm()
		};
		httpCmd.param.AddField("result", result);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getexpeditioninfo.
	/// </summary>
	public static HttpCmd CmdGetExpeditionInfo()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/getexpeditioninfo",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to refreshexpedition.
	/// </summary>
	public static HttpCmd CmdRefreshExpedition()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/refreshexpedition",
			param = null
		};
	}

	/// <summary>
	/// Index is added before type, the reverse of the parameter order.
	/// </summary>
	public static HttpCmd CmdExpeditionRecover(int type, int index)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/expeditionrecover";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("index", index);
		httpCmd.param.AddField("type", type);
		return httpCmd;
	}

	/// <summary>
	/// Sends index to the openbottle path.
	/// </summary>
	public static HttpCmd CmdOpenDrift(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/shop/openbottle",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to the expeditionrequest path.
	/// </summary>
	public static HttpCmd CmdExpeditionSpy()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/battle/expeditionrequest",
			param = null
		};
	}

	/// <summary>
	/// Result is an integer; the two jagged arrays each become one JSON field.
	/// </summary>
	public static HttpCmd CmdExpeditionResult(int result, int[][] heros, int[][] targets)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.GameSvrUrl + "/game/battle/expeditionresult";
		httpCmd.param = new WWWForm();
		httpCmd.param.AddField("result", result);
		httpCmd.param.AddField("heros", GameJson.ToJson(heros));
		httpCmd.param.AddField("targets", GameJson.ToJson(targets));
		return httpCmd;
	}

	/// <summary>
	/// Sends id to unlockcannon, a different path from CmdCannonUnlock.
	/// </summary>
	public static HttpCmd CmdUnlockCannon(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/unlockcannon",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// Logs out on the login server. The user id is written to the log, then the three token
	/// strings are added as given.
	/// </summary>
	public static HttpCmd CmdLogout(int userid, string accesstoken, string refreshtoken, string appkey)
	{
		HttpCmd httpCmd = new HttpCmd();
		httpCmd.url = HttpConfig.LoginSvrUrl + "/login/logout";
		httpCmd.param = new WWWForm();
		Debug.Log("userid: " + userid);
		httpCmd.param.AddField("userid", userid);
		httpCmd.param.AddField("token", accesstoken);
		httpCmd.param.AddField("refreshtoken", refreshtoken);
		httpCmd.param.AddField("appkey", appkey);
		return httpCmd;
	}

	/// <summary>
	/// The index array is serialized to JSON under the key index.
	/// </summary>
	public static HttpCmd CmdMeltBadge(int[] index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/propertybadgereset",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", GameJson.ToJson(index));
		return httpCmd;
	}

	/// <summary>
	/// Sends id to upanishadsaward.
	/// </summary>
	public static HttpCmd CmdGetUpanishadsReward(int id)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/upanishadsaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("id", id);
		return httpCmd;
	}

	/// <summary>
	/// The string array is sent as one JSON field named kkid.
	/// </summary>
	public static HttpCmd CmdGetuserinfo(string[] kkid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/getuserinfo",
			param = new WWWForm()
		};
		httpCmd.param.AddField("kkid", GameJson.ToJson(kkid));
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to invitefriend.
	/// </summary>
	public static HttpCmd CmdInvitefriend()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/friend/invitefriend",
			param = null
		};
	}

	/// <summary>
	/// Sends index to inviteaward.
	/// </summary>
	public static HttpCmd CmdInviteaward(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/inviteaward",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to fortunecat.
	/// </summary>
	public static HttpCmd CmdBuyLuckeyCat()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/fortunecat",
			param = null
		};
	}

	/// <summary>
	/// Bodyless request to fortunecatinfo.
	/// </summary>
	public static HttpCmd CmdBuyLuckeyCatNotice()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/reward/fortunecatinfo",
			param = null
		};
	}

	/// <summary>
	/// Goes to the login server, not the game server, and sends the uid under userid.
	/// </summary>
	public static HttpCmd CmdRegret(int uid)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.LoginSvrUrl + "/login/regret",
			param = new WWWForm()
		};
		httpCmd.param.AddField("userid", uid);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless logout on the game server, separate from CmdLogout, which posts to the login
	/// server.
	/// </summary>
	public static HttpCmd CmdGameLogout()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/town/logout",
			param = null
		};
	}

	/// <summary>
	/// Posts index to unlockentrust under the hero path.
	/// </summary>
	public static HttpCmd CmdUnlockEntrust(int index)
	{
		HttpCmd httpCmd = new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/hero/unlockentrust",
			param = new WWWForm()
		};
		httpCmd.param.AddField("index", index);
		return httpCmd;
	}

	/// <summary>
	/// Bodyless request to getguildnotice.
	/// </summary>
	public static HttpCmd CmdGuildNotice()
	{
		return new HttpCmd
		{
			url = HttpConfig.GameSvrUrl + "/game/guild/getguildnotice",
			param = null
		};
	}
}
