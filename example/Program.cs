using System;
using System.Linq;
using UnityEngine;

// The start: loads the scene, runs its first frame, then takes commands from standard input, one a line.
public static class Program {
	public static void Main() {
		Scene.Load();
		PlayerLoop.Frame();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				Command(words);
			} catch (Exception) {
				Console.WriteLine("usage: play | sound | mouse X Y | key LeftArrow|RightArrow|none | fire on|off | run SECONDS | hud | join NAME | leave NAME | pause | disconnect");
			}
		}
	}

	static void Command(string[] words) {
		switch (words[0]) {
		case "play": Game.instance.net.SpawnMyActor(); break;
		case "sound": Game.instance.ui.ToggleSound(); break;
		case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
		case "key": Input.key = Enum.Parse<KeyCode>(words[1], true); break;
		case "fire": Input.mouseButton = words[1] == "on"; break;
		case "run": PlayerLoop.Run(float.Parse(words[1])); break;
		case "hud": Hud(); break;
		case "join": PhotonServer.Join(words[1]); break;
		case "leave": PhotonServer.Leave(words[1]); break;
		case "pause": PlayerLoop.Pause(); break;
		case "disconnect": PhotonServer.Drop(); break;
		default: throw new ArgumentException(words[0]);
		}
	}

	static void Hud() {
		UI ui = Game.instance.ui;
		Console.WriteLine("screen: " + ui.curScreen + ", time: " + ui.matchTimeText.text);
		if (ui.curScreen == "popupInfo") Console.WriteLine("popup: " + ui.PopupInfoText.text);
		if (ui.KilledInfo.activeSelf) Console.WriteLine("killed: " + ui.KilledInfoText.text);
		if (ui.WinnerInfo.activeSelf) Console.WriteLine("winner: " + ui.WinnerInfoText.text);
		foreach (LeaderboardSlot slot in ui.LbSlots.OrderBy(s => s.spot)) {
			Console.WriteLine("leaderboard: " + slot.slotActor.GetComponent<LeaderboardSlotBehaviour>().text.text);
		}
		Console.WriteLine("sound: " + (Game.instance.SoundOn ? "on" : "off") + ", cursor: " + (Cursor.visible ? "shown" : "hidden"));
		foreach (PlaneController plane in Game.instance.Actors) {
			Console.WriteLine("plane " + plane.playerName + ": health " + plane.health + ", kills " + plane.kills + ", position " + plane.transform.position);
		}
	}
}
