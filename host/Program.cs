// The start: plays the engine's part. Usage: <frames> [tap:FRAME:X,Y] [key:FRAME:KeyCode] [buttons] [texts] [gui]
//   [click:FRAME:LABEL] [scene:NAME] [enable:FRAME:OBJECT:COMPONENT] [facebook:ID:NAME[:FRIEND_ID=NAME...]] [twitter:NAME]
// buttons: prints the buttons a tap reaches, and their points, each time they change; texts: the texts shown (but the
// HUD's), and gui: the GUI labels drawn, each time they change; click: a click on the GUI button with that label.
// As the editor does for a developer: scene starts from that scene instead of scene 0; enable adds (if missing) and
// enables a component on a live object. `atlas MAXSIZE NAME:WxH...` runs the atlas example instead (AtlasExample.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args[0] == "atlas")
			return AtlasExample.Run(args);
		int frames = int.Parse(args[0]);
		Dictionary<int, List<Action>> input = new Dictionary<int, List<Action>>();
		bool listButtons = false, listTexts = false, listGui = false;
		string shown = "", texts = "", labels = "", first = null;
		for (int i = 1; i < args.Length; i++)
		{
			string[] a = args[i].Split(':');
			if (a[0] == "buttons" || a[0] == "texts" || a[0] == "gui")
			{
				listButtons |= a[0] == "buttons";
				listTexts |= a[0] == "texts";
				listGui |= a[0] == "gui";
				continue;
			}
			if (a[0] == "scene")
			{
				first = a[1];
				continue;
			}
			// The device's accounts for the sign-in stand-ins: facebook:ID:NAME[:FRIEND_ID=NAME...] and twitter:NAME.
			if (a[0] == "facebook" || a[0] == "twitter")
			{
				Dictionary<string, string> friends = new Dictionary<string, string>();
				string wrong = a.Length < (a[0] == "facebook" ? 3 : 2) ? "no name" : null;
				for (int j = 3; j < a.Length; j++)
					if (a[j].Contains('='))
						friends[a[j].Split('=')[0]] = a[j].Split('=')[1];
					else
						wrong = "friend " + a[j] + " without =NAME";
				if (wrong != null)
					Console.WriteLine("Skipped " + args[i] + ": " + wrong);
				else if (a[0] == "facebook")
					DALVEROFacebookBinding.SetAccount(a[1], a[2], friends);
				else
					TwitterAndroid.SetAccount(a[1]);
				continue;
			}
			int frame = int.Parse(a[1]);
			if (a[0] == "tap")
			{
				string[] xy = a[2].Split(',');
				Vector3 p = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
				At(input, frame, () => { Input.SetMousePosition(p); Input.SetMouseButton(0, true); });
				At(input, frame + 1, () => Input.SetMouseButton(0, false));
			}
			else if (a[0] == "key")
			{
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[2]);
				At(input, frame, () => Input.SetKey(k, true));
				At(input, frame + 1, () => Input.SetKey(k, false));
			}
			else if (a[0] == "click")
			{
				string label = args[i].Substring(a[0].Length + a[1].Length + 2);
				At(input, frame, () => GUI.QueueClick(label));
			}
			else if (a[0] == "enable")
			{
				string obj = a[2], type = a[3];
				At(input, frame, () =>
				{
					GameObject g = GameObject.Find(obj);
					Type t = typeof(GameManager).Assembly.GetType(type);
					if (g == null || !typeof(Behaviour).IsAssignableFrom(t))
					{
						Console.WriteLine("Skipped enable: no " + (g == null ? "object " + obj : "component " + type));
						return;
					}
					Behaviour c = (Behaviour)(g.GetComponent(t) ?? g.AddComponent(t));
					c.enabled = true;
				});
			}
		}
		using (new ParseServer(8101, Environment.GetEnvironmentVariable("SNOW_PARSE_PATH")))
		{
			Scenes.Register();
			PlayerLoop.LoadFirstScene(first);
			for (int f = 0; f < frames && !Application.quitRequested; f++)
			{
				List<Action> todo;
				if (input.TryGetValue(f, out todo))
					todo.ForEach(t => t());
				PlayerLoop.Frame();
				PrintChange("Buttons", f, listButtons ? Scenes.ShownButtons() : "", ref shown);
				PrintChange("Texts", f, listTexts ? Scenes.ShownTexts() : "", ref texts);
				PrintChange("GUI", f, listGui ? Scenes.GuiLabels() : "", ref labels);
			}
			PlayerLoop.Quit();
		}
		return 0;
	}

	// Prints a listing when it differs from the one printed last.
	static void PrintChange(string heading, int frame, string now, ref string last)
	{
		if (now == last)
			return;
		last = now;
		Console.Write(heading + " at frame " + frame + ":\n" + now);
	}

	static void At(Dictionary<int, List<Action>> input, int frame, Action a)
	{
		if (!input.ContainsKey(frame))
			input[frame] = new List<Action>();
		input[frame].Add(a);
	}
}
