using UnityEngine;
using System.Collections;

/// <summary>
/// A panel containing the main menu, fading in from an unlit starfield
/// If you don't have the famous swooping arcade menu bg run a fade. Use a starfield from your own game. This works great if you can look through a nebula in a starfield.
/// You might want to consider using a sky when you get creative... but test it on a device too.
/// </summary>
public class MenuPanel : MonoBehaviour {
	// Sequence
	[HideInInspector] public bool sequenceInProgress; // used by InterfaceScript.cs to decide to skip
	[HideInInspector] public bool sequenceRanOnce; // used in OnEnable to skip sequences if they ran once before and the developer does not want them to run again.
	public bool sequenceRunOnce=true; // set to false to play a sequence every time this panel is opened. For example fading starfields that need to play everytime and would look odd if only played the first time.
	public bool sequenceSkippable=true; // set to false to make the sequence unskippable

	// Layout
	private GameObject background;
	private GameObject logo;
	private GameObject logoBackground;
	
	private GameObject menuButtons;
	private GameObject optionsButtons;
    private GameObject version;
	private GameObject brandingButton;
	private GameObject brandingBadge;
	private GameObject menuQuitButton;
	
	private bool showQuitButton;
	
	private AudioSource menuMusic;
	
	// Sequence script that runs when the Menu Panel opens, accross the interface.
	private IEnumerator Sequence()
	{
		Debug.Log("[" + this + "] Sequence started.");
		sequenceInProgress = true;

        //display background actions happen while we wait.
        InterfaceScript.instance.PlayXTweens(background);
        yield return new WaitForSeconds(0.10f);
        menuMusic = Audio.PlayMusic("Menu");
        menuMusic.volume = 0.30f;
        // Music starts at 0.30 and fades to 0.90 over 5 seconds. Skipping before the first 0.10 s
        // wait ends leaves the menu with no music.
        Audio.FadeAudio(menuMusic, Audio.FadeTypes.To, 5f, 0.90f);
        yield return new WaitForSeconds(0.50f);
        InterfaceScript.instance.PlayXTweens(logoBackground);
        Audio.PlaySFX("PickUps/PickUp2");
        yield return new WaitForSeconds(0.50f);
        InterfaceScript.instance.fade.Fade("WhiteFlash");
        InterfaceScript.instance.PlayXTweens(logo);
        Audio.PlaySFX("PickUps/PickUp1");
        yield return new WaitForSeconds(0.50f);
        InterfaceScript.instance.PlayXTweens(menuButtons);
        Audio.PlaySFX("PickUps/PickUp4");
        yield return new WaitForSeconds(0.50f);
        optionsButtons.gameObject.SetActive(true);
        Audio.PlaySFX("PickUps/PickUp3");
        yield return new WaitForSeconds(0.25f);
        version.SetActive(true);
        brandingBadge.gameObject.SetActive(true);
        brandingButton.gameObject.SetActive(true);
		menuQuitButton.SetActive(showQuitButton);
        Audio.PlaySFX("PickUps/PickUp5");

		// Skip the rest of the sequence and tell the interface we're ready.
		SkipSequence();
		Debug.Log("[" + this.name + "] Sequence ended.");
	}

	/// <summary>
	/// This is the shared final state, and quit button visibility still follows the platform check
	/// made in Init.
	/// </summary>
	private void SkipSequence()
	{
		background.SetActive(true);
		logo.SetActive(true);
		logoBackground.SetActive(true);
		
		menuButtons.gameObject.SetActive(true);
		optionsButtons.gameObject.SetActive(true);
		menuQuitButton.SetActive(showQuitButton);
        version.SetActive(true);
		brandingBadge.gameObject.SetActive(true);
		brandingButton.gameObject.SetActive(true);
		
		sequenceInProgress = false; // tells the interface that we're done and ready to go
		sequenceRanOnce = true; // allows us to tell the system we've run through the first sequence before.
	}
	
	private void OnEnable()
	{
		Debug.Log("[" + this + "] OnEnable called.");
		
		Init();
		
        // Check if we are allowed, have not or should not run a sequence.
		sequenceInProgress=false;
		if(!sequenceRanOnce || !sequenceRunOnce) {
			StartCoroutine("Sequence");
		} else {
			SkipSequence();
		}
	}

	/// <summary>
	/// This runs on every enable, so music is stopped and the ad call is made each time the menu
	/// opens.
	/// </summary>
	public void Init()
	{
		background = transform.Find ("Background").gameObject;
		logo = transform.Find("Logo").gameObject;
		logoBackground = transform.Find("LogoBackground").gameObject;
		
		menuButtons = transform.Find("MenuButtons").gameObject;
		optionsButtons = transform.Find ("OptionsButtons").gameObject;
		menuQuitButton = transform.Find ("MenuQuitButton").gameObject;
        version = transform.Find("Version").gameObject;
		brandingButton = transform.Find("BrandingButton").gameObject;
		brandingBadge = transform.Find("BrandingBadge").gameObject;
		
		// Only the Windows player, the Windows editor and Android get a quit button.
		showQuitButton = Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.Android;
		
		transform.parent.GetComponent<InterfaceScript>().SetUpButtonsInHierarchy(optionsButtons);
		transform.parent.GetComponent<InterfaceScript>().SetUpButtonsInHierarchy(menuButtons);
		// The quit button is wired only on those same platforms.
		if(showQuitButton) transform.parent.GetComponent<InterfaceScript>().SetUpButton(menuQuitButton);
		
		// cleanup all ui
		foreach(Transform child in transform)
		{
			// Children are hidden after their buttons are set up, and Sequence or SkipSequence
			// reactivates them.
			child.gameObject.SetActive(false);
		}
		
		// stop game music
		Audio.StopAllMusic();

		// Ad support
		BELBERIAAds.ShowAd();
	}
	
	// Lets the player skip the sequence.
	private void Update()
	{
		// Holding Submit skips the intro. StopAllCoroutines halts Sequence first so it cannot turn
		// elements on after SkipSequence. This also runs every frame after the intro, where it
		// only re-activates the same objects.
		if(sequenceSkippable && Input.GetButton("Submit")) { StopAllCoroutines(); SkipSequence(); }
	}
}
