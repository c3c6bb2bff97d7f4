// Stand-in for the game's server: daily sign-in, the rewards taken once (events, stamina meals, VIP and boss
// rewards, collections), gift codes (none valid here: rt 1 "WrongGiftNum") and entrusts (none handed out here).
using System;
using System.Collections.Generic;

public static class Rewards
{
	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/reward/signinaward"] = q => Program.Ok(SignInfo(q.P));
		r["/game/reward/signin"] = q => SignIn(q.P);
		r["/game/reward/resignin"] = q => SignIn(q.P);
		r["/game/reward/totalsignaward"] = q => Game.Once(q, "totalsign" + q.Int("index"));
		r["/game/reward/signex"] = q => Program.Err(1, "not available without a purchase");
		r["/game/reward/noticeaward"] = Social.NoticeAward;
		r["/game/reward/eventaward"] = q => Game.Once(q, "event" + q.Int("index") + "_" + q.Int("param"));
		r["/game/reward/evaluateaward"] = q => Game.Once(q, "evaluate");
		r["/game/reward/upanishadsaward"] = q => Game.Once(q, "upanishads" + q.Int("id"));
		r["/game/reward/cdkeyaward"] = q => Program.Err(1, "no such gift code");
		// the daily ones: once a day each
		r["/game/reward/poweraward"] = q => Daily(q, "power");
		r["/game/reward/vipaward"] = q => Daily(q, "vip");
		r["/game/reward/bossaward"] = q => Daily(q, "boss");

		r["/game/town/initialentrust"] = q => Program.Ok(new J { ["Entrusts"] = new object[0] });
		foreach (string path in new[] { "/game/town/refreshentrust", "/game/town/acceptentrust", "/game/town/completeentrust", "/game/town/viewentrust", "/game/hero/unlockentrust" })
			r[path] = q => Program.Err(1, "no such entrust");
	}

	static string Today => DateTime.Now.ToString("yyyyMMdd");

	static J Daily(Req q, string what)
	{
		J r = Game.Once(q, what + Today);
		r["CurPvEPower"] = q.P.CurPower();
		r["FlagValueEx"] = q.P.FlagValueEx;
		return r;
	}

	static J SignInfo(Player p) => new J { ["SignFlag"] = p.Taken.Contains("sign" + Today) ? 1 : 0, ["SignTimes"] = p.SignTimes, ["DoubleFlag"] = 0, ["Award"] = new object[0] };

	static J SignIn(Player p)
	{
		if (!p.Taken.Add("sign" + Today))
			return Program.Err(1, "signed in today");
		p.SignTimes++;
		p.TotalSignTimes++;
		return Program.Ok(SignInfo(p));
	}
}
