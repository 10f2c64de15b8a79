/*
 * Drives the audio, quality, fullscreen, help and leaderboard buttons of whichever panel this sits
 * under. OnEnable caches the buttons by child name and records the parent's name, which decides
 * which extra buttons exist. OnButton writes the chosen setting and saves it. Update then shows
 * one button of each on/off pair every frame from the live setting, so a press swaps which button
 * of the pair is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class OptionsButtons : MonoBehaviour{
	private GameObject audioToggleOffButton;
	private GameObject audioToggleOnButton;
	private GameObject qualityToggleOffButton;
	private GameObject qualityToggleOnButton;
	private GameObject fullscreenToggleOffButton;
	private GameObject fullscreenToggleOnButton;
	private GameObject leaderboardsButton;
	bool showLeaderboardsButton;
	GameObject button;

	public string panel;

	private void Awake(){
	}

	private void OnEnable(){
		this.audioToggleOffButton = this.transform.Find("AudioToggleOffButton").gameObject;
		this.audioToggleOnButton = this.transform.Find("AudioToggleOnButton").gameObject;

		// Only parents named "MenuPanel" and "SettingsPanel" get extra buttons. Under any other
		// parent, only the two audio buttons are looked up and refreshed in Update.
		this.panel = this.transform.parent.name;

		if(this.panel == "MenuPanel"){
			this.leaderboardsButton = this.transform.Find("LeaderboardsButton").gameObject;
			this.showLeaderboardsButton = Branding.useLeaderBoards;
		}
		if(this.panel == "SettingsPanel"){
			this.qualityToggleOffButton = this.transform.Find("QualityToggleOffButton").gameObject;
			this.qualityToggleOnButton = this.transform.Find("QualityToggleOnButton").gameObject;
			this.fullscreenToggleOffButton = this.transform.Find("FullscreenToggleOffButton").gameObject;
			this.fullscreenToggleOnButton = this.transform.Find("FullscreenToggleOnButton").gameObject;
			// On mobile both fullscreen buttons are hidden once here, and Update skips them there,
			// so they stay hidden.
			if(Game.platform.isMobile){
				this.fullscreenToggleOffButton.SetActive(false);
				this.fullscreenToggleOnButton.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Routes to the string overload, so the button's GameObject name must match a case label.
	/// Unmatched names only produce the log line.
	/// </summary>
	public void OnButton(GameObject aButton){
		this.button = aButton;
		OnButton(this.button.name);
	}

	public void OnButton(string aButtonName){

		Debug.Log ("[OptionsButtons] OnButton received: " + aButtonName);
		switch(aButtonName){
			case "LeaderboardsButton":
				// Level 0 with the "Best Score" label is the payload handed to the leaderboard
				// call.
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("level", 0);
				data.Add("levelName", "Best Score");
				ThirdPartyApi.ShowLeaderboards(data);
				Audio.PlaySFX ("Interface/Select");
				break;

			case "HelpButton":
				InterfaceScript.instance.SetPanelActive(InterfaceScript.instance.currentPanel, false);
				InterfaceScript.instance.SetPanelActive ("HelpPanel", true);
				Audio.PlaySFX ("Interface/Select");
				break;

			// The audio cases save the mute flag but play no select sound, unlike the other
			// settings.
			case "AudioToggleOffButton":
				Settings.audio.mute = true;
				Settings.Save();
				break;

			case "AudioToggleOnButton":
				Settings.audio.mute = false;
				Settings.Save();
				break;

			case "QualityToggleOffButton":
				Settings.graphics.quality = GraphicsData.Qualities.Low;
				Settings.Save();
				Audio.PlaySFX ("Interface/Select");
				break;

			case "QualityToggleOnButton":
				Settings.graphics.quality = GraphicsData.Qualities.High;
				Settings.Save();
				Audio.PlaySFX ("Interface/Select");
				break;

			// Fullscreen is written straight to Screen and is not stored through Settings.
			case "FullscreenToggleOffButton":
				Screen.fullScreen = false;
				Audio.PlaySFX ("Interface/Select");
				break;

			case "FullscreenToggleOnButton":
				Screen.fullScreen = true;
				Audio.PlaySFX ("Interface/Select");
				break;
		}
	}

	private void Update(){
		// The "On" button is shown while audio is muted, so each visible button offers the
		// opposite of the current state. The quality and fullscreen pairs below follow the same
		// pattern.
		this.audioToggleOnButton.SetActive(Audio.allMuted);
		this.audioToggleOffButton.SetActive(!Audio.allMuted);
		if(this.panel == "MenuPanel"){
			this.leaderboardsButton.SetActive(this.showLeaderboardsButton);
		}
		if(this.panel == "SettingsPanel"){
			this.qualityToggleOnButton.SetActive(Settings.graphics.quality == GraphicsData.Qualities.Low);
			this.qualityToggleOffButton.SetActive(Settings.graphics.quality != GraphicsData.Qualities.Low);
			if(!Game.platform.isMobile){
				this.fullscreenToggleOnButton.SetActive(!Screen.fullScreen);
				this.fullscreenToggleOffButton.SetActive(Screen.fullScreen);
			}
		}
	}
}
