using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanroro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a new process state: the engine's objects are destroyed, every static field of
/// the game, the stand-ins and the start is set back, and the profile lives in a fresh folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
	StringWriter output = new StringWriter();
	TextWriter console = Console.Out;

	protected GameTest()
	{
		Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		// Nothing listens there: web requests stay on this machine and fail.
		Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "127.0.0.1:9");
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if(Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	static Dictionary<FieldInfo, object> initial;

	/// <summary>Static fields go back to their first values; lists, which fill up, start empty again.</summary>
	protected static void Reset()
	{
		var objects = (IEnumerable)typeof(Engine).GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		foreach(var go in objects.Cast<GameObject>().ToArray()) UnityEngine.Object.Destroy(go);
		if(initial == null)
		{
			initial = new[] { typeof(Engine), typeof(Bird), typeof(Scenes) }.SelectMany(t => t.Assembly.GetTypes())
				.Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach(var field in initial)
		{
			field.Key.SetValue(null, field.Value is IList ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
		}
	}

	/// <summary>What the game printed so far.</summary>
	protected string Output { get { return output.ToString(); } }

	protected static void Restart(string store = "skypay")
	{
		Reset();
		Program.Start(store);
	}

	protected static void Frames(int count)
	{
		for(int i = 0; i < count; i++) Engine.Frame();
	}

	protected static void Wait(float seconds) { Engine.Wait(seconds); }

	protected static void Tap()
	{
		Engine.Tap(new Vector3(320f, 480f, 0f));
		Engine.Frame();
	}

	protected static void Click(string obj, string method) { GameObject.Find(obj).SendMessage(method); }

	/// <summary>Runs frames until the condition holds, for at most the given seconds of real time.</summary>
	protected static bool Until(Func<bool> condition, double seconds = 10)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while(!condition() && DateTime.Now < end) Engine.Frame();
		return condition();
	}

	protected static UserData Data { get { return SaveData.Instance.data; } }
	protected static Bird Bird { get { return Bird.Instance; } }

	/// <summary>Menu, then play, first tap: the bird is flying.</summary>
	protected static void Play()
	{
		Click("Bird", "ReadyGame");
		Wait(1f);
		Tap();
	}

	/// <summary>Taps every 0.25 s, which holds the bird's height, until the condition holds (30 s at most).</summary>
	protected static bool FlyUntil(Func<bool> condition)
	{
		for(int i = 0; i < 120 && !condition(); i++)
		{
			Engine.Tap(new Vector3(320f, 480f, 0f));
			for(int f = 0; f < 15 && !condition(); f++) Engine.Frame();
		}
		return condition();
	}

	/// <summary>Taps fast, so the bird climbs to the top and into the next upper pipe.</summary>
	protected static bool ClimbUntil(Func<bool> condition)
	{
		for(int i = 0; i < 300 && !condition(); i++)
		{
			Engine.Tap(new Vector3(320f, 480f, 0f));
			Frames(3);
		}
		return condition();
	}
}
