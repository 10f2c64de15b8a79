using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Offers one random unowned, unlocked player for credits, or gives credits when none remain.
/// </summary>
public class NewPlayerPanel : MonoBehaviour 
{	
	// Variables - Inspector
	[HideInInspector] public bool sequenceInProgress = false;
    [HideInInspector] public bool sequenceRanOnce = false;
    public bool sequenceRunOnce = true;
    public bool sequenceSkippable = true;
    public bool showBrandingButton = false; //override this if there's no connection

    private GameObject newPlayerHeaderText;
	public GameObject credits;
	private Text creditsText;
	private GameObject newPlayerInformation;
	private Text headerText;
	private Text descriptionText;

	private GameObject newPlayerPlayButton;
	private GameObject newPlayerGetButton;
	private GameObject newPlayerShareButton;
	private GameObject newPlayerCannotGetButton;
	private GameObject newPlayerBackButton;
	private GameObject newPlayerCancelButton;

	private GameObject brandingButton;

    // Set player cost is used in a tutorial setup where NewPlayerPanel pops up twice and the second one should be slightly cheaper so the level doesn't need to end before it happens
    public int getPlayerCost = 100; // We want to acompany the button as well
    public bool costOverride = true;
    public int costOverrideAmount = 100; // NOTE overrides the prefab cost attached to a PlayerScript!

    private Dictionary<string, int> playersAndCost;
    [ReadOnly] public List<GameObject> availablePlayersList;
    [ReadOnly] public List<string> unlockedPlayersList;
    [ReadOnly] public List<string> ownedPlayersList;
    public List<GameObject> newPlayersList;
    // Player parameters
    public GameObject chosenPlayerGameObject;
    public GameObject newPlayerGameObject;
    public string newPlayerName;
    public Vector3 playerOrientation = new Vector3(0, 135, 0);
    public Vector3 playerScale = new Vector3(1, 1, 1);
    public Vector3 playerHighlightScale = new Vector3(3, 3, 3);

    // Variables - Custom
    private GameObject playerSelect;
    private GameObject playersCamera;
	private GameObject playersGrid;
	private GameObject newPlayer;
	private GameObject newPlayerCrate;
	private GameObject newPlayerParachute;
	private GameObject newPlayerPlayer;
    private GameObject newPlayerEffect;
	public Vector3 currentScale;
	public float factor;
	private Color ambientColor;
	
	// Event methods
	void OnEnable()
	{
        Debug.Log("[" + this + "] OnEnable called.");
		Init();
		// The ambient light is captured before it is overridden so that OnDisable can restore it.
		ambientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = Color.grey;
		sequenceInProgress = false;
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
	
	void OnDisable()
	{
		RenderSettings.ambientLight = ambientColor;
	}

	void Init()
	{		
		// Setup objects
		newPlayerHeaderText = transform.Find("NewPlayerHeaderText").gameObject;
		
		credits = transform.Find("Credits").gameObject;
		creditsText = credits.GetComponent<Text>();
		
		newPlayerGetButton = transform.Find("NewPlayerGetButton").gameObject;
		newPlayerPlayButton = transform.Find("NewPlayerPlayButton").gameObject;
		newPlayerShareButton = transform.Find("NewPlayerShareButton").gameObject;
		newPlayerCannotGetButton = transform.Find("NewPlayerCannotGetButton").gameObject;
		newPlayerBackButton = transform.Find("NewPlayerBackButton").gameObject;
		newPlayerCancelButton = transform.Find("NewPlayerCancelButton").gameObject;
        
        brandingButton = transform.Find("BrandingButton").gameObject;
		
		// Text interface
		newPlayerInformation = transform.Find("NewPlayerInformation").gameObject;
		headerText = newPlayerInformation.transform.Find("HeaderText").GetComponent<Text>();
		descriptionText = newPlayerInformation.transform.Find("DescriptionText").GetComponent<Text>();

		// Player stuff
        playerSelect = Utils.FindChild(gameObject, "PlayerSelect"); // A neat pretty efficient way of loading this

        // Fallback if this doesn't work
        if (playerSelect == null)
        {
            playerSelect = Loader.LoadGameObject("2D/PlayerSelect");        
        }
        if (playerSelect == null)
        {
            Debug.Log("[NewPlayerPanel] PlayerSelect not loaded!!!");
        }

        // Once reparented, PlayerSelect is a direct child, so the hide loop in Init also
        // deactivates it. Sequence turns it back on.
        playerSelect.transform.parent = gameObject.transform;
        playersCamera = playerSelect.transform.Find("Camera").gameObject;
		playersGrid = playerSelect.transform.Find("Grid").gameObject;
		newPlayer = playerSelect.transform.Find("NewPlayer").gameObject;
		newPlayerCrate = newPlayer.transform.Find("Crate").gameObject;
		newPlayerParachute = newPlayerCrate.transform.Find("Parachute").gameObject;
		newPlayerPlayer = newPlayer.transform.Find("Player").gameObject;
        newPlayerEffect = newPlayer.transform.Find("Effect").gameObject;
		foreach (Transform child in newPlayerPlayer.transform) {
    		// Removes any model built during an earlier enable, so only one player shows.
    		Destroy(child.gameObject);
		}
		
		// Used in update for scaling
		newPlayerGameObject = null;
		currentScale = Vector3.zero;
		factor = 0f;
		
		// Players - this is quite confusing which method does what when using Init and when we call GetPlayers in game!
		// Note: But if we call GetPlayers here, the stats don't show at the start because the Init only happens on first load!	
		GetPlayers();
		
		// We don't want to choose a player every time you re-enter this panel!!! 
		// We also don't want to display information - that's why top are separated from other methods
		ChoosePlayer();
		
		transform.parent.GetComponent<InterfaceScript>().SetUpButtonsInHierarchy(gameObject); // We need to populate the close button used with a new panel that spawns on it
		
		// Initially hide all children
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
	
	IEnumerator Sequence()
	{
        Debug.Log("[" + this + "] Sequence started.");
        sequenceInProgress = true;
		
		InterfaceScript.instance.fade.Fade("WhiteFlash");
		
		playerSelect.SetActive(true);
		playersCamera.SetActive(true);
		playersGrid.SetActive(true);
		InterfaceScript.instance.PlayXTweens(newPlayerHeaderText);
		Audio.PlaySFX("Interface/Hello"); 
		
		// Setup player but don't display information yet
		newPlayer.SetActive(true);
		newPlayerPlayer.SetActive(false);
		
		// The effects below wait until the crate has landed.
		yield return StartCoroutine(CrateSequence());
		
		GameObject crateLanding = Effects.Create("Effects/Misc/CrateLanding_PS", newPlayerCrate.transform.position.SetZ(0));
		// Effects go on the PlayerSelect layer, the same layer BuildPlayer gives the spawned
		// player.
		crateLanding.SetLayerRecursively(LayerMask.NameToLayer("PlayerSelect"));
		Audio.PlaySFX("Effects/ObjectBounce1");
		yield return new WaitForSeconds(1);
		
		newPlayerParachute.SetActive(false);
		
		GameObject parachuteDisperse = Effects.Create("Effects/Projectiles/ProjectileDisperse_PS", newPlayerParachute.transform.position);
		parachuteDisperse.SetLayerRecursively(LayerMask.NameToLayer("PlayerSelect"));
		Audio.PlaySFX("Interface/ScrollUp");

		yield return new WaitForSeconds(1);
		
		SkipSequence();
        Debug.Log("[" + this.name + "] Sequence ended.");
	}
	
	void SkipSequence()
	{
		UpdateCredits();
		
		// Show / hide the correct navigation buttons!
		newPlayerGetButton.SetActive(true);
        // Both labels show getPlayerCost, the same amount GetPlayer deducts. playersAndCost and
        // costOverrideAmount do not affect this text.
        newPlayerGetButton.transform.Find("Text").GetComponent<Text>().text = XLocalization.Get("GetButtonText") + " " + getPlayerCost;

        newPlayerCannotGetButton.transform.Find("Text").GetComponent<Text>().text = XLocalization.Get("GetButtonText") + " " + getPlayerCost;

        newPlayerCancelButton.SetActive(true);
        brandingButton.gameObject.SetActive(showBrandingButton);

        Audio.PlaySFX("Interface/HiddenPackage");
	}
	
	void Update()
	{
		// Scale up the new player once it has been built
		if ( newPlayerGameObject != null )
		{
			if (factor <= 1)
			{
				// factor rises 2 per second, so the scale goes from playerScale to
				// playerHighlightScale in about 0.5 s. The check stops writing once factor passes
				// 1.
				factor += Time.deltaTime * 2;
				currentScale = Vector3.Lerp(playerScale, playerHighlightScale, factor);
				newPlayerGameObject.transform.localScale = currentScale;
			}
		}
	}
	
	// We want to grab the player name used to save to Game / PlayerData
	public void GetPlayer()
	{
        if (chosenPlayerGameObject != null)
        {
            User.details.credits -= getPlayerCost;
            // BuildPlayer sets newPlayerName, so it must run before the name is added to the owned
            // lists.
            BuildPlayer();
            DisplayPlayerInformation();
            User.progress.playersOwned.Add(newPlayerName);
            ownedPlayersList.Add(newPlayerName);
            Achievements.UpdateAchievement(new string[] { "PackRat", "Collector", "Hoarder" });

            BELBERIAAnalytics.UnlockPlayer(newPlayerName);
        }
        else
        {
            // Nothing left to unlock, give credits instead
            User.details.credits += 200;
            Achievements.SetAchievement("MoneyMan", User.details.credits);
            User.Save();
        }		
        // Handle effects
        newPlayerEffect.SetActive(true);
        newPlayerEffect.PlayInChildren();
		// Handle buttons at the same time
		UpdateCredits();
		newPlayerCrate.SetActive(false);
		
		newPlayerPlayer.SetActive(true);
		newPlayer.SetActive(true);
		
		newPlayerGetButton.SetActive(false);
		newPlayerCancelButton.SetActive(false);
		
		newPlayerPlayButton.SetActive(true);
		newPlayerBackButton.SetActive(true);
		newPlayerShareButton.SetActive(true);
	}
    
	void UpdateCredits()
	{
		credits.SetActive(true);
		InterfaceScript.instance.PlayXTweens(credits);
        creditsText.text = User.details.credits.ToString() + "©"; // Add wavy © at the end
	}
	
	void BuildPlayer()
	{
		if (chosenPlayerGameObject == null)
        {
            Debug.LogWarning("[" + this + "] BuildPlayers Prefabs/Players/" + chosenPlayerGameObject.name + "_Prefab not loaded!");
        }
		
		GameObject player = null;
		
		PlayerScript script;
		script = chosenPlayerGameObject.GetComponent<PlayerScript>();
		// This disables the prefab's component before Instantiate, so the copy starts with
		// PlayerScript disabled and its OnEnable does not run.
		script.enabled = false;
		
		player = Instantiate(chosenPlayerGameObject, transform.position, transform.rotation) as GameObject;
		// Keeps the text before the first underscore: "Robot_Prefab" becomes "Robot".
		player.name = chosenPlayerGameObject.name.Split("_"[0])[0];
		player.SetLayerRecursively(LayerMask.NameToLayer("PlayerSelect"));

		// Unsure about having this in a list, but we need playerlayout and we need a bare renderer
		List<string> requiredComponentNames = new List<string>();
		requiredComponentNames.Add("Transform");
		requiredComponentNames.Add("MeshFilter");
		requiredComponentNames.Add("MeshRenderer");
		requiredComponentNames.Add("AudioSource");
		
		Component[] components = player.GetComponentsInChildren(typeof(Component)); // We need this for destroying
		
		// Destroy all components we don't need
		foreach (Component c in components)
		{
			// Components are matched by short type name. Everything outside the four listed types
			// is destroyed, including the copy's PlayerScript.
			if (!requiredComponentNames.Contains(c.GetType().Name))
			{
				Destroy(c);
			}
		}

		Transform playerTransform = player.GetComponent<Transform>();
		playerTransform.SetParent(newPlayerPlayer.transform);
		// Update overwrites this, starting again from playerScale as soon as newPlayerGameObject
		// is set below.
		playerTransform.localScale = playerHighlightScale;
		playerTransform.localEulerAngles = playerOrientation;
		playerTransform.localPosition = new Vector3(0, 0, 0);
		
		// Setup materials
		SetMaterials(player, false);
		
		// Rotate this while in this panel
		Rotator rotator = player.AddComponent<Rotator>();
		rotator.speed = 180;
		rotator.axis = Rotator.Axis.Y;
		rotator.enabled = true;
		
		// script is still the prefab's component, so this re-enables the prefab, not the copy.
		script.enabled = true;
		
		newPlayerGameObject = player;
		newPlayerName = newPlayerGameObject.name.Split("_"[0])[0]; // We do this twice because we have a pretty big table of names to reference with the prefabs in the scene
    }
	
	void DisplayPlayerInformation()
	{
		// Show the information textboxes first
		newPlayerInformation.SetActive(true);
		headerText.text = XLocalization.Get(newPlayerName + "HeaderText");
		
		// A result equal to the key is treated as a missing entry and replaced with the default
		// text.
		if (headerText.text == newPlayerName + "HeaderText")
		{ 
		    // We want to load up a generic defailt header and description for now
		    headerText.text = XLocalization.Get("PlayerDefaultHeaderText");
        }
		
		descriptionText.text = XLocalization.Get(newPlayerName + "DescriptionText");
		
		if (descriptionText.text == newPlayerName + "DescriptionText")
		{ 
		    // We want to load up a generic defailt header and description for now
		    descriptionText.text = XLocalization.Get("PlayerDefaultDescriptionText");
        }
    }
	
	List<string> ConvertToStringList(List<GameObject> anObjectList)
	{
		List<string> stringList = new List<string>();
		foreach(GameObject gameObject in anObjectList)
		{
			stringList.Add(gameObject.name.Split("_"[0])[0]);
		}	    
        return stringList;        
	}
	
	IEnumerator CrateSequence()
	{
		Vector3 startPos = new Vector3(0, 20f, -3f);
		Vector3 endPos = new Vector3(0, 0, -3f);
		float factor = 0f;
		
		newPlayerCrate.transform.localPosition = startPos;
		newPlayerCrate.SetActive(true);
		newPlayerParachute.SetActive(true);
		// Lerp clamps factor at 1, so y reaches exactly 0 after about 4 seconds (0.25 per second
		// from 20) and the loop ends.
		while (newPlayerCrate.transform.localPosition.y > endPos.y)
		{
			factor += Time.deltaTime * 0.25f;
			newPlayerCrate.transform.localPosition = Vector3.Lerp(startPos, endPos, factor);
			yield return 0;		
		}
	}
	
	/// <summary>
	/// Must run before ChoosePlayer, which filters the lists filled here.
	/// </summary>
	void GetPlayers()
	{
		availablePlayersList = new List<GameObject>(playerSelect.GetComponent<PlayerSelectScript>().availablePlayersList);
		unlockedPlayersList = ConvertToStringList(availablePlayersList);

		ownedPlayersList = new List<string>(User.progress.playersOwned);

		// The stored player name may carry a suffix, so only the part before "_" is compared and
		// added.
		if (!ownedPlayersList.Contains(User.details.player.Split("_"[0])[0]))
		{
			Debug.LogWarning("[" + this + "] Current player was not owned! Adding to user progress playersOwned...");
			User.progress.playersOwned.Add(User.details.player.Split("_"[0])[0]);
			ownedPlayersList.Add(User.details.player.Split("_"[0])[0]);
		}
		else
		{
			Debug.LogWarning("[" + this + "] Current player was already owned! Please check here and remove this functionality!");
		}

		playersAndCost = new Dictionary<string, int>();	
		PlayerScript script;
		foreach(GameObject gameObject in availablePlayersList)
		{
            script = gameObject.GetComponent<PlayerScript>();

            if (script == null)
            {
                continue;
            }

            // Prefabs without a PlayerScript get no entry. With costOverride set, every player
            // gets costOverrideAmount.
            if (costOverride)
            {
                // Indexer assignment means two prefabs with the same base name overwrite each
                // other instead of throwing.
                playersAndCost[gameObject.name.Split("_"[0])[0]] = costOverrideAmount; // We want to choose a preset cost
            }
			else
            {
                playersAndCost[gameObject.name.Split("_"[0])[0]] = script.cost;
            }
		}		
	}
	
	void ChoosePlayer()
	{	
		chosenPlayerGameObject = null;
		newPlayersList.Clear();
		string currentPlayerName;
		
		foreach (GameObject player in availablePlayersList)
		{
			currentPlayerName = player.name.Split("_"[0])[0];
			// Grab a list of un-owned players and unlocked players
			if (unlockedPlayersList.Contains(currentPlayerName) && !ownedPlayersList.Contains(currentPlayerName))
			{
				newPlayersList.Add(player); 
			}
		}
		
		// The int overload excludes the maximum and returns 0 for an empty list. That is why the
		// index is only used inside the Count check.
		int randomNumber = Random.Range(0, newPlayersList.Count);		
		
		if (newPlayersList.Count > 0)
		{
			chosenPlayerGameObject = newPlayersList[randomNumber];
		}
        else
        {
            // chosenPlayerGameObject is null
            Debug.LogWarning("NewPlayersList empty, nothing to chose from! Maybe everything is owned already?");
        }
	}
    
	void SetMaterials(GameObject go, bool aGreyScale)
	{
		// Loop through MeshRenderers
		MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
		Dictionary<MeshRenderer, Material[]> temporaryMeshRenderers = new Dictionary<MeshRenderer, Material[]>(); // Need an intermediary
		
		foreach (MeshRenderer tempMeshRenderer in meshRenderers) 
		{				
			temporaryMeshRenderers[tempMeshRenderer] = tempMeshRenderer.sharedMaterials;
			Material[] tempMaterials = new Material[temporaryMeshRenderers[tempMeshRenderer].Length];
			
			int materialIndex = -1;
			foreach (Material m in temporaryMeshRenderers[tempMeshRenderer])
			{
				materialIndex++;
				
				// Each renderer gets copies, so the colour changes below do not alter the shared
				// material assets.
				Material material = Material.Instantiate(m);
				
				material.SetColor("_Color", Color.white);
				material.SetColor("_EmissionColor", new Color(0.7f, 0.7f, 0.7f));
				
				tempMaterials[materialIndex] = material;		
			}
			
			tempMeshRenderer.sharedMaterials = tempMaterials;
		}		
	}
    
}
