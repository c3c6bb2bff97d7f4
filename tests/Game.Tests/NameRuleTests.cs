using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Rules read under a joined name: the reply's rt under HttpResult (formerly RetType.RT_OK here).
public class NameRuleTests
{
	// A one-reply HTTP server on this machine; the task gives the path asked for.
	static Task<string> Serve(string reply, out string url)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add(url + "/");
		http.Start();
		return Task.Run(async () =>
		{
			HttpListenerContext ctx = await http.GetContextAsync();
			byte[] body = Encoding.UTF8.GetBytes(reply);
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
			http.Stop();
			return ctx.Request.Url.AbsolutePath;
		});
	}

	// The first battle's result only sets flag 6 on the server; the client keeps it set only when rt is Success.
	[Theory]
	[InlineData(0, true)]
	[InlineData(3, false)]
	public void FirstBattleFlagIsKeptOnlyWhenTheServerAnswersSuccess(int rt, bool kept)
	{
		GameTestEnv.Start();
		Task<string> asked = Serve("{\"rt\":" + rt + "}", out string url);
		HttpConfig.GameSvrUrl = url;
		MonoBehaviour host = UIManager.GetCoroutineHost();

		host.StartCoroutine(StageWrapper.PveBattleResult(host, 3, 0, new List<int>(), new List<SuperSkillNode>()));
		FrameLoop.Run(5f, 0.1f);
		Assert.Equal("/game/town/setflag", asked.Result);
		Assert.Equal(kept, PlayerData.GetFlagValue(6));
	}
}
