/*
 * Runs a character-select screen. OnEnable builds a row of display copies of every player prefab,
 * greys out the unowned ones, and reveals the panel's children either after a very short wait or
 * at once. Each frame Update couples a horizontal scroll view to the 3D row at a 10:1 ratio, snaps
 * the row to the nearest player slot once scrolling stops, and scales and selects the copies near
 * world x zero. Selection refreshes the header and description text and picks the Play, Buy or
 * Cannot-buy button from ownership and credits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

public class PlayerSelectPanel : MonoBehaviour{

	[HideInInspector]public bool sequenceInProgress;
	/// <summary>
	/// With sequenceRunOnce true (the default), only the first enable runs the Sequence coroutine,
	/// and later enables go straight to SkipSequence.
	/// </summary>
	[HideInInspector]public bool sequenceRanOnce;
	public bool sequenceRunOnce = true;
	public bool sequenceSkippable = true;
	public bool showBrandingButton;

	private GameObject brandingButton;
	private GameObject playerSelectPlayButton;
	private GameObject playerSelectBuyButton;
	private GameObject playerSelectCannotBuyButton;
	private GameObject playerSelectBackButton;
	private GameObject credits;
	private Text creditsText;
	private GameObject amount;
	private Text amountText;
	private GameObject button;

	private GameObject players2D;
	private ScrollRect scrollRect;
	private RectTransform playerButtons;

	/// <summary>
	/// Per-frame scratch values for Update's scroll test and scaling.
	/// </summary>
	private float scrollVelocity;
	private float xPos;
	private float factor;
	private Vector3 currentScale = Vector3.one;
	public Material lockedMaterial;
	private MeshRenderer[] meshRenderers;
	private Dictionary<MeshRenderer, Material[]> sourceMaterials;
	private Material[] newMaterials;

	/// <summary>
	/// When set, every prefab's cost is replaced by costOverrideAmount in playersAndCost.
	/// </summary>
	public bool costOverride;
	public int costOverrideAmount = 250;
	/// <summary>
	/// Keyed by the prefab name before its first '_', e.g. "Knight_Prefab" is stored as "Knight".
	/// This matches the names BuildPlayers gives the display copies.
	/// </summary>
	private Dictionary<string, int> playersAndCost;
	[ReadOnly]public List<GameObject> availablePlayersList;
	[ReadOnly]public List<string> unlockedPlayersList;
	[ReadOnly]public List<string> ownedPlayersList;
	public string currentPlayerString;

	/// <summary>
	/// Index into availablePlayersList. It equals the copy's sibling index under the row, so the
	/// row's child order must match the list.
	/// </summary>
	public int playersIndex;
	public int playersMax; 
	public string playerName;
	public GameObject playerGameObject;
	private Text playerHeaderText;
	private Text playerDescriptionText;
	/// <summary>
	/// Distance between copies along x, and also the grid the row snaps to.
	/// </summary>
	public float playerSpacing = 10;
	public Vector3 playerOrientation = new Vector3(0, 135, 0);
	public Vector3 playerHighlightRotation = new Vector3(0, 90, 0);
	public Vector3 playerScale = new Vector3(1, 1, 1);
	public Vector3 playerHighlightScale = new Vector3(2, 2, 2);
	private GameObject playerSelect;
	private GameObject playersCamera;
	private GameObject playersGrid;
	private GameObject playersPlayers;

	private Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	/// <summary>
	/// Snap speed in local units per second, used by UpdateLerp.
	/// </summary>
	private float speed = 10.0f;
	private Vector3 newPosVector = Vector3.zero;
	private bool lerpToGrid ;
	private float startTime;
	private float journeyLength;
	private float distCovered;
	private float fracJourney;
	public float currentX;
	public int roundedInt;

	/// <summary>
	/// Holds the scene's ambient light so OnDisable can restore it after OnEnable forces grey.
	/// </summary>
	private Color ambientColor;

	private void OnEnable(){
		Debug.Log("[" + this + "] OnEnable called.");

		this.Init();

		this.ambientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = Color.grey;

		this.sequenceInProgress = false;
		// The coroutine is started by name, so it must stay a method called "Sequence".
		if(!this.sequenceRanOnce || !this.sequenceRunOnce){
			this.StartCoroutine("Sequence");
		}else{
			this.SkipSequence();
		}
	}
	
	private void OnDisable(){
		RenderSettings.ambientLight = this.ambientColor;
	}

	/// <summary>
	/// Looks up the UI parts by fixed child paths, creates or reuses the 3D PlayerSelect rig, and
	/// loads player data. It ends by hiding every child, so SkipSequence decides what is revealed.
	/// </summary>
	private void Init(){

		this.brandingButton = this.transform.Find("BrandingButton").gameObject;
		this.playerSelectPlayButton = this.transform.Find("PlayerSelectPlayButton").gameObject;
		this.playerSelectBuyButton = this.transform.Find("PlayerSelectBuyButton").gameObject;
		this.playerSelectCannotBuyButton = this.transform.Find("PlayerSelectCannotBuyButton").gameObject;
		this.playerSelectBackButton = this.transform.Find("PlayerSelectBackButton").gameObject;
		// Credits and Amount are found by name across the whole scene, not under this panel.
		this.credits = GameObject.Find("Credits").gameObject;
		this.creditsText = this.credits.GetComponent<Text>();
		this.amount = GameObject.Find("Amount").gameObject;
		this.amountText = this.amount.GetComponent<Text>();
		this.playerHeaderText = this.transform.Find("Player/PlayerHeaderText").GetComponent<Text>();
		this.playerDescriptionText = this.transform.Find("Player/PlayerDescriptionText").GetComponent<Text>();

		this.players2D = this.transform.Find("Players2D").gameObject;
		this.scrollRect = this.players2D.transform.Find("Scrollview").GetComponent<ScrollRect>();
		this.playerButtons = this.scrollRect.transform.Find("PlayerButtons").gameObject.GetComponent<RectTransform>();
		// The scroll content is widened to 5000, giving the drag room to cover the row. At the
		// 10:1 ratio in Update, that is 500 units of row movement, or 50 players at spacing 10.
		this.playerButtons.sizeDelta = new Vector2(5000, 64);

		// Reuses an existing PlayerSelect child, otherwise loads one from resources. Parenting it
		// here lets later enables find it again.
		this.playerSelect = Utils.FindChild(this.gameObject, "PlayerSelect");
		if(this.playerSelect == null){
			this.playerSelect = Loader.LoadGameObject("2D/PlayerSelect");
		}
		this.playerSelect.transform.parent = this.gameObject.transform;

		this.playerSelect.transform.Find("NewPlayer").gameObject.SetActive(false);
		this.playersCamera = this.playerSelect.transform.Find("Camera").gameObject;
		this.playersGrid = this.playerSelect.transform.Find("Grid").gameObject;
		this.playersPlayers = this.playerSelect.transform.Find("Players").gameObject;
		this.GetPlayers(); 
		// The saved player's name before '_' is matched against the prefab prefixes to start on
		// that player. If nothing matches, playersIndex keeps its previous value.
		this.currentPlayerString = User.details.player.Split('_')[0];
		for(int i = 0; i < this.availablePlayersList.Count; i++){
			if (this.availablePlayersList[i].name.Split('_')[0] == this.currentPlayerString){
				this.playersIndex = i;
				break;
			}
		}
		this.playersMax = this.availablePlayersList.Count;
		// Sets the row to x = -spacing × index, which puts the current player at local x 0.
		this.UpdatePlayerLocation();

		if(this.lockedMaterial == null){
			this.lockedMaterial = Loader.LoadMaterial("Effects/Locked_Material", true);
		}
		this.BuildPlayers();

		this.transform.parent.GetComponent<InterfaceScript>().SetUpButtonsInHierarchy(this.gameObject);
		foreach(Transform child in this.transform){
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// sequenceInProgress is true only across the brief wait before SkipSequence runs.
	/// </summary>
	private IEnumerator Sequence(){
		Debug.Log("[" + this + "] Sequence started.");
		this.sequenceInProgress = true;
		
		yield return new WaitForSeconds(0.0001f);

		this.SkipSequence();
		Debug.Log("[" + this.name + "] Sequence ended.");
	}

	/// <summary>
	/// Reveals only children without "Button" in their name. Back stays hidden, branding follows
	/// showBrandingButton, and the Play, Buy and Cannot-buy buttons are left for SelectPlayer to
	/// show.
	/// </summary>
	private void SkipSequence(){
		foreach(Transform child in this.transform){
			if(!child.name.Contains("Button")){
				child.gameObject.SetActive(true);
			}
		}
		this.playersCamera.SetActive(true);
		this.playersGrid.SetActive(true);
		this.playersPlayers.SetActive(true);
		this.playerSelectBackButton.SetActive(false);
		this.brandingButton.gameObject.SetActive(showBrandingButton);
		this.sequenceInProgress = false;
		this.sequenceRanOnce = true;
	}

	private void Update(){

		this.scrollVelocity = Mathf.Abs(this.scrollRect.velocity.x);

		// While the scroll moves faster than 50 horizontally, or mouse button 0 is held, the
		// scroll view drives the row at row x = content x × 0.1. For example, content at -200 puts
		// the row at -20, which is two slots along at spacing 10.
		if(scrollVelocity > 50 || Input.GetMouseButton(0)){
			this.lerpToGrid = false;
			this.playersPlayers.transform.localPosition = new Vector3(this.playerButtons.localPosition.x * 0.1f, 0f, 0f);
		}else{
			// Once released and slowed, a snap starts once per release (lerpToGrid guards it). The
			// scroll content is then set back from the row at ×10, so the two stay in step.
			if(!this.lerpToGrid){
				this.InitLerp();
			}
			this.playerButtons.localPosition = new Vector3(this.playersPlayers.transform.localPosition.x * 10, 0f, 0f);
		}
		if(this.lerpToGrid){
			this.UpdateLerp();
		}
		// Scaling depends on world |x|. Within 2, a copy gets the highlight scale, spins and is
		// selected. Between 2 and 5 the scale blends: at 3.5 the factor is (3.5 − 2) / 3 = 0.5,
		// halfway between highlight and normal, and the copy is still selected. Beyond 5 it resets
		// to normal scale and orientation.
		foreach (Transform playerTransform in this.playersPlayers.transform){
			this.xPos = Mathf.Abs(playerTransform.position.x);
			if(xPos <= 2f){
				this.currentScale = this.playerHighlightScale;
				this.SelectPlayer(playerTransform.gameObject);
				// Uses unscaledDeltaTime, so the highlighted player keeps spinning even when
				// Time.timeScale is zero.
				playerTransform.transform.Rotate(this.playerHighlightRotation * Time.unscaledDeltaTime);
			}else if(xPos > 2f && xPos < 5f){
				this.factor = (xPos-2)/3;
				this.currentScale = Vector3.Lerp(this.playerHighlightScale, this.playerScale, this.factor);
				SelectPlayer(playerTransform.gameObject);
			}else{
				this.currentScale = this.playerScale;
				playerTransform.localEulerAngles = this.playerOrientation;
			}
			playerTransform.localScale = this.currentScale;
		}
		this.UpdateCredits();
	}

	public void OnButton(GameObject aButton){
		this.button = aButton;
		OnButton(this.button.name);
	}

	public void OnButton(string aButtonName){

		Debug.Log("[" + this + "] OnButton received: " + aButtonName);
		switch(aButtonName){

			// This case re-runs SelectPlayer, which returns at once if the same object is already
			// selected. The purchase itself is done in BuyPlayer.
			case "PlayerSelectBuyButton":
				this.SelectPlayer (this.playerGameObject);
				Audio.PlaySFX ("Interface/Buy");
				break;

			case "PlayerNextButton":
				// Clamped to the range 0 to playersMax − 1, so with 5 players, Next from index 4
				// stays at 4. Moving the row this way is followed by a snap in Update, because
				// scrolling is idle.
				this.playersIndex = Mathf.Min(this.playersIndex + 1, this.playersMax - 1);
				this.UpdatePlayerLocation();
				Audio.PlaySFX ("Interface/Select");
				break;

			case "PlayerPreviousButton":
				this.playersIndex = Mathf.Max(0, this.playersIndex - 1);
				this.UpdatePlayerLocation();
				Audio.PlaySFX ("Interface/Select");
				break;
		}
	}

	/// <summary>
	/// Copies the prefab list from PlayerSelectScript, whose order becomes the row order. The
	/// current player is made owned by adding it to both the user's progress and the local list if
	/// it is missing.
	/// </summary>
	private void GetPlayers(){
		this.availablePlayersList = new List<GameObject> (this.playerSelect.GetComponent<PlayerSelectScript>().availablePlayersList);
		this.unlockedPlayersList = this.ConvertToStringList(this.availablePlayersList);
		this.ownedPlayersList = new List<string>(User.progress.playersOwned);

		if(!this.ownedPlayersList.Contains(User.details.player.Split('_')[0])){
			Debug.LogWarning("[" + this + "] Current player was not owned! Adding to user progress playersOwned...");
			User.progress.playersOwned.Add(User.details.player.Split('_')[0]);
			this.ownedPlayersList.Add(User.details.player.Split('_')[0]);
		}else{
			Debug.LogWarning("[" + this + "] Current player was already owned! Please check here and remove this functionality!");
		}

		this.playersAndCost = new Dictionary<string, int>();
		// Prefabs without a PlayerScript get no cost entry. If two prefabs share a prefix, the
		// later one's cost overwrites the earlier.
		foreach(GameObject anObject in this.availablePlayersList){
			PlayerScript playerScript = anObject.GetComponent<PlayerScript>();
			if (playerScript == null){
				continue;
			}
			if(this.costOverride){
				this.playersAndCost[anObject.name.Split('_')[0]] = this.costOverrideAmount;
			}else{
				this.playersAndCost[anObject.name.Split('_')[0]] = playerScript.cost;
			}
		}
	}

	/// <summary>
	/// Rebuilds the display row: it destroys the existing copies, then instantiates one
	/// stripped-down copy per available prefab in list order.
	/// </summary>
	private void BuildPlayers(){
		foreach (Transform playerTransform in this.playersPlayers.transform){
			Destroy (playerTransform.gameObject);
		}

		int i = 0;
		foreach (GameObject anObject in this.availablePlayersList){
			GameObject player = anObject;
			if (player == null){
				Debug.LogWarning ("[" + this + "] BuildPlayers Prefabs/Players/" + player.name + "_Prefab not loaded!");
			}
			
			PlayerScript playerScript = player.GetComponent<PlayerScript>();
			// PlayerScript is disabled on the prefab before Instantiate, so the copy is created
			// with it disabled. It is re-enabled on the prefab at the end of each pass.
			playerScript.enabled = false;

			GameObject playerInstance = GameObject.Instantiate(player, this.transform.position, this.transform.rotation) as GameObject;
			playerInstance.name = player.name.Split('_')[0];
			playerInstance.SetLayerRecursively(LayerMask.NameToLayer("PlayerSelect"));
			// Every component on the copy or its children whose type name is not in this list is
			// destroyed, which leaves only the model, its renderers and audio.
			List<string> playerComponents = new List<string>{"Transform", "MeshFilter", "MeshRenderer", "AudioSource"};
			Component[] components = playerInstance.GetComponentsInChildren(typeof(Component));
			foreach( Component component in components ){
				string componentName = component.GetType().Name;
				if(!playerComponents.Contains(componentName)){
					Destroy(component);
				}
			}
			Transform playerTransform = playerInstance.GetComponent<Transform>();
			playerTransform.SetParent(this.playersPlayers.transform);
			playerTransform.localScale = this.playerScale;
			playerTransform.localEulerAngles = this.playerOrientation;
			// Copy i sits at x = spacing × i, so it is centred when the row is at x = -spacing ×
			// i.
			playerTransform.localPosition = new Vector3(this.playerSpacing * i, 0f, 0f);

			// Unowned copies get the greyscale materials, and owned ones get bright copies of
			// their own materials.
			if(!this.PlayerOwned(playerInstance)){
				this.SetMaterials(playerInstance, true);
			}else{
				this.SetMaterials(playerInstance, false);
			}
			playerScript.enabled = true;
			i++;
		}
	}

	private void UpdatePlayerLocation(){
		this.playersPlayers.transform.localPosition = new Vector3(-this.playerSpacing * this.playersIndex, 0f, 0f);
	}

	/// <summary>
	/// Refreshes the texts and the purchase buttons for a newly centred copy. It returns early when
	/// the same object is already selected, so calling it every frame from Update is cheap.
	/// </summary>
	private void SelectPlayer(GameObject go){
		if(this.playerGameObject == go){
			return;
		}
		this.playerGameObject = go;
		this.playerName = this.playerGameObject.name;
		this.playersIndex = go.transform.GetSiblingIndex();
		this.playerHeaderText.text = XLocalization.Get(this.playerName + "HeaderText");
		// If the lookup returns the key itself, the default header is used instead. The
		// description below uses the same fallback.
		if(this.playerHeaderText.text == this.playerName + "HeaderText"){ 
			this.playerHeaderText.text = XLocalization.Get("PlayerDefaultHeaderText");
		}
		this.playerDescriptionText.text = XLocalization.Get(this.playerName + "DescriptionText");
		if(this.playerDescriptionText.text == this.playerName + "DescriptionText"){ 
			this.playerDescriptionText.text = XLocalization.Get("PlayerDefaultDescriptionText");
		}
		// Owned shows Play. Affordable shows Buy with the cost, e.g. "Buy 250". Otherwise it shows
		// Cannot-buy with just the cost.
		if(this.PlayerOwned(go)){
			this.playerSelectPlayButton.SetActive(true);
			this.playerSelectBuyButton.SetActive(false);
			this.playerSelectCannotBuyButton.SetActive(false);
		}else if(this.PlayerCanAfford(go)){
			this.playerSelectPlayButton.SetActive(false);
			this.playerSelectBuyButton.SetActive(true);
			this.playerSelectBuyButton.transform.Find("Text").GetComponent<Text>().text = XLocalization.Get("BuyButtonText") + " " + this.GetCost(go).ToString() ;
			this.playerSelectCannotBuyButton.SetActive(false);
		}else{
			this.playerSelectPlayButton.SetActive(false);
			this.playerSelectBuyButton.SetActive(false);
			this.playerSelectCannotBuyButton.SetActive(true);
			this.playerSelectCannotBuyButton.transform.Find("Text").GetComponent<Text>().text = this.GetCost(go).ToString();
		}

		// Shows owned over available, e.g. "3 / 8".
		this.amountText.text = this.ownedPlayersList.Count.ToString() + " / " + this.availablePlayersList.Count.ToString();
	}

	/// <summary>
	/// Looks up by the copy's name, which BuildPlayers already trimmed to the prefix. Returns -1
	/// when there is no entry.
	/// </summary>
	private int GetCost(GameObject anObject){
		if(this.playersAndCost.ContainsKey(anObject.name)){ 
			return this.playersAndCost[anObject.name];
		}else{
			return -1;
		}
	}

	private bool PlayerUnlocked(GameObject go){
		return this.unlockedPlayersList.IndexOf(go.name) > -1;
	}

	private bool PlayerOwned(GameObject go){
		return this.ownedPlayersList.IndexOf(go.name) > -1;
	}
	
	private bool PlayerCanAfford(GameObject go){
		return this.GetCost(go) <= User.details.credits;
	}

	/// <summary>
	/// Needs playerGameObject to be selected and present in playersAndCost, or the indexer throws.
	/// It deducts the cost, records ownership in both lists, reports achievements and analytics,
	/// then rebuilds the row so the bought copy loses its grey look.
	/// </summary>
	public void BuyPlayer(){
		User.details.credits -= this.playersAndCost[this.playerGameObject.name];
		User.progress.playersOwned.Add(this.playerName);
		Achievements.UpdateAchievement(new string[] {"PackRat", "Collector", "Hoarder"});
		BELBERIAAnalytics.BuyPlayer(this.playerName);
		this.ownedPlayersList.Add(this.playerName);
		this.BuildPlayers();
	}

	private void UpdateCredits(){
		this.creditsText.text = User.details.credits.ToString() + "©";
	}

	/// <summary>
	/// Snap target is the nearest multiple of spacing, clamped to the range -(playersMax − 1) ×
	/// spacing to 0. With spacing 10 and 5 players, x = -23 rounds to -20, and x = -57 rounds to
	/// -60, which is clamped to -40.
	/// </summary>
	private void InitLerp(){
		this.startPos = this.playersPlayers.transform.localPosition;
		this.currentX = this.playersPlayers.transform.localPosition.x;
		this.roundedInt = Mathf.RoundToInt(this.currentX / this.playerSpacing);
		this.endPos = new Vector3(Mathf.Clamp(this.roundedInt * this.playerSpacing, -(this.playersMax - 1) * this.playerSpacing , 0), 0f, 0f);
		this.startTime = Time.time;
		this.journeyLength = Vector3.Distance(this.startPos, this.endPos);
		this.lerpToGrid = true;
	}

	/// <summary>
	/// Lerps from the current position rather than startPos, with a fraction that grows over time,
	/// so the motion eases out. It arrives once fracJourney reaches 1, e.g. 3 units at speed 10
	/// takes 0.3 s. A zero-length journey is skipped.
	/// </summary>
	private void UpdateLerp(){
		if(this.journeyLength != 0){
			this.distCovered = (Time.time - this.startTime) * this.speed;
			this.fracJourney = this.distCovered / this.journeyLength;
			this.newPosVector = Vector3.Lerp(this.playersPlayers.transform.localPosition, this.endPos, this.fracJourney);
			this.playersPlayers.transform.localPosition = this.newPosVector;
		}
	}

	/// <summary>
	/// Each renderer gets a fresh array of newly created materials, so the source materials are
	/// read but not changed. Both branches set the emission to 0.7 grey.
	/// </summary>
	private void SetMaterials(GameObject go, bool aGreyScale){
		this.meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
		this.sourceMaterials = new Dictionary<MeshRenderer, Material[]>();
		Material material;
		Shader playerGreyscaleShader = Shader.Find("Operation Desert Road/Players/Player Grayscale");
		foreach (MeshRenderer meshRenderer in this.meshRenderers){
			Material[] currentMaterials = meshRenderer.sharedMaterials;
			this.sourceMaterials[meshRenderer] = currentMaterials;
			this.newMaterials = new Material[currentMaterials.Length];
			int position = -1;
			foreach (Material sourceMaterial in this.sourceMaterials[meshRenderer]){
				position++;
				if(aGreyScale){
					material = new Material(playerGreyscaleShader);
					// The name is the source prefix plus "Grayscale_Material", e.g.
					// "Body_Material" becomes "BodyGrayscale_Material".
					material.name = sourceMaterial.name.Split('_')[0] + "Grayscale_Material";
					material.mainTexture = sourceMaterial.mainTexture;
					material.SetColor("_EmissionColor", new Color(0.7f, 0.7f, 0.7f));
				}else{
					Material newSourceMaterial = Material.Instantiate(sourceMaterial) as Material;
					newSourceMaterial.SetColor("_Color", Color.white);
					newSourceMaterial.SetColor("_EmissionColor", new Color(0.7f, 0.7f, 0.7f));
					material = newSourceMaterial;
				}
				this.newMaterials[position] = material;
			}
			meshRenderer.sharedMaterials = this.newMaterials;
		}
	}

	/// <summary>
	/// Returns the name prefixes before the first '_', in list order.
	/// </summary>
	private List<string> ConvertToStringList(List<GameObject> anObjectList){
		List<string> nameList = new List<string>();
		foreach(GameObject anObject in anObjectList){
			nameList.Add(anObject.name.Split('_')[0]);
		}
		return nameList;
	}
	
}
