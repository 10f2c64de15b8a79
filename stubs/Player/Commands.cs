// Stand-in for the Unity player: a player's input as typed commands (frames, clicks, keys, mouse, touches) and a look at the game (show).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
	static bool touching;

	// Runs one command line and returns what to print.
	public static string Execute(string aLine)
	{
		string[] words = aLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		try
		{
			switch (words[0])
			{
				case "wait": EngineLoop.Run(Number(words[1])); return "";
				case "click": return Click(words[1]);
				case "key": Key(words[1], 0); return "";
				case "hold": Key(words[1], Number(words[2])); return "";
				// Unity's Input.mousePosition is read-only and Unity's Input has no SetKey,
				// SetMouseButton or SetTouches; this player's Input accepts them.
				case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); return "";
				case "mousedown":
				case "mouseup": Input.SetMouseButton(0, words[0] == "mousedown"); EngineLoop.Step(); return "";
				case "rightclick": Input.SetMouseButton(1, true); EngineLoop.Step(); Input.SetMouseButton(1, false); EngineLoop.Step(); return "";
				case "touch":
				case "release": Touch(words[0] == "touch", new Vector2(Number(words[1]), Number(words[2]))); return "";
				case "show": return Show();
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) { }
		return "? " + aLine + " (commands: wait S, click Name, key K, hold K S, mouse X Y, mousedown, mouseup, rightclick, touch X Y, release X Y, show)";
	}

	static float Number(string aWord) => float.Parse(aWord, CultureInfo.InvariantCulture);

	static string Click(string aName)
	{
		Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == aName && b.gameObject.activeInHierarchy && b.interactable);
		if (button == null) return "no active button " + aName;
		button.onClick.Invoke();
		return "";
	}

	// Held for aSeconds (one frame at least), then released for a frame.
	static void Key(string aName, float aSeconds)
	{
		KeyCode key = Enum.Parse<KeyCode>(aName, true);
		Input.SetKey(key, true);
		EngineLoop.Run(Math.Max(aSeconds, 1 / 30f));
		Input.SetKey(key, false);
		EngineLoop.Step();
	}

	// A finger: began (or moved) at the position for a frame, then held still; released: ended for a frame, then gone.
	static void Touch(bool aDown, Vector2 aPosition)
	{
		Input.SetTouches(new[] { new UnityEngine.Touch { position = aPosition, phase = !aDown ? TouchPhase.Ended : touching ? TouchPhase.Moved : TouchPhase.Began } });
		EngineLoop.Step();
		touching = aDown;
		Input.SetTouches(aDown ? new[] { new UnityEngine.Touch { position = aPosition, phase = TouchPhase.Stationary } } : null);
	}

	static string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (Transform panel in InterfaceScript.instance.transform)
		{
			if (!panel.gameObject.activeSelf || panel.name == "FadePanel") continue;
			text.Append("panel " + panel.name + ":");
			foreach (Text label in panel.GetComponentsInChildren<Text>()) if (label.enabled && label.text != "") text.Append(" " + label.name + "=\"" + label.text.Replace("\n", " ") + "\"");
			text.AppendLine();
			string images = string.Join(" ", panel.GetComponentsInChildren<Image>().Where(i => i.enabled).Select(i => i.name + (i.sprite != null ? "(" + i.sprite.name + ")" : "")));
			string buttons = string.Join(" ", panel.GetComponentsInChildren<Button>().Where(b => b.interactable).Select(b => b.name));
			if (images != "") text.AppendLine("  images: " + images);
			if (buttons != "") text.AppendLine("  buttons: " + buttons);
		}
		PlayerScript player = Players.currentPlayer;
		if (player != null)
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "player {0} at ({1:0.0}, {2:0.0}, {3:0.0}) lives {4}/{5} score {6} special {7}{8}", player.name, player.transform.position.x, player.transform.position.y, player.transform.position.z,
				player.lives, player.maxLives, player.score, player.specialAttack, player.specialActive ? " (" + player.activeSpecialAttack + " active, " + player.specialAttackAmount + " left)" : ""));
		text.AppendLine("credits " + User.details.credits + ", level " + Level.currentLevel.number + " \"" + Level.currentLevel.name + "\" mission " + Mission.currentMissionData.number + " \"" + Mission.currentMissionData.name + "\" " + Mission.currentMissionData.type + " " + Mission.currentMissionData.state
			+ (Mission.active ? ", mission active" : "") + (Game.state.paused ? ", paused" : ""));
		text.Append("enemies " + Enemies.allEnemies.Count + ", soldiers " + Soldiers.allSoldiers.Count + ", civilians " + Civilians.allCivilians.Count + ", pickups " + PickUps.allPickUps.Count
			+ ", destructibles " + Destructibles.allDestructibles.Count + ", projectiles " + Projectiles.allProjectiles.Count);
		return text.ToString();
	}
}
