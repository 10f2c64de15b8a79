/*
 * Developer keyboard shortcuts polled by Update: completing or failing a mission while the game
 * panel is shown, extra credits, jumping to the next level, toggling the interface canvas, muting
 * audio, cursor visibility and lock, a test notification, and three analytics calls. GetKeyUp is
 * true only in the frame a key is released, so Update must be called every frame to catch each
 * press.
 */
using UnityEngine;
using UnityEngine.UI;


public static class Cheats
{
	public static void Initialize()
	{
		Debug.Log("[Cheats] Available...");
	}

	public static void Update()
	{
		//Mission cheats=========================================================
			if (InterfaceScript.instance.currentPanel == "GamePanel")
			{
				if (Input.GetKeyUp(KeyCode.K))
				{
					// K and L work only while the panel named "GamePanel" is current.
					Mission.Complete();
				}

				if (Input.GetKeyUp(KeyCode.L))
				{
					Mission.Failed();
				}
			}
		//======================================================================

		//Local cheats===========================================================
			if (Input.GetKeyUp(KeyCode.C))
			{
				User.details.credits += 100;
				// Reports the new credit total, not the 100 added, to the MoneyMan achievement.
				Achievements.SetAchievement("MoneyMan", User.details.credits);
			}

			if (Input.GetKeyUp(KeyCode.G))
			{
				// Looks the panel up by name each time, so it must exist in the scene when G is
				// pressed.
				MissionSelectPanel missionSelectPanel = GameObject.Find("MissionSelectPanel").GetComponent<MissionSelectPanel>();

				missionSelectPanel.GoToNextLevel();
			}

			if (Input.GetKeyUp(KeyCode.I))
			{
				GameObject.Find("_Interface").GetComponent<Canvas>().enabled = !GameObject.Find("_Interface").GetComponent<Canvas>().enabled;
			}
		//======================================================================

		//Audio cheats===========================================================
			if (Input.GetKeyUp(KeyCode.N))
			{
				// Both mute keys pass true, so they only mute and never unmute.
				Audio.MuteMusic(true);
			}

			if (Input.GetKeyUp(KeyCode.M))
			{
				Audio.MuteAll(true);
			}
		//======================================================================

		//Cursor cheats==========================================================
			if (Input.GetKeyUp(KeyCode.O))
			{
				Cursor.visible = !Cursor.visible;
			}

			if (Input.GetKeyUp(KeyCode.U))
			{
				Cursor.lockState = (Cursor.lockState == CursorLockMode.Locked) ? CursorLockMode.None : CursorLockMode.Locked;
			}
		//======================================================================


		//Test Notification======================================================
			if (Input.GetKeyUp(KeyCode.Alpha1))
			{
				InterfaceScript.instance.DisplayNotification("AchievementUnlocked", "1");
			}
		//======================================================================

		//BELBERIA Analytics==========================================================
			if (Input.GetKeyUp(KeyCode.Alpha0))
			{
				BELBERIAAnalytics.GameOver();
			}

			if (Input.GetKeyUp(KeyCode.Alpha9))
			{
                BELBERIAAnalytics.BasicAttributes();
			}

			if (Input.GetKeyUp(KeyCode.Alpha8))
			{
				BELBERIAAnalytics.FakePurchase();
			}
		//======================================================================
	}
}
