using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A panel containing a loading screen in-between screen changes.
/// Designed to change panel from game world to game world.
/// </summary>
public class LoadingPanel : MonoBehaviour {
	// Sequence
	[HideInInspector] public bool sequenceInProgress; // used by InterfaceScript.cs to decide to skip
	[HideInInspector] public bool sequenceRanOnce; // used in OnEnable to skip sequences if they ran once before and the developer does not want them to run again.
	public bool sequenceRunOnce=true; // set to false to play a sequence every time this panel is opened. For example fading starfields that need to play everytime and would look odd if only played the first time.
	public bool sequenceSkippable=true; // set to false to make the sequence unskippable

	// Layout
	private GameObject fadeIn;
	private GameObject fadeOut;
	private GameObject label;
	private Text labelText;

	// Sequence script that runs when the Loading Panel opens, in between the menu and whatever other panel you want to display.
	private IEnumerator Sequence()
	{
        // Parts of the sequence when you have an mission panel that switches with a loading screen.
        Debug.Log("[" + this + "] Sequence started.");
		Audio.StopAllMusic();
		sequenceInProgress = true;

        InterfaceScript.instance.PlayXTweens(fadeOut); // dissolve the mission menu while this panel fades in.


        // Then show the loading label
        yield return new WaitForSeconds(1f);
        label.SetActive(true);

        // Then cang the loading label a bit
        InterfaceScript.instance.SetPanelActive("MissionSelectPanel", false); // this causes InterfaceScript.cs to unload all onscreen sprites and 3d models, as a part of safe memory management.
        yield return new WaitForSeconds(1f);
		// Three " ." are appended during loading, one per step.
		labelText.text += " .";
        
		// Retry runs after MissionSelectPanel is closed, so the menu's onscreen assets are
		// released before the new mission's objects are created.
		Mission.Retry(); // create all the gameobjects for the selected level and mission
        yield return StartCoroutine(WaitForMissionBuilt()); // wait for 1-2 seconds while its done

        labelText.text += " .";
        yield return new WaitForSeconds(1f);
		labelText.text += " .";
        yield return new WaitForSeconds(0.5f);
		
		fadeOut.SetActive(false);
		label.SetActive(false);
		
		InterfaceScript.instance.PlayXTweens(fadeIn);

        yield return new WaitForSeconds(1f);

        // GamePanel is activated only after the mission is built, because its Init reads
        // Mission.enemiesBuilt and the player's position.
        InterfaceScript.instance.SetPanelActive("GamePanel", true); // show the game overlay while the game fades in


        yield return new WaitForSeconds(1f);

        // Skip the rest of the sequence and tell the interface we're ready.
		SkipSequence();
		Debug.Log("[" + this.name + "] Sequence ended.");
	}

	private void SkipSequence()
	{
		sequenceInProgress = false; // tells the interface that we're done and ready to go
		sequenceRanOnce = true; // allows us to tell the system we've run through the first sequence before.

		InterfaceScript.instance.SetPanelActive("LoadingPanel", false); // is disabled here instead of in the sequence so it is disabled if we skip
	}
	
	private void OnEnable()
	{
		Debug.Log("[" + this + "] OnEnable called.");
		
		Init();
		
		sequenceInProgress=false;
		if(!sequenceRanOnce || !sequenceRunOnce) {
			// There is no showGetReady check here. On the skip path, SkipSequence closes the panel
			// at once, and neither Mission.Retry nor GamePanel activation happens.
			StartCoroutine("Sequence");
		} else {
			SkipSequence();
		}
	}

	public void Init()
	{
		fadeIn = transform.Find("FadeIn").gameObject;
		fadeOut = transform.Find("FadeOut").gameObject;
		label = transform.Find("Label").gameObject;
		labelText = label.GetComponent<Text>();
		labelText.text = XLocalization.Get("LoadingText");
		
		// cleanup all ui
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	// Waits until the mission has been built.
	private IEnumerator WaitForMissionBuilt() {
		// This is polled once per frame, and the sequence waits here for as long as missionBuilt
		// stays false.
		while(!Mission.missionBuilt) {
			yield return 0;
		}
	}
}
