using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Xunit;

/// <summary>The client's HTTP job (GameApiManager, HttpClient, the Api* classes) against the game-server stand-in.</summary>
public class ServerApiTests : ServerHost
{
	static void Send(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Assert.True(done, "the request went down the error path");
	}

	[Fact]
	public void SignInAndUserDataFillTheUserRecordWithTheServersUser()
	{
		// The boot (UuIdManager → UserDataManager: /user/data and the X-UID) gave the user the server's id.
		int id = Server.UserId(Uuid);
		Assert.Equal(id, UserDataManagerBase.t_user.id);

		// Title's PrepareGameData: the whole record.
		Send((ok, ng) => new ApiUserData().SendRequest(ok, ng));
		Assert.Equal(id, UserDataManagerBase.t_user.id);
		Assert.Equal(id.ToString(), UserDataManagerBase.t_user.invite_code);
		Assert.Equal(1, UserDataManagerBase.t_user.smith_lv);
		Assert.Equal(id, UserDataManagerBase.t_user_character.id);
		Assert.NotNull(UserDataManager.instance._TUserStatus);
		// The reply's token is kept for the next request's X-API-TOKEN.
		Assert.False(string.IsNullOrEmpty(GameApiManager.API_TOKEN));
	}

	[Fact]
	public void TheReplySignatureIsCheckedAgainstTheBody()
	{
		// A reply as the server sends it to this device.
		string body, header;
		using (var client = new System.Net.Http.HttpClient())
		using (var request = new HttpRequestMessage(HttpMethod.Post, Server.BaseUrl + "/check"))
		{
			request.Headers.Add("X-OBDEREL-UUID", Uuid);
			request.Content = new StringContent("{}");
			var reply = client.Send(request);
			body = reply.Content.ReadAsStringAsync().Result;
			header = reply.Headers.GetValues("X-API-SIGNATURE").Single();
		}
		// Split as GameApiManager.IsCorrectReponseStatus does: ?<iv>$<signature>.
		string iv = header.Substring(1, header.IndexOf("$", 1) - 1);
		string signature = header.Substring(header.IndexOf("$", 1) + 1);

		using (var crypt = new CryptUtil { iv = Convert.FromBase64String(iv) })
			Assert.True(crypt.validateSignatures(body, signature));
		using (var crypt = new CryptUtil { iv = Convert.FromBase64String(iv) })
			Assert.False(crypt.validateSignatures(body.Replace("\"result\":\"ok\"", "\"result\":\"no\""), signature));

		// The key is the device's: another uuid does not accept the signature.
		UuIdManager.instance.uuid = Guid.NewGuid().ToString();
		using (var crypt = new CryptUtil { iv = Convert.FromBase64String(iv) })
			Assert.False(crypt.validateSignatures(body, signature));
	}

	[Fact]
	public void AnErrorCodeReachesTheCallersErrorCallbackAndTheQueueGoesOn()
	{
		var present = new ApiMemoCacheFetch(); // a path the server does not serve
		bool done = false, failed = false;
		present.SendRequest("key", () => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Assert.True(failed);
		Assert.Equal(GameServer.Server.ErrorUnknownPath, present.GetErrorCode());
		Assert.Equal(GameServer.Server.ErrorUnknownPath.ToString(), GameApiManager.ERROR_CODE);

		// The next request is sent and answered.
		Send((ok, ng) => new ApiPing().SendRequest(ok, ng));
	}

	[Fact]
	public void TheAppVersionCheckRejectsOnlyANewerServerVersion()
	{
		MethodInfo check = typeof(GameApiManager).GetMethod("IsLatestAppVersion", BindingFlags.NonPublic | BindingFlags.Instance);
		bool Latest(string android) => (bool)check.Invoke(GameApiManager.instance, new object[] { new Dictionary<string, object> { { "android", android } } });

		Assert.True(Latest(GameServer.Server.AndroidVersion)); // the server's own: this build
		Assert.True(Latest("1.8.0_999"));        // an older patch, whatever its build code
		Assert.False(Latest("1.8.1_104"));       // a newer build code
		Assert.False(Latest("1.9.0"));           // a newer minor, no build code
	}
}
