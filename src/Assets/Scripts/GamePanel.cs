using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A panel containing in-game UI elements (also known as a overlay).
/// It is opened after LoadingPanel finishes and closed when a player unpauses the game, looses all lives, or visits the main menu/mission select.
/// </summary>

/// The enemy/mission related game logic mostly happens in Players.cs and Mission.cs

public class GamePanel : MonoBehaviour {
	// Sequence
	[HideInInspector] public bool sequenceInProgress; // used by InterfaceScript.cs to decide to skip
	[HideInInspector] public bool sequenceRanOnce; // used in OnEnable to skip sequences if they ran once before and the developer does not want them to run again.
	public bool sequenceRunOnce=true; // set to false to play a sequence every time this panel is opened. For example fading starfields that need to play everytime and would look odd if only played the first time.
	public bool sequenceSkippable=true; // set to false to make the sequence unskippable
	
	// Layout
	/// These are lookup names used in SkipSequence
	public bool showBrandingButton;
	private GameObject brandingButton;
	private GameObject gamePauseButton;

	private GameObject tutorial;
	public bool showTutorial;
	public bool tutorialDone;

    private GameObject status;
    private GameObject hearts;
    private GameObject credits;
    private Text creditsText;
    private GameObject score;
    private Text scoreText;
    private GameObject pickUp;
    private bool showPickup;
    private Text pickUpHeaderText;
    private Text pickUpDescriptionText;
    private GameObject information;
    private Text informationHeaderText;
    private Text informationDescriptionText;
    private GameObject specialAttack;
    private Image specialAttackIcon;
    private Text specialAttackActivateText;
    private Text specialAttackActiveText;
    private string specialAttackSpriteName;
	
	
	
	// Game logic
	public Transform enemies; // used in Players initialization to get the total enemies built
	public int totalEnemies;
	public int enemiesKilled;
	public int health;
	public int maxHealth;
	public int timeInt;
	private int deltaTimeInt;
	public string timeString;
	public float distanceToFinish;
	public int timeToBeatInt;
	public string timeToBeatString;
	
	// used to sync with CheckPlayerStats to see what has changed
	private int oldScore;
	private int oldCredits;

	private AudioSource gameMusic;
	
    // Sequence script that runs when the Game Panel opens, accross the interface.
    private IEnumerator Sequence()
	{
        Debug.Log("[" + this + "] Sequence started.");
		sequenceInProgress = true;

        // Wait _ seconds while other fades finish then fade the type of aiming displayed.
        yield return new WaitForSeconds(0.75f);
        Audio.PlaySFX("Interface/Decoding");
        information.SetActive(true);
        InterfaceScript.instance.PlayXTweens(status);

        // Do a few sequenced sequenced jobs
        yield return new WaitForSeconds(0.25f);
        Audio.PlaySFX("Interface/GetReadyJingle");
        // Wait _ for the other steps in the sequence to finish.
        yield return new WaitForSeconds(2.5f);

        // Skip the rest of the sequence and tell the interface we're ready.
        SkipSequence();
		Debug.Log("[" + this + "] Sequence ended.");
	}

	/// <summary>
	/// This is the final state for every path, so everything the game needs happens here:
	/// Mission.Start, game music and the tutorial timer run whether the intro played, was skipped
	/// or was turned off.
	/// </summary>
	private void SkipSequence()
	{
        information.SetActive(false);
		status.SetActive(false);
        brandingButton.SetActive(showBrandingButton);
		gamePauseButton.SetActive(true);

		score.SetActive(true);
        credits.SetActive(true);

		hearts.SetActive(true);
        specialAttack.SetActive(true);

        // gameMusic must be set before the tutorial starts, because TutorialSequence lowers and
        // restores its volume.
        gameMusic = Audio.PlayMusic("Game");
        Audio.FadeAudio(gameMusic, Audio.FadeTypes.In, 1.5f);
	
		Mission.Start();

        // If we are at the start of the game, and we have selected level 1 mission 1, and tutorials are enabled...
        showTutorial = Settings.gameSpecifics.tutorials && Level.currentLevel.number==1 && Mission.currentMissionData.number==1;
        // Invoked by name after 3 seconds, so it fires after this method returns. Only level 1,
        // mission 1 with tutorials enabled qualifies.
        if(showTutorial) Invoke("StartTutorialSequence", 3);

		sequenceInProgress=false; // tells the interface that we're done and ready to go
		sequenceRanOnce = true; // allows us to tell the system we've run through the first sequence before.
	}

	/// <summary>
	/// Returning from PausePanel must skip Init, because Init zeroes timeInt and enemiesKilled,
	/// re-reads lives and hides every child, which would reset the overlay of the mission still
	/// running.
	/// </summary>
	private void OnEnable()
	{
		Debug.Log("[" + this + "] OnEnable called.");

		// Some panels leave the results on the screen behind them, but when you revert you might have something like pausespanel open
		// pausepanel has code that sets gamepanel active, so at this point we know we're not losing a mission so we don't
		// want to re-run all the onstart code
		if(InterfaceScript.instance.previousPanel=="PausePanel") {
			Debug.Log("[" + this + "] Skipping OnEnable because we're reverting from pause...");
			return;
		}

		// Init has to run first. Sequence and SkipSequence use the child references it caches, and
		// it hides all children so only what the sequence turns on is visible.
		Init();
		
		sequenceInProgress=false;
		// The intro plays on the first opening, or on every opening when sequenceRunOnce is false.
		// Otherwise the panel goes straight to its final state.
		if(!sequenceRanOnce || !sequenceRunOnce) {
			if(Game.details.showGetReady) StartCoroutine("Sequence");
			else SkipSequence();
		} else {
			SkipSequence();
		}
	}

	/// <summary>
	/// Every path looked up here must exist under this panel. transform.Find returns null for a
	/// missing child, and the following .gameObject or GetComponent then throws.
	/// </summary>
	void Init()
	{
        brandingButton = transform.Find("BrandingButton").gameObject;
        gamePauseButton = transform.Find("GamePauseButton").gameObject;

        tutorial = transform.Find("Tutorial").gameObject;

        status = transform.Find("Status").gameObject;

        hearts = transform.Find("Hearts").gameObject;
		credits = transform.Find("Credits").gameObject;
		creditsText = credits.GetComponent<Text>();
		score = transform.Find("Score").gameObject;
		scoreText = score.GetComponent<Text>();
		pickUp = transform.Find("PickUp").gameObject;
		pickUpHeaderText = pickUp.transform.Find("HeaderText").GetComponent<Text>();
		pickUpDescriptionText = pickUp.transform.Find("DescriptionText").GetComponent<Text>();
		information = transform.Find("Information").gameObject;
		informationHeaderText = information.transform.Find("HeaderText").GetComponent<Text>();
		informationHeaderText.text = XLocalization.Get("LevelText")+" "+Level.currentLevel.number+": "+Level.currentLevel.name;
		informationDescriptionText = information.transform.Find("DescriptionText").GetComponent<Text>();
		informationDescriptionText.text = XLocalization.Get("MissionText")+" "+Mission.currentMissionData.number;
        specialAttack = transform.Find("SpecialAttack").gameObject;
        specialAttackIcon = specialAttack.transform.Find("SpecialAttackIcon").GetComponent<Image>();
        specialAttackActivateText = specialAttack.transform.Find("SpecialAttackActivateText").GetComponent<Text>();
        specialAttackActiveText = specialAttack.transform.Find("SpecialAttackActiveText").GetComponent<Text>();

		// This is used to check and see if the enemies button needs to be active at the end of mission.
		totalEnemies = Mission.enemiesBuilt;
        // This tells us how many enemies we'e killed.
		enemiesKilled = 0;

		// This gets health settings for the default player.
		health = Players.currentPlayer.lives;
		maxHealth = Players.currentPlayer.maxLives;

		oldScore = Players.currentPlayer.score;
		oldCredits = User.details.credits;
		// Written now so the counters show current values when SkipSequence activates them. After
		// that, Update only rewrites them when the value changes.
		UpdateScore();
		UpdateCredits();

        // This is used to check and see if the time button needs to be active at the end of mission.
        timeInt = 0;
        // Without a player, timeToBeatInt keeps whatever value it had from an earlier opening.
        if (Players.currentPlayer==null)
        {
        Debug.LogWarning("["+this+"] Init trying to calculate distance but there is no player!!!");
        }
        else
        {
        distanceToFinish = GameObject.Find("Finishline").transform.position.z - Players.currentPlayer.transform.position.z;
        // Depending on when we start checking this the player might go over this!!! So if maxspeed changes during the game we might
        // create a negative time. It seemed to work ok for a quick test though.
        timeToBeatInt = (int)(distanceToFinish/Players.currentPlayer.maxSpeed.z*1000);
        }
        timeToBeatString = Utils.ConvertTimeToStringMSS (timeToBeatInt);

		// This is what gets displayed on the screen.
		timeString = "0:00";

		// Set up buttons on this panel.
		InterfaceScript.instance.SetUpButtonsInHierarchy(gameObject);
		
		// cleanup all game overlay ui elements
		foreach(Transform child in transform)
		{
			// This hides everything, including Tutorial and PickUp. Sequence and SkipSequence turn
			// back on only what belongs in the current state.
			child.gameObject.SetActive(false);
		}
		
		// stop menu music
		Audio.StopAllMusic();
	}

    // This code is active while the panel is active and is used to update UI status messages and mission related logic.
	// the developer can hook into this in other scripts or add to it for custom functionality
    private void Update()
	{
		if(Mission.active) {
			// Score and credits are compared with the last shown value so the text is rebuilt only
			// when they change.
			if( Players.currentPlayer.score!=oldScore ) {
				UpdateScore();
				oldScore = Players.currentPlayer.score;
			}
			if( User.details.credits!=oldCredits ) {
				UpdateCredits();
				oldCredits = User.details.credits;
			}
			UpdateHearts();
			UpdateSpecialAttack();
			UpdateMedals();

			if(Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape)) InterfaceScript.instance.OnButton("GamePauseButton");
		}
	}

	private void UpdateScore()
	{
        scoreText.text = Players.currentPlayer.score.ToString();
	}

    private void UpdateCredits()
    {
        creditsText.text = User.details.credits.ToString()+"©";
    }

    private void UpdateHearts()
	{
        // Update the players health display.
        for (var q = 1; q < 6; q++)
        {
            // The five slots are fixed, so Heart1..Heart5 and Empty1..Empty5 must exist. With
            // lives 2 and maxLives 4, Heart1-2 and Empty1-4 show; values above 5 are not drawn.
            hearts.transform.Find("Heart" + q).gameObject.SetActive(Players.currentPlayer.lives >= q);
            hearts.transform.Find("Empty" + q).gameObject.SetActive(Players.currentPlayer.maxLives >= q);
        }
    }

    /// <summary>
    /// There are three states. With nothing held and nothing running, all three parts are hidden. A
    /// running attack shows only its status text and takes priority over a held one. A held attack
    /// shows its icon and the activate prompt.
    /// </summary>
    private void UpdateSpecialAttack()
    {
        // Update the players special attacks.
        if (Players.currentPlayer.specialAttack == SpecialAttacks.Types.None && !Players.currentPlayer.specialActive)
        {
            specialAttackActivateText.gameObject.SetActive(false);
            specialAttackIcon.gameObject.SetActive(false);
            specialAttackActiveText.gameObject.SetActive(false);
        }
        else if (Players.currentPlayer.specialActive)
        {
            specialAttackActivateText.gameObject.SetActive(false);
            specialAttackIcon.gameObject.SetActive(false);
            specialAttackActiveText.gameObject.SetActive(true);
            // The localization key comes from the enum name; Shield gives
            // "SpecialAttackShieldActiveText".
            string specialText = "SpecialAttack" + Players.currentPlayer.activeSpecialAttack.ToString() + "ActiveText";
            switch (Players.currentPlayer.activeSpecialAttack)
            {
                case SpecialAttacks.Types.ArtilleryStrike:
                case SpecialAttacks.Types.AirStrike:
                case SpecialAttacks.Types.Troops:
                    int specialAttackAmount = Players.currentPlayer.specialAttackAmount;
                    specialAttackActiveText.text = XLocalization.Get(specialText) + "\n[" + specialAttackAmount + "]";
                    break;
                case SpecialAttacks.Types.Shield:
                    specialAttackAmount = Players.currentPlayer.specialAttackAmount;
                    // Shield's amount is shown in seconds, so 5 displays as "[5s]". The strike and
                    // troop counts have no unit.
                    specialAttackActiveText.text = XLocalization.Get(specialText) + "\n[" + specialAttackAmount + "s]";
                    break;
                case SpecialAttacks.Types.Bomb:
                    specialAttackActiveText.text = XLocalization.Get(specialText);
                    break;
                default:
                    specialAttackActiveText.text = string.Empty;
                    break;
            }
        }
        else
        {
            specialAttackActivateText.gameObject.SetActive(true);
            specialAttackActivateText.text = XLocalization.Get("SpecialAttackActivateText");
            switch (Players.currentPlayer.specialAttack)
            {
                case SpecialAttacks.Types.AirStrike:
                    specialAttackSpriteName = "PickUpA";
                    break;
                case SpecialAttacks.Types.ArtilleryStrike:
                    specialAttackSpriteName = "PickUpX";
                    break;
                case SpecialAttacks.Types.Troops:
                    specialAttackSpriteName = "PickUpT";
                    break;
                case SpecialAttacks.Types.Bomb:
                    specialAttackSpriteName = "PickUpB";
                    break;
                case SpecialAttacks.Types.Shield:
                    specialAttackSpriteName = "PickUpS";
                    break;
                default:
                    // Any held type not listed above uses the generic "PickUpRandom" sprite.
                    specialAttackSpriteName = "PickUpRandom";
                    break;
            }
            specialAttackIcon.gameObject.SetActive(true);
            specialAttackIcon.sprite = InterfaceScript.instance.GetSprite(specialAttackSpriteName);
            specialAttackActiveText.gameObject.SetActive(false);
        }
    }

    private void UpdateMedals()
	{
		
		enemiesKilled = Players.currentPlayer.enemiesKilled;
		health = Players.currentPlayer.lives;
		
		// Update timers.
		deltaTimeInt = (int)(Time.deltaTime*1000);
		// Elapsed time is kept in milliseconds. Each frame is truncated first, so a 0.0167 s frame
		// adds 16.
		timeInt = timeInt + deltaTimeInt;
		timeString = Utils.ConvertTimeToStringMSS(timeInt);
	}

	public void PickUp(PickUpScript pu)
	{
		Debug.Log("["+this+"] PickUp received:"+pu+", name: "+pu.name+", type: "+pu.type.ToString()+", name: "+pu.name);
		showPickup = true;
		// Keys are built from the pickup type, e.g. "PickUpScoreHeaderText". The Lives case
		// replaces them with the Small or Big variant.
		pickUpHeaderText.text = XLocalization.Get("PickUp" + pu.type.ToString() + "HeaderText");
		pickUpDescriptionText.text = XLocalization.Get("PickUp" + pu.type.ToString() + "DescriptionText");
		switch (pu.type)
		{
			case PickUps.Types.Score:
				InterfaceScript.instance.PlayXTweens(score);
                showPickup = false; // The PlayXTweens animation happens within the pickup tween so we don't need to run it twice
                break;
			case PickUps.Types.Credits:
				InterfaceScript.instance.PlayXTweens(credits);
                showPickup = false;
                break;
			case PickUps.Types.Lives:
                // Only a value of exactly 1 counts as a small health pickup; every other value
                // uses the big texts.
                if (pu.value == 1)
			    {
				    pickUpHeaderText.text = XLocalization.Get("PickUpHealthSmallHeaderText");
                    pickUpDescriptionText.text = XLocalization.Get("PickUpHealthSmallDescriptionText");			
			    }
                else
			    {
    				pickUpHeaderText.text = XLocalization.Get("PickUpHealthBigHeaderText");
                    pickUpDescriptionText.text = XLocalization.Get("PickUpHealthBigDescriptionText");
                }
                break;
        }
        // Play the displayed notice in from of all the other gameobjects.
        if (showPickup)
        {
        InterfaceScript.instance.UIElementsSetActive(pickUp, true); // Hack to play the pickup tweens, objects need to be activated for thier animations. This also deactivates old pickup tweens that might currently be displayed so only one shows.
        InterfaceScript.instance.PlayXTweens(pickUp);
        }
    }

    /// <summary>
    /// This runs 3 seconds after SkipSequence. If the panel was closed in the meantime, a coroutine
    /// cannot be started on the inactive object, so the tutorial is dropped.
    /// </summary>
    private void StartTutorialSequence()
    {
        // Another callback after the enumerator finishes...
        if (gameObject.activeSelf)
            StartCoroutine(TutorialSequence());
    }

	/// <summary>
	/// This runs about 17.5 seconds of fixed timed steps with no input check. The pause button
	/// stays hidden and the music stays at 0.1 for the whole run.
	/// </summary>
	private IEnumerator TutorialSequence()
	{
        tutorialDone = false;
        // Disable the regular pause menu
        gamePauseButton.SetActive(false);

        // Lower the volume of the background music.
        gameMusic.volume = 0.1f;

        tutorial.SetActive(true);
        // All steps start hidden so only one card is visible at a time.
        foreach(Transform child in tutorial.transform)
         {
             child.gameObject.SetActive(false);
         }
        tutorial.transform.Find("Header").gameObject.SetActive(true);

        // Get a sound to start
        Audio.PlaySFX("Interface/Hello");

        yield return new WaitForSeconds(2.0f);
        tutorial.transform.Find("Header").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        tutorial.transform.Find("Movement").gameObject.SetActive(true);
        Audio.PlaySFX("Interface/Next");
        yield return new WaitForSeconds(5.0f);
        tutorial.transform.Find("Movement").gameObject.SetActive(false);
        tutorial.transform.Find("MovementDone").gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        tutorial.transform.Find("MovementDone").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        tutorial.transform.Find("Fire").gameObject.SetActive(true);
        Audio.PlaySFX("Interface/Next");
        yield return new WaitForSeconds(5.0f);
        tutorial.transform.Find("Fire").gameObject.SetActive(false);
        tutorial.transform.Find("FireDone").gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        tutorial.transform.Find("FireDone").gameObject.SetActive(false);
        tutorial.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        //Enable the regular pause menu
        gamePauseButton.SetActive(true);
        // Restore the volume of the background music.
        gameMusic.volume = Settings.audio.musicVolume;
        // Volume is restored to the settings value, not to the level it had before the tutorial.
        tutorialDone = true;
    }
}
