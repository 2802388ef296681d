/*
 * Checks the app start sequence: sign-in, deploy and data loading, reload, the version line, and
 * the message windows shown when the local GameServer is stopped or serves other data. Tests
 * restart the app by resetting PlayerLoop and loading the Init scene, then wait with Until for the
 * map or a message window. Loading steps are recorded through LoadingProgressEvent subscriptions.
 * Tests that change the server's data folder start it again on DataDir in finally, so later tests
 * get the normal data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using engine.helpers;
using engine.unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	public override void Dispose()
	{
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StartSignsInLoadsTheDataAndShowsTheMap()
	{
		Assert.Equal("14.13", AppVersion.DeployVersion);
		// Sign-in must have stored a positive server user id.
		int userId = SharedSettings.Get.GetValue("serverUserId", 0);
		Assert.True(userId > 0);
		Assert.NotNull(Find<PlayerComponents>());
		Assert.Contains("Welcome", TicketsController.Get.TicketsData);
		Assert.False(AppController.Get.IsBlockAR);
		Assert.False(LoadingWindow.IsShowWindow);

		// A second start of the app: the same user, the loading steps in turn.
		var steps = new List<string>();
		Action<LoadingProgressEventArgs> record = a => steps.Add(a.message);
		LoadingProgressEvent.GlobalSubscribe(record);
		// The loop is reset before Init is loaded, so this start runs from a fresh loop.
		PlayerLoop.Reset();
		SceneManager.LoadScene("Init");
		Assert.Contains("Networking...", Labels());
		Until(() => MapScreen.Get.IsActive);
		LoadingProgressEvent.GlobalUnsubscribe(record);
		// All four loading messages arrive once each, in this order.
		Assert.Equal(new[] { "Networking...", "Get Deploy", "Init Data", "Start Game" }, steps);
		// The second start keeps the same stored user id.
		Assert.Equal(userId, SharedSettings.Get.GetValue("serverUserId", 0));
	}

	[Fact]
	public void ReloadHidesEveryWindowAndStartsAgainToTheMap()
	{
		ShopWindow.Show();
		PlayerLoop.Frame();
		bool reloaded = false;
		ReloadGameEvent.GlobalSubscribe(() => reloaded = true);
		AppController.Get.ReloadApp();
		Assert.True(reloaded);
		// Right after ReloadApp the shop is gone, the loading window is up and the map is inactive
		// until the start finishes.
		Assert.Null(ShopWindow.Get);
		Assert.True(LoadingWindow.IsShowWindow);
		Assert.False(MapScreen.Get.IsActive);
		Until(() => MapScreen.Get.IsActive);
		Assert.Null(Find<ShopWindow>());
		Assert.NotNull(Find<PlayerComponents>());
	}

	[Fact]
	public void VersionLineOfAndroid()
	{
		Assert.Equal("VersionName: 1.13.129; PhotonVersion: 1; DeployVersion: 14.13; DeployVersions: 14.13; DeployPath: static/deploy; DeploySchemeName: DataScheme",
			AppVersion.ToString());
	}

	[Fact]
	public void ServerNotAnsweringAsksToRestartOkRetriesAndStatus3AsksToUpdate()
	{
		// The port comes from HTTP_PROXY so the restarted server listens where the app connects.
		int port = new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port;
		string oldData = Path.Combine(Application.persistentDataPath, "..", "old_server");
		Directory.CreateDirectory(oldData);
		// A copy of server.json with "1.13.0" replaced by "2.0" is the data behind the update
		// message.
		File.WriteAllText(Path.Combine(oldData, "server.json"),
			File.ReadAllText(Path.Combine(DataDir, "server.json")).Replace("1.13.0", "2.0"));
		var output = new StringWriter();
		TextWriter console = Console.Out;
		PlayerLoop.Reset();
		// With the server stopped, the start ends in the restart message.
		GameServer.Stop();
		try
		{
			SceneManager.LoadScene("Init");
			Until(() => MessageWindow.IsShowWindow);
			Assert.Equal("Error during start of the game. Please, restart an app.", MessageWindow.Get.text.text);

			// The server is started on the old data before OK so that the retry reaches it.
			GameServer.Start(port, oldData);
			MessageWindow.Get.OnOkClick();
			Until(() => MessageWindow.IsShowWindow);
			Assert.Equal("A new version of the game is available. Please, update an app.", MessageWindow.Get.text.text);
			// Only the second OK is captured, and it is expected to open the store link.
			Console.SetOut(output);
			MessageWindow.Get.OnOkClick();
		}
		finally
		{
			Console.SetOut(console);
			GameServer.Start(port, DataDir);
		}
		Assert.Contains("OpenURL: market://details?id=com.example.app", output.ToString());
		Until(() => MapScreen.Get.IsActive);
	}

	[Fact]
	public void DeployAndDataErrorsAskToTryAgainAndOkRetriesOnce()
	{
		int port = new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port;
		string bad = Path.Combine(Application.persistentDataPath, "..", "bad_server");
		// The bad server has the three data files but no deploy/version.txt.
		Directory.CreateDirectory(Path.Combine(bad, "deploy"));
		foreach (string name in new[] { "server.json", "custom_settings.json", "tickets.json" })
			File.Copy(Path.Combine(DataDir, name), Path.Combine(bad, name), true);
		File.Delete(Path.Combine(bad, "deploy", "version.txt"));
		var steps = new List<string>();
		Action<LoadingProgressEventArgs> record = a => steps.Add(a.message);
		LoadingProgressEvent.GlobalSubscribe(record);
		PlayerLoop.Reset();
		GameServer.Start(port, bad);
		try
		{
			SceneManager.LoadScene("Init");
			Until(() => MessageWindow.IsShowWindow);
			Assert.Equal("Get deploy version error! Try Again", MessageWindow.Get.text.text);
			// Writing the version file lets the retried deploy step pass, and data loading then
			// shows its own error.
			File.WriteAllText(Path.Combine(bad, "deploy", "version.txt"), "14.13");
			MessageWindow.Get.OnOkClick();
			Until(() => MessageWindow.IsShowWindow);
			Assert.Equal("Init data error! Try Again", MessageWindow.Get.text.text);
			// The normal server is back before the second OK, so this retry reaches the map.
			GameServer.Start(port, DataDir);
			MessageWindow.Get.OnOkClick();
			Until(() => MapScreen.Get.IsActive);
		}
		finally
		{
			LoadingProgressEvent.GlobalUnsubscribe(record);
			GameServer.Start(port, DataDir);
		}
		// Get Deploy appears once per deploy attempt, while Init Data appears only once despite
		// its retry.
		Assert.Equal(new[] { "Networking...", "Get Deploy", "Get Deploy", "Init Data", "Start Game" }, steps);
	}
}
