// The host example: does Unity's part for the game and no more. It starts the game server
// stand-in on loopback and points the game at it through HTTP_PROXY, loads the scene "Init"
// (AppController.Get.Init()), runs the player loop and takes commands from standard input.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	/// <summary>
	/// FindType looks only in this assembly and matches by short name, so call reaches only the
	/// types defined there.
	/// </summary>
	static readonly Assembly Game = typeof(AppController).Assembly;
	/// <summary>
	/// IncludeFields lets JSON arguments fill public fields as well as properties, and names match
	/// whatever their case.
	/// </summary>
	static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

	static void Main()
	{
		// Port 0 makes the system pick a free loopback port. The listener is stopped at once so
		// the server can bind that port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		GameServer.Start(port, FindData());
		// Both spellings are set, so code that reads either name sees the same proxy.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);

		// Registered before LoadScene so it is in place when "Init" loads. It ignores every other
		// scene.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Init") AppController.Get.Init(); };
		LoadingProgressEvent.GlobalSubscribe(args => Console.WriteLine("loading: " + args.message));
		SceneManager.LoadScene("Init");
		PlayerLoop.Seconds(5f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = Split(line);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				// Errors are printed and the loop goes on. For reflection calls the inner
				// exception carries the invoked method's own error.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
		GameServer.Stop();
	}

	/// <summary>
	/// Missing words throw an index error, which Main prints. float.Parse and double.Parse use the
	/// current culture, while Convert uses the invariant one.
	/// </summary>
	static void Run(string[] w)
	{
		switch (w[0])
		{
			// One frame after the action lets the game process it before the next command is read.
			case "call": Call(w[1], w.Skip(2).ToArray()); PlayerLoop.Frame(); break;
			case "send": Send(w[1], w[2], w.Skip(3).ToArray()); PlayerLoop.Frame(); break;
			case "frames": PlayerLoop.Frames(int.Parse(w[1])); break;
			case "wait": PlayerLoop.Seconds(float.Parse(w[1])); break;
			// Latitude and longitude come first. The optional third number defaults to 5.
			case "gps": Input.location.SimulateFix(double.Parse(w[1]), double.Parse(w[2]), w.Length > 3 ? float.Parse(w[3]) : 5f); PlayerLoop.Frame(); break;
			case "compass": Input.compass.SimulateHeading(float.Parse(w[1])); PlayerLoop.Frame(); break;
			case "tap": Touch(new Vector3(float.Parse(w[1]), float.Parse(w[2])), new Vector3(float.Parse(w[1]), float.Parse(w[2])), w.Length > 3 ? float.Parse(w[3]) : 0f); break;
			case "drag": Touch(new Vector3(float.Parse(w[1]), float.Parse(w[2])), new Vector3(float.Parse(w[3]), float.Parse(w[4]))); break;
			case "screen": Screen(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Presses at from for one frame and holds for hold seconds if it is positive. It then moves in
	/// ten steps, one frame each, and releases at to. From 0,0 to 100,0 the steps are x = 10, 20
	/// and so on up to 100. A tap skips the steps.
	/// </summary>
	static void Touch(Vector3 from, Vector3 to, float hold = 0f)
	{
		Input.SimulateMouse(from, true);
		PlayerLoop.Frame();
		if (hold > 0f) PlayerLoop.Seconds(hold);
		for (int i = 1; i <= 10 && from != to; i++)
		{
			Input.SimulateMouse(Vector3.Lerp(from, to, i / 10f), true);
			PlayerLoop.Frame();
		}
		Input.SimulateMouse(to, false);
		PlayerLoop.Frames(2);
	}

	/// <summary>
	/// A static method, or one reached through static properties: AdsController.Get.ShowAd BANK.
	/// </summary>
	static void Call(string path, string[] args)
	{
		// For "UserController.Get.AddMoney Silver 10", Get is read with a null target (static).
		// Its runtime type then gives the instance method AddMoney, and Silver and 10 are
		// converted to its parameter types.
		var parts = path.Split('.');
		var type = FindType(parts[0]);
		object target = null;
		for (int i = 1; i < parts.Length - 1; i++)
		{
			var member = type.GetMember(parts[i], BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).First();
			target = member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);
			type = target.GetType();
		}
		var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
		// Takes the first method of that name with at least as many parameters as arguments.
		// Convert fills the rest with defaults.
		var method = type.GetMethods(flags).First(m => m.Name == parts[^1] && m.GetParameters().Length >= args.Length);
		var result = method.Invoke(target, Convert(method.GetParameters(), args));
		if (method.ReturnType != typeof(void)) Console.WriteLine(result);
	}

	/// <summary>
	/// Unity's SendMessage to the first (or with name#n the n-th) active GameObject with that name or path suffix.
	/// </summary>
	static void Send(string name, string methodName, string[] args)
	{
		// With name#n the n-th match is taken, counting from 1.
		var nameAndN = name.Split('#');
		var go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.Where(g => g.activeInHierarchy && (g.name == nameAndN[0] || PathOf(g.transform).EndsWith("/" + nameAndN[0])))
			.Skip(nameAndN.Length > 1 ? int.Parse(nameAndN[1]) - 1 : 0).FirstOrDefault();
		if (go == null)
		{
			Console.WriteLine("no active object " + name);
			return;
		}
		// The method is looked up only to learn the parameter type. SendMessage carries one value,
		// so only the first argument is sent.
		var method = go.GetComponents<MonoBehaviour>().Select(c => c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			.FirstOrDefault(m => m != null);
		if (args.Length == 0 || method == null) go.SendMessage(methodName);
		else go.SendMessage(methodName, Convert(method.GetParameters(), args)[0]);
	}

	/// <summary>
	/// A "{" argument is read as JSON, an enum is read by name, and anything else goes through
	/// ChangeType. For a float parameter, "1.5" gives 1.5 in any culture. Extra arguments are
	/// dropped.
	/// </summary>
	static object[] Convert(ParameterInfo[] parameters, string[] args)
	{
		var values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			var t = parameters[i].ParameterType;
			if (i >= args.Length) values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
			else if (args[i].StartsWith("{")) values[i] = JsonSerializer.Deserialize(args[i], t, Json);
			else if (t.IsEnum) values[i] = Enum.Parse(t, args[i]);
			else values[i] = System.Convert.ChangeType(args[i], t, System.Globalization.CultureInfo.InvariantCulture);
		}
		return values;
	}

	static void Screen()
	{
		Console.WriteLine("screen: " + engine.unity.ScreenController.Get.ActiveScreen?.GetType().Name);
		foreach (var window in UnityEngine.Object.FindObjectsOfType<engine.unity.BaseWindow>().Where(w => w.gameObject.activeInHierarchy))
			Console.WriteLine("window: " + window.GetType().Name);
		foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text)))
			Console.WriteLine(PathOf(label.transform) + ": " + label.text);
	}

	static string PathOf(Transform t)
	{
		// A root "UI" with a child "Button" gives "/UI/Button".
		return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
	}

	static Type FindType(string name)
	{
		// First throws when no type matches. Of two types with the same name, the first one found
		// wins.
		return Game.GetTypes().First(t => t.Name == name);
	}

	/// <summary>
	/// Everything from the first "{" stays one last word, so a JSON argument keeps its spaces: call
	/// A.B.C 3 {"a": 1} gives four words.
	/// </summary>
	static string[] Split(string line)
	{
		line = line.Trim();
		int json = line.IndexOf('{');
		var head = (json < 0 ? line : line.Substring(0, json)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return json < 0 ? head : head.Append(line.Substring(json)).ToArray();
	}

	static string FindData()
	{
		// Walks up from the program's folder to the first one that holds a "data" directory.
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "data"))) return Path.Combine(dir.FullName, "data");
		return "data";
	}
}
