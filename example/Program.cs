// The example host: it plays the part of the phone's Unity player. It holds no scene layout; the scenes are the game's own.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the game from console commands. Main boots the engine host, runs five frames, then reads
/// lines and splits each into at most three words for Run. Run turns each command into simulated
/// keys, touches, clicks or messages, followed by engine steps. A failing command prints its
/// message and the loop goes on; end of input, "quit" or the game quitting ends the loop and shuts
/// the host down. Find resolves names by path suffix, and Show prints the screen, with Drawn
/// filtering out UIs whose cameras are off.
/// </summary>
static class Program
{
	const string HELP = @"commands (one a line):
  frames N            run N frames (30 frames a second)
  key K               press and release key K (A, D, W, S, Escape...) over two frames
  hold K | release K  keep key K down / let it go
  swipe left|right|up|down   a finger swipe across the screen
  press NAME          tap the UI button whose GameObject is called NAME (or ends the path NAME, e.g. ITEM_MAGNET_NAME/Upgrade/UpgradeButton)
  type NAME TEXT      type TEXT into the input field NAME and submit it
  gui LABEL           press the OnGUI button labelled LABEL (test scenes)
  load SCENE          load a scene by name (test scenes)
  phone share|wechat true|false   the phone answers the share sheet / the WeChat plugin its share
  pause | resume      the phone sends the app to the background / brings it back
  show                print the loaded scenes, the game state and what the screen shows
  restart | quit      end the program (and start it again)";

	static void Main(string[] args)
	{
		// Log output goes to standard error only when GAME_LOG is exactly "1"; otherwise the log
		// writer is null.
		Debug.log = Environment.GetEnvironmentVariable("GAME_LOG") == "1" ? Console.Error : null;
		// No network here: the game's connectivity check (LeaderboardView) is pointed at a closed port of this machine.
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		EngineHost.Boot();
		EngineHost.Step(5);
		Console.WriteLine("Started: " + string.Join(", ", EngineHost.loadedScenes) + ". Type 'help' for the commands.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splitting into at most three words keeps the rest of the line whole, so "type Name
			// hello world" gives {"type", "Name", "hello world"}.
			string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// A missing argument (index out of range) or a bad number for "frames" throws here and
			// is printed, not fatal.
			try
			{
				if (!Run(w)) break;
			}
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			// This is checked after every command, so a game that quits by itself ends the loop
			// even while input remains.
			if (Application.isQuitting) { Console.WriteLine("The game quit."); break; }
		}
		EngineHost.Quit();
	}

	/// <summary>
	/// Returns false only for "quit"; every other command, known or not, keeps the loop running.
	/// </summary>
	static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "help": Console.WriteLine(HELP); break;
			case "frames": EngineHost.Step(int.Parse(w[1])); break;
			// Down on one frame and up on the next, so the game sees both the press and the
			// release.
			case "key":
				Input.SetKey(Key(w[1]), true); EngineHost.Step();
				Input.SetKey(Key(w[1]), false); EngineHost.Step();
				break;
			case "hold": Input.SetKey(Key(w[1]), true); EngineHost.Step(); break;
			case "release": Input.SetKey(Key(w[1]), false); EngineHost.Step(); break;
			case "swipe": Swipe(w[1]); break;
			case "press":
				GameObject button = Find(w[1]);
				if (button == null) { Console.WriteLine("no button " + w[1] + " on screen"); break; }
				UICamera.Click(button);
				EngineHost.Step();
				break;
			case "type":
				GameObject field = Find(w[1]);
				UIInput input = field == null ? null : field.GetComponent<UIInput>();
				if (input == null) { Console.WriteLine("no input field " + w[1]); break; }
				// With no TEXT word, an empty string is submitted.
				input.value = w.Length > 2 ? w[2] : "";
				input.Submit();
				EngineHost.Step();
				break;
			// Rejoining the words rebuilds a label that contains spaces.
			case "gui": GUILayout.Press(string.Join(" ", w.Skip(1))); EngineHost.Step(); break;
			case "load": Application.LoadLevel(w[1]); EngineHost.Step(3); break;
			case "phone":
				// The phone answers a share sheet, or the WeChat plugin its share, by UnitySendMessage to the service's object.
				string[] answer = (w.Length > 2 ? w[1] + " " + w[2] : "").Split(' ');
				SocialManager social = UnityEngine.Object.FindObjectOfType<SocialManager>();
				WechatManager wechat = UnityEngine.Object.FindObjectOfType<WechatManager>();
				// With fewer than three words, answer is {""}, so neither test matches and
				// answer[1] is never read.
				if (social != null && answer[0] == "share") social.gameObject.SendMessage("OnAndroidShareResult", answer[1]);
				if (wechat != null && answer[0] == "wechat") wechat.gameObject.SendMessage("OnCallbackFromPlugin", answer[1]);
				EngineHost.Step();
				break;
			// Pause runs no frame, so a "resume" right after it delivers both changes with no
			// frame between them.
			case "pause": EngineHost.SendApplicationPause(true); break;
			case "resume": EngineHost.SendApplicationPause(false); EngineHost.Step(); break;
			case "show": Show(); break;
			case "restart": EngineHost.Restart(); EngineHost.Step(5); Console.WriteLine("Restarted: " + string.Join(", ", EngineHost.loadedScenes)); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command; type 'help'"); break;
		}
		return true;
	}

	/// <summary>
	/// Case-insensitive, so "escape" works; an unknown name throws and Main prints it.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static GameObject Find(string name)
	{
		// The leading "/" makes a match start at a whole name, so "Button" does not match
		// "UpgradeButton".
		GameObject[] named = EngineHost.AllObjects().Where(g => ("/" + Path(g)).EndsWith("/" + name)).ToArray();
		// Prefers an enabled UIButton, then any UIButton, then any match; null when nothing
		// matches.
		return named.FirstOrDefault(g => g.GetComponent<UIButton>() != null && g.GetComponent<UIButton>().isEnabled)
			?? named.FirstOrDefault(g => g.GetComponent<UIButton>() != null) ?? named.FirstOrDefault();
	}

	static string Path(GameObject g) { return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }

	static void Swipe(string direction)
	{
		// Any direction other than left, right or up swipes down.
		var from = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Vector3 delta = direction == "left" ? new Vector3(-200, 0, 0) : direction == "right" ? new Vector3(200, 0, 0)
			: direction == "up" ? new Vector3(0, 200, 0) : new Vector3(0, -200, 0);
		// Touch and mouse are fed together, so code reading either one sees the swipe.
		Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		Input.SetMousePosition(from); Input.SetMouseButton(0, true);
		EngineHost.Step();
		for (int i = 1; i <= 3; i++)
		{
			// For "right", the finger is at +66.7, +133.3 and +200 pixels from the centre on the
			// three Moved frames.
			Vector3 at = from + delta * (i / 3f);
			Input.SetTouches(new Touch { position = at, deltaPosition = delta * (1f / 3f), phase = TouchPhase.Moved });
			Input.SetMousePosition(at);
			EngineHost.Step();
		}
		// Began, three Moved and Ended: five frames in all.
		Input.SetTouches(new Touch { position = from + delta, phase = TouchPhase.Ended });
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	/// <summary>A UI whose camera is switched off is not drawn.</summary>
	static bool Drawn(Component c) { return c.transform.root.GetComponentsInChildren<Camera>().All(cam => cam.enabled); }

	static void Show()
	{
		Console.WriteLine("scenes: " + string.Join(", ", EngineHost.loadedScenes));
		GamePlayAttribute attribute = UnityEngine.Object.FindObjectOfType<GamePlayAttribute>();
		if (attribute != null) Console.WriteLine("state: " + attribute.gameState);
		// A popup counts only if its cameras are on and at least one of its widgets is visible.
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>().Where(p => Drawn(p) && p.GetComponentsInChildren<UIWidget>().Any(w => w.isVisible)))
			Console.WriteLine("popup: " + popup.name);
		var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.isVisible && !string.IsNullOrEmpty(l.text) && Drawn(l));
		foreach (UILabel label in labels) Console.WriteLine("label " + label.name + ": " + label.text.Replace("\n", " / "));
		var buttons = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => b.gameObject.activeInHierarchy && b.isEnabled && Drawn(b)).Select(b => b.name);
		// Distinct collapses buttons that share a name into one entry.
		Console.WriteLine("buttons: " + string.Join(", ", buttons.Distinct()));
		foreach (string label in GUILayout.shown) Console.WriteLine("gui button: " + label);
		foreach (TutorialUI arrow in UnityEngine.Object.FindObjectsOfType<TutorialUI>())
		{
			UISprite sprite = arrow.GetComponentInChildren<UISprite>();
			if (sprite == null || !sprite.isVisible) continue;
			// Rounding can give 360, and the modulo folds that back to 0; every angle except 90,
			// 180 and 270 reads as left.
			int z = Mathf.RoundToInt(sprite.transform.localEulerAngles.z) % 360;
			Console.WriteLine("arrow: " + (z == 180 ? "right" : z == 270 ? "up" : z == 90 ? "down" : "left"));
		}
		// The track as the runner sees it: the obstacles up to 60 m ahead, in their lanes, and whether they move.
		Player runner = UnityEngine.Object.FindObjectOfType<Player>();
		if (attribute != null && attribute.gameState == GamePlayAttribute.GameState.PLAY && runner != null)
		{
			// Tutorial triggers are left out. Distance is measured along z, kept strictly between
			// 0 and 60, and sorted nearest first, giving entries like "12 m <lane> Name (moving)".
			var ahead = UnityEngine.Object.FindObjectsOfType<Obstacle>().Where(o => !(o is TutorialTrigger))
				.Select(o => new { o, d = o.transform.position.z - runner.transform.position.z }).Where(x => x.d > 0f && x.d < 60f).OrderBy(x => x.d)
				.Select(x => Mathf.RoundToInt(x.d) + " m " + Lane.GetLane(x.o.transform.position.x) + " " + x.o.name.Replace("(Clone)", "")
					+ (x.o.GetComponentInParent<MovingObject>() != null ? " (moving)" : ""));
			Console.WriteLine("obstacles ahead: " + string.Join(", ", ahead));
		}
		if (AudioSource.played.Count > 0) Console.WriteLine("sounds since last show: " + string.Join(", ", AudioSource.played));
		// Clearing here means each "show" lists only the sounds played since the previous one.
		AudioSource.played.Clear();
	}
}
