/*
 * Shows one notification child, picked by the type field, each time the panel is enabled. It fills
 * achievement text from localization, then plays the child's tweens and sounds. Update counts down
 * and hides the whole panel about 3.5 seconds later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour{
	public string type;
	public string value;
	public Transform notification;

	private float timer = 0;

	private void OnEnable(){
		Debug.Log("[NotificationPanel] Type: " + this.type + ", value: " + this.value);

		// The child must be named exactly as type. If none is found the timer is left as it was,
		// so Update hides the panel again within a frame or two.
		this.notification = this.transform.Find(this.type);
		if(this.notification == null){
			Debug.LogWarning("[NotificationPanel] Type not found! Is there a gameObject in the hierarchy called: " + this.type + "?");
			return;
		}

		switch(this.type){
			case "AchievementUnlocked":
				this.notification.Find("Header").GetComponent<Text>().text = XLocalization.Get("AchievementUnlockedText").ToUpper() + ": " + XLocalization.Get("Achievement" + this.value + "HeaderText").ToUpper();
				this.notification.Find("Description").GetComponent<Text>().text = XLocalization.Get("Achievement" + this.value + "DescriptionText");
				Audio.PlaySFX("PickUps/PickUpOneUp");
				break;
		}

		foreach(Transform child in this.transform){
			child.gameObject.SetActive(false);
		}

		InterfaceScript.instance.PlayXTweens(this.notification.gameObject);
		Audio.PlaySFX ("Interface/InventoryAppear");
		this.timer = 3.5f;
	}

	/// <summary>
	/// A countdown from 3.5 that drops by frame time each frame. Once it goes below zero the panel
	/// deactivates itself, and only the next OnEnable shows a notification again.
	/// </summary>
	private void Update(){
		if(this.timer < 0){
			this.timer = 0;
			Audio.PlaySFX ("Interface/InventoryDisappear");
			this.gameObject.SetActive(false);
		}
		this.timer -= Time.deltaTime;
	}

}
