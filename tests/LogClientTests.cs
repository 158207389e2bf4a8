/*
 * Checks the log client against a shared UDP log server. Each test resets the host and clears the
 * server, triggers a report through LogManager or Debug, then waits for the matching JSON message
 * and reads its string fields. A reflection helper swaps the client's static host and drops its
 * cached socket and address, so the next send goes to the new host.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using LogServer;
using MelveLia.UnityLogClient;
using UnityEngine;
using Xunit;

// The log client reports over UDP to the log server replacement.
public class LogClientTests
{
	readonly UdpLogServer server = UdpLogServer.Shared;

	/// <summary>
	/// xUnit makes a new instance for every test, so this runs before each one and messages left by
	/// earlier tests cannot satisfy Next.
	/// </summary>
	public LogClientTests() { Host.Reset(); server.Clear(); }

	JsonElement Next(string tp, string c = null)
	{
		// Matches the raw JSON text, so keys and values must be written with no spaces around the
		// colon. The NotNull assert below turns a missing message into a test failure.
		string msg = server.WaitFor(m => m.Contains("\"pid\":\"proj\"") && m.Contains("\"tp\":\"" + tp + "\"") && (c == null || m.Contains("\"c\":\"" + c + "\"")), 3000);
		Assert.NotNull(msg);
		return JsonDocument.Parse(msg).RootElement;
	}

	static string S(JsonElement e, string key) => e.GetProperty(key).GetString();

	[Fact]
	public void InitSendsTheDeviceDetails()
	{
		LogManager.Init("proj", "android");
		var m = Next("LogIn", "Init");
		Assert.Equal("proj", S(m, "pid"));
		Assert.Matches("^[A-Z]{50}$", S(m, "sid"));
		Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d$", S(m, "ti"));
		// The v field holds a second JSON document as a string, so it is parsed again.
		var v = JsonDocument.Parse(S(m, "v")).RootElement;
		Assert.Equal("Android", S(v, "pl"));
		Assert.Equal(SystemInfo.operatingSystem, S(v, "os"));
		Assert.Equal(SystemInfo.deviceModel, S(v, "dm"));
		Assert.Equal("android", S(v, "c"));
	}

	[Fact]
	public void MessagesCarryTheUserAndTheirKind()
	{
		LogManager.Init("proj", "android");
		LogManager.SetUserID("a<b");
		LogManager.SendPaymentInfo("gems");
		var pay = Next("Payment", "Buy");
		// The "<" in the user id arrives as a space.
		Assert.Equal("a b", S(pay, "uid"));
		Assert.Equal("gems", S(pay, "v"));
		LogManager.SendAdsBanner("net");
		Assert.Equal("net", S(Next("Ads", "Banner"), "v"));
		LogManager.SendAdsOfferWall("wall", "5");
		Assert.Equal("{\"pl\":\"wall\",\"rv\":\"5\"}", S(Next("Ads", "OfferWall"), "v"));
		LogManager.SendUserRequest("bug", "it broke");
		Assert.Equal("it broke", S(Next("UserRequest", "bug"), "v"));
	}

	// The client's host and its socket, made on the next send, set for one test.
	static void SetHost(string host)
	{
		// Each named field is a private static field of Udpclient.
		foreach (var (name, value) in new (string, object)[] { ("serverHostUri", host), ("socket", null), ("serverAddress", null) })
			typeof(Udpclient).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	[Fact]
	public void SendsToAHostThatResolvesToIPv6()
	{
		LogManager.Init("proj", "android");
		SetHost("logsrv6.example");   // .ci/run maps this name to ::1
		try
		{
			LogManager.SendUserRequest("bug", "over v6");
			Assert.Equal("over v6", S(Next("UserRequest", "bug"), "v"));
		}
		finally { SetHost("logsrv.example"); }
	}

	[Fact]
	public void ErrorsAreSentOnceAndWarningsNot()
	{
		LogManager.Init("proj", "android");
		string error = "boom " + Guid.NewGuid().ToString("N");
		Debug.LogWarning("warned " + error);
		Debug.LogError(error);
		Debug.LogError(error);
		var m = Next("Error", error);
		Assert.False(string.IsNullOrEmpty(S(m, "v")));
		// Gives a second copy of the error time to arrive before the count below, which must find
		// exactly one.
		System.Threading.Thread.Sleep(300);
		Assert.Single(server.Messages, x => x.Contains("\"tp\":\"Error\"") && x.Contains(error));
		Assert.DoesNotContain(server.Messages, x => x.Contains("warned"));
	}
}
