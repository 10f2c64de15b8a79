using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A panel shown when the player has lost all lives: the score, and buttons to retry, quit, select a mission (handled by InterfaceScript),
/// get a new player, watch a video, submit the score or take a free gift.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
	public int freeGiftCredits = 50;

	private GameObject score;
	private GameObject freeGiftButton;
	private int playerScore;

	private GameObject button;

	private void OnEnable()
	{
		Debug.Log("[GameOverPanel] OnEnable called.");
		Init();
		score.GetComponent<Text>().text = playerScore.ToString();
		InterfaceScript.instance.PlayXTweens(score);
	}

	private void Init()
	{
		score = transform.Find("Score").gameObject;
		freeGiftButton = transform.Find("FreeGiftButton").gameObject;
		playerScore = Players.currentPlayer.score;

		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(true);
		}
	}

	public void OnButton(GameObject aButton)
	{
		button = aButton;
		OnButton(button.name);
	}

	public void OnButton(string aButtonName)
	{
		Debug.Log("[GameOverPanel] OnButton received: " + aButtonName);
		switch (aButtonName)
		{
			case "GetPlayerButton":
				InterfaceScript.instance.SetPanelActive("GameOverPanel", false);
				InterfaceScript.instance.SetPanelActive("NewPlayerPanel", true);
				Audio.PlaySFX("Interface/Select");
				break;

			case "WatchVideoButton":
				BELBERIAAds.ShowRewardedAd();
				Audio.PlaySFX("Interface/Select");
				break;

			case "SubmitScoreButton":
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("level", 0);
				data.Add("levelName", "Best Score");
				data.Add("score", playerScore);
				ThirdPartyApi.ShowLeaderboards(data);
				Audio.PlaySFX("Interface/Select");
				break;

			case "FreeGiftButton":
				User.details.credits += freeGiftCredits;
				Achievements.SetAchievement("MoneyMan", User.details.credits);
				User.Save();
				freeGiftButton.SetActive(false);
				Audio.PlaySFX("Interface/Unlock");
				break;
		}
	}
}
