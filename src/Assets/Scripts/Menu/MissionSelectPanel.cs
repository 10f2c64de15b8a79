using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows one level's missions and moves between levels through Level. It keeps the selected level's
/// lastSelectedMission as a 0-based index into missionsData.
/// </summary>
public class MissionSelectPanel : MonoBehaviour
{	
	// Variables - Inspector
	[HideInInspector] public bool sequenceInProgress = false;
    [HideInInspector] public bool sequenceRanOnce = false;
    public bool sequenceRunOnce = true;
    public bool sequenceSkippable = true;
    public bool showBrandingButton = false; //override this if there's no connection

    private GameObject brandingButton;
	private GameObject levelPreviousButton;
	private GameObject levelNextButton;
	private GameObject missionSelectPlayButton;
	private GameObject missionSelectNextButton;
	private GameObject missionSelectBackButton;
	private GameObject missionSelectContinueButton;
	private GameObject maps;
	private GameObject missions;
	public GameObject missionsParentGameObject;
	public GameObject missionButtonGameObject;
	public XTweener missionButtonTweener;
	public Button missionButton;
	public Image missionButtonIcon;
	public GameObject level;
	private Text levelText;
	private Text missionText;
	public LevelData selectedLevel;
	public MissionData selectedMission;
	public GameObject nextMissionButton;
	
	private GameObject button;
	
	// Event methods
	void OnEnable()
	{
        Debug.Log("[" + this + "] OnEnable called.");
		Init();
		sequenceInProgress = false;
		// The coroutine path runs when sequenceRanOnce is false or sequenceRunOnce is false.
		// Otherwise the panel is shown straight away.
		if (!sequenceRanOnce || !sequenceRunOnce)
		{
             // This runs on the first OnEnable call
			StartCoroutine("Sequence");
		}
		else
		{
             // This runs on subsequent OnEnable calls
            SkipSequence();
        }
	}
	
	// Functions - Custom
	void Init()
	{	
		// Find all children
		level = transform.Find("Level").gameObject;
		levelText = transform.Find ("Level").Find("Text").GetComponent<Text>();
		missionText = transform.Find ("Mission").Find("Text").GetComponent<Text>();
		maps = transform.Find("Maps").gameObject;
		missions = transform.Find("Missions").gameObject;
        brandingButton = transform.Find("BrandingButton").gameObject;
		levelNextButton = level.transform.Find("LevelNextButton").gameObject;
		levelPreviousButton = level.transform.Find("LevelPreviousButton").gameObject;
		missionSelectPlayButton = transform.Find("MissionSelectPlayButton").gameObject;
		missionSelectNextButton = transform.Find("MissionSelectNextButton").gameObject;
		missionSelectBackButton = transform.Find("MissionSelectBackButton").gameObject;
		missionSelectContinueButton = transform.Find("MissionSelectContinueButton").gameObject;
		
		// Setup
		selectedLevel = Level.currentLevel;
		Debug.Log(selectedLevel.name);
		SelectLevel();
		
		// Initially hide all children - in this case we only need to check direct children
		foreach(Transform child in transform)
		{
			// Only direct children are hidden here. The map and mission container chosen by
			// SelectLevel above keep their state, so SkipSequence reveals them as already set.
			child.gameObject.SetActive(false);
		}
	}
	
	IEnumerator Sequence()
	{
        Debug.Log("[" + this + "] Sequence started.");
        sequenceInProgress = true;
		// WaitForSeconds yields for at least one frame, so SkipSequence runs after this OnEnable
		// has returned.
		yield return new WaitForSeconds(0.0001f); // Unsure this is needed... but it doesn't hurt either
		SkipSequence();
        Debug.Log("[" + this.name + "] Sequence ended.");
	}
	
	void SkipSequence()
	{
        // Show everything !!!
		foreach(Transform child in transform)
		{
            child.gameObject.SetActive(true);
		}
		// Show / hide the correct navigation buttons!
        missionSelectPlayButton.SetActive(false);
		missionSelectNextButton.SetActive(false);
		missionSelectBackButton.SetActive(false);
		// Continue is shown, but Update sets its interactable state every frame from
		// nextMissionButton.
		missionSelectContinueButton.SetActive(true);
        brandingButton.SetActive(showBrandingButton);
		
		// Load and select correct map
		SelectMap(selectedLevel.number);
			
		// Check if selected level is complete
		if (IsLevelComplete(selectedLevel))
		{
			missionText.text = XLocalization.Get("LevelCompletedText");
			InterfaceScript.instance.PlayXTweens(missionText.gameObject);
			Audio.PlaySFX("Interface/Unlock");
			
			// Set this to null so we can skip through levels
			nextMissionButton = null;

            BELBERIAAnalytics.LevelCompleted(selectedLevel.number);

            // GoToNextLevel runs after 4 seconds. Because nextMissionButton was cleared above,
            // Update keeps Continue disabled until then.
            Invoke("GoToNextLevel", 4);
		}
		
	}
	
	void Update()
	{
		// We want the continue button only to be available if we have a next mission to do!
		missionSelectContinueButton.GetComponent<Button>().interactable = nextMissionButton != null;
	}
	
	public void OnButton(GameObject aButton)
	{
		button = aButton;
		// The object is stored because the "MissionButton" case reads its Text child. Calling the
		// string overload directly with that name uses whatever button was stored last.
		OnButton(button.name);
	}
	
	public void OnButton(string aButtonName)
	{		
		Debug.Log("[MissionSelectPanel] OnButton received: " + aButtonName);
		switch(aButtonName)
		{
			case "LevelNextButton":
				selectedLevel = Level.Next(false);
				SelectLevel();
				Audio.PlaySFX("Interface/ScrollDown");
			break;
			case "LevelPreviousButton":
				selectedLevel = Level.Previous();
				SelectLevel();
				Audio.PlaySFX("Interface/ScrollUp");
			break;
			case "NextMissionButton":
				// Forwarding the stored object routes by its name and sets button, so a mission
				// dot reaches the "MissionButton" case with its own label.
				if (nextMissionButton != null)
				{
					// Call this button (either the dots or an arrow)
					OnButton(nextMissionButton);
				}
				else
				{
					Debug.LogWarning("[MissionSelectPanel] Trying to call NextMissionButton in between levels!");
				}
			break;
			case "MissionButton": // Helps us track a location, pos only store a mission number
				// We should get the number of the selected mission button
                string numberAsString = button.transform.Find("Text").GetComponent<Text>().text;
				int missionNumber = int.Parse(numberAsString);
				// Labels are 1-based, but lastSelectedMission is a 0-based index: label "3"
				// becomes index 2. int.Parse throws on a non-numeric label.
				missionNumber--;

				selectedLevel.lastSelectedMission = missionNumber;
				DisplayMissionStatus();
                Debug.Log("[MissionSelectPanel] Now selected Level: " + selectedLevel.number + ", mission: " + selectedLevel.lastSelectedMission);
                InterfaceScript.instance.OnButton("MissionSelectPlayButton");
			break;
		}
	}
	
	// We want to end up with the correct most recently played mission selected!
	void SelectLevel()
	{
        Debug.Log("[MissionSelectPanel] Select level sequence started.");
		// Handle level title display
		DisplayLevelName();
		
		// We want to get level by number since we could have different levels unlocked!
		UpdateLevelNavigationButtons();
		SelectMap(selectedLevel.number);
		
		// Handle missions in between levels
		SelectMissions(selectedLevel.number);
		// Order matters. SetMissionButtons looks up buttons under the container that
		// SelectMissions just activated. UpdateNextMissionButton reads the interactable flags that
		// SetMissionButtons sets.
		SetMissionButtons();
		UpdateNextMissionButton();
		
		// We need to populate the close button used with a new panel that spawns on it
		InterfaceScript.instance.SetUpButtonsInHierarchy(gameObject);
		
		// User is told what mission they have completed after they select it!
		DisplayMissionStatus();

        Debug.Log("[MissionSelectPanel] Select level sequence ended.");
	}
	
	/// <summary>
	/// Level numbers wrap onto the available maps. With 4 maps, level 5 shows Map1 and level 4
	/// shows Map0. An empty Maps object throws DivideByZeroException.
	/// </summary>
	void SelectMap(int number)
	{
		// Make sure we can load up the current level no matter how good the player is - use remainder!
		number = number%maps.transform.childCount;
		
		// Hide all maps
		foreach(Transform child in maps.transform)
		{
			child.gameObject.SetActive(false);
		}
		
		// Show only the map we want via number
		maps.transform.Find("Map" + number.ToString()).gameObject.SetActive(true);
	}
	
	void SelectMissions(int number)
	{
		// We use a pretty pretty delicate way of loading the correct level and missions before we call SetupMissionButtons below
		// This should ensure that we always have the correct amout
		// Grab the correct Missions count
		int currentLevelMissionsCount = User.progress.levels[ number - 1 ].missionsData.Count;
		
		// Hide all missions
		foreach(Transform child in missions.transform)
		{
			child.gameObject.SetActive(false);
		}

		// The container is picked by mission count: 5 missions needs a child named "Missions5".
		missionsParentGameObject = missions.transform.Find ("Missions" + currentLevelMissionsCount.ToString()).gameObject;
		missionsParentGameObject.SetActive(true);
	}
	
	void SetMissionButtons()
	{
		int completedMissions = 0;
		
		// Holds the previous mission number. Starting at 0 means a first mission numbered 0 is
		// also reported as a repeat.
		int currentMissionNumber = 0;
		
		// Setup buttons for this level only - these are already sorted so we can use index to get up to 15+ mission numbers!
		foreach(MissionData missionData in selectedLevel.missionsData)
		{
			// This indicates a bad mission layout.
			if (currentMissionNumber == missionData.number)
			{
				Debug.LogWarning("[MissionSelectPanel] SetMissionButtons. I've noticed that the current missionData.number is the same as the previous one! This can happen when you have a custom level, with custom missions and you DIDN'T update the numbers!");
				Debug.LogWarning("[MissionSelectPanel] SetMissionButtons. You will notice that the mission buttons are not properly setup!");
			}
	
			// Each mission number needs a button with a matching label in the active container, or
			// the lines below dereference null.
			missionButtonGameObject = GetButtonGameObjectByNumberInText( missionsParentGameObject, missionData.number );
			missionButtonTweener = missionButtonGameObject.GetComponent<XTweenScale>();
			missionButton = missionButtonGameObject.GetComponent<Button>();
			missionButtonIcon = missionButtonGameObject.transform.Find("Icon").GetComponent<Image>();

			// Initialise
			currentMissionNumber = missionData.number;
			
			// Initial defaults
			missionButton.interactable = true;
			// Buttons are reused across levels, so every pass resets them. A state not handled
			// below keeps the "MissionNew" icon and stays clickable.
			missionButtonIcon.enabled = true;
			missionButtonIcon.sprite = InterfaceScript.instance.GetSprite("MissionNew");

			switch(missionData.state)
			{
				case Mission.States.Complete:
					missionButtonIcon.sprite = InterfaceScript.instance.GetSprite("MissionComplete"); 
					// Completed missions become non-interactable, which is what makes
					// UpdateNextMissionButton skip them.
					missionButton.interactable = false;
					missionButtonTweener.enabled = false;
					completedMissions++;
				break;
				
				case Mission.States.New:
					InterfaceScript.instance.PlayXTweens(missionButtonGameObject);
					missionButtonIcon.sprite = InterfaceScript.instance.GetSprite("MissionNew");
				break;

				case Mission.States.Failed: // Handles mission that is not the next mission to complete and is not completed either
					missionButtonIcon.enabled = false;
					missionButtonTweener.enabled = false;
				break;
			}
		}
	}
	
	
	// We want missionButton interactable for each button
	void UpdateNextMissionButton()
	{
        nextMissionButton = null;
        Transform child;
        int childCount = missionsParentGameObject.transform.childCount;

        childCount--; // Last child index
        // Walking from the last child down means the final assignment wins, so the lowest-index
        // interactable child is chosen. It stays null when none are interactable. Every child
        // needs a Button.
        for (int i = childCount; i > -1; i--)
        {
            child = missionsParentGameObject.transform.GetChild(i);
            if (child.GetComponent<Button>().interactable == true)
            {
                nextMissionButton = child.gameObject;
            }
        }

        if (nextMissionButton != null)
        {

            Debug.Log("[MissionSelectPanel ] UpdateNextMissionButton button was: " + nextMissionButton.transform.Find("Text").GetComponent<Text>().text);
        }
        else
        {
            Debug.Log("[MissionSelectPanel] UpdateNextMissionButton No next mission found! Are we between levels?");
        }

	}

	
	void DisplayLevelName()
	{
		levelText.text = XLocalization.Get("LevelText") + " " + selectedLevel.number.ToString() + ": " + selectedLevel.name;
	}
	
	void DisplayMissionStatus()
	{
		// lastSelectedMission must be a valid index into missionsData, or this throws.
		selectedMission = selectedLevel.missionsData[selectedLevel.lastSelectedMission];
		missionText.text = XLocalization.Get("MissionText") + " " + selectedMission.number.ToString() + ": " + selectedMission.state.ToString().ToUpper();
		missionText.gameObject.GetComponent<XTweenBlink>().enabled = false;
	}
	
	bool IsLevelComplete(LevelData level)
	{
		int completedMissionsFound = 0;
		foreach (MissionData tempMissionData in level.missionsData)
		{
			if (tempMissionData.state == Mission.States.Complete)
			{
				completedMissionsFound++;
			}
		}
		
		Debug.Log("[MissionSelectPanel] IsLevelComplete called. Level: " + level.number + ", completedMissions found: " + completedMissionsFound);
		
		// A level with no missions counts as complete, since 0 == 0.
		return completedMissionsFound == level.missionsData.Count;
	}

	GameObject GetButtonGameObjectByNumberInText(GameObject parentGameObject, int number)
	{
		foreach(Transform button in parentGameObject.transform) 
		{
			// This is an exact text match, so a label like "01" never matches mission 1.
			if (button.Find("Text").GetComponent<Text>().text == number.ToString()) // Remember missionData numbers starts at 1 so no additional need for + 1!
			{
				return button.gameObject;
			}
		}
		
		return null;
	}

	// We want to deactivate these buttons if ONLY when we are out of bounds
	void UpdateLevelNavigationButtons()
	{
		// 1 - Disable LevelPrev button if on level 1
		// 2 - Disable LevelNext button ONLY if last level
		
		levelPreviousButton.GetComponent<Button>().interactable = (selectedLevel.number != 1);
		// With 3 levels, level 3 disables Next and level 1 disables Previous.
		levelNextButton.GetComponent<Button>().interactable = (selectedLevel.number < User.progress.levels.Count);
	}
	
	public void GoToNextLevel() // Get called after LevelCompleted sequence!
	{
		selectedLevel = Level.Next(true); // NOTE We pass in a TRUE here instead!!!
		SelectLevel();
		DisplayMissionStatus();
		Audio.PlaySFX("Interface/Generate");
	}

}
