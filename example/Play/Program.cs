// The start: loads the bootstrap scene, which hands on to the game, then plays frames of 1/60 s from
// commands on standard input, one a line:
//   tap                  a tap on the playfield during the next frame
//   wait SECONDS         runs the frames of that much game time
//   click OBJECT METHOD  what a button does: that message sent to the named object
//   back                 the Android back key during the next frame
//   pause, resume        the app going to the background and coming back
// End of input quits the game. A word on the command line picks the store: egame, skypay or wopay.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>Loads level 0 and runs frames until level 1 has started.</summary>
	public static void Start(string store)
	{
		Scenes.store = store;
		Engine.scenes.Add(Scenes.Bootstrap);
		Engine.scenes.Add(Scenes.Game);
		Application.LoadLevel(0);
		for(int frames = 0; Application.loadedLevel != 1 && !Engine.quit && frames < 600; frames++)
		{
			Engine.Frame();
		}
		Engine.Frame();
	}

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "skypay");
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			if(words[0] == "tap")
			{
				Engine.Tap(new Vector3(320f, 480f, 0f));
			}
			else if(words[0] == "wait")
			{
				Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			}
			else if(words[0] == "click" && GameObject.Find(words[1]) != null)
			{
				GameObject.Find(words[1]).SendMessage(words[2]);
			}
			else if(words[0] == "back")
			{
				Engine.Back();
			}
			else if(words[0] == "pause" || words[0] == "resume")
			{
				Engine.Pause(words[0] == "pause");
			}
			else
			{
				Console.WriteLine("Can not do: " + line);
			}
		}
		if(!Engine.quit)
		{
			Application.Quit();
			Engine.Frame();
		}
	}
}
