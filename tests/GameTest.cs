using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does: the server stand-in on loopback, a fresh user, the
/// scene "Init" loaded and the player loop run until the map shows.
/// </summary>
public abstract class GameTest : IDisposable
{
	static bool _started;
	protected static string DataDir;

	protected GameTest(bool startToMap = true)
	{
		if (!_started)
		{
			_started = true;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			DataDir = FindData();
			GameServer.Start(port, DataDir);
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Init") AppController.Get.Init(); };
		}
		PlayerLoop.Reset();
		UnityEngine.Random.InitState(1);
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
		if (startToMap)
		{
			SceneManager.LoadScene("Init");
			Until(() => MapScreen.Get.IsActive);
		}
	}

	public virtual void Dispose()
	{
	}

	/// <summary>
	/// Runs frames until the condition holds, failing after a minute of game time.
	/// </summary>
	protected static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 3600 && !condition(); i++) PlayerLoop.Frame();
		Assert.True(condition());
	}

	protected static T Find<T>(string name = null) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (name == null || c.name == name));
	}

	protected static string[] Labels()
	{
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
	}

	protected static void Tap(float x, float y)
	{
		Input.SimulateMouse(new Vector3(x, y), true);
		PlayerLoop.Frame();
		Input.SimulateMouse(new Vector3(x, y), false);
		PlayerLoop.Frames(2);
	}

	/// <summary>
	/// A GPS fix loads the map around the player; then a tap on the first point of type T it placed
	/// (<paramref name="before"/> sees the point first).
	/// </summary>
	protected static T TapPoint<T>(Action<T> before = null) where T : MapGamePoint
	{
		Input.location.SimulateFix(55.75, 37.61, 5f);
		PlayerLoop.Seconds(1f);
		T point = Find<T>();
		before?.Invoke(point);
		Vector3 at = engine.unity.MonoSingleton<MapUnitsController>.Get.MyPlayer.GetComponent<PlayerComponents>().PlayerCameraController.PlayerCamera.WorldToScreenPoint(point.transform.position);
		Tap(at.x, at.y);
		return point;
	}

	static string FindData()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "data"))) return Path.Combine(dir.FullName, "data");
		throw new DirectoryNotFoundException("data");
	}
}
