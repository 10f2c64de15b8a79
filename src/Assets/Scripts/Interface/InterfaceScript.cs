using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// Runs the panels under _Interface: one panel is current, the one it replaced is kept to return
/// to, and every button click arrives in OnButton by name.
/// </summary>
public class InterfaceScript : MonoBehaviour {

  public string startPanelOverride;

  [ReadOnly] public EventSystem eventSystem;

  [ReadOnly] public GameObject currentSelectedGameObject;

  [ReadOnly] public string currentPanel;

  [ReadOnly] public string previousPanel;

  [HideInInspector] public FadePanel fade;

  private GamePanel gamePanelScript;

  private GameObject button;

  private GameObject buttonParent;
  private string buttonParentName;

  // retina override toggle
  public bool rescaleInterfaceOnRatio = true;
  
  // singleton instance
  public static InterfaceScript instance { get; private set; }

  private void Awake() {
    Debug.Log("[InterfaceScript] Awake called.");
    
    // Initialize singleton
    instance = this;
    
    // Kept across scene loads, together with the event system found below.
    DontDestroyOnLoad(gameObject);
    
    // Needs an object named _EventSystem in the scene.
    eventSystem = GameObject.Find("_EventSystem").GetComponent<EventSystem>();
    DontDestroyOnLoad(eventSystem.gameObject);
    
    // FadePanel and GamePanel must be direct children, since Find with a plain name only searches
    // one level down.
    fade = transform.Find("FadePanel").GetComponent<FadePanel>();
    
    gamePanelScript = transform.Find("GamePanel").GetComponent<GamePanel>();
    
    // disable all children of _Iinterface
    foreach (Transform child in transform) {
      // Every panel starts hidden; Start or InterfaceSequence opens the first.
      child.gameObject.SetActive(false);
    }

    RescaleInterfaceOnRatio();
    
  }

  private void Start() {
    // An empty override runs preloader, splash and menu; any other name opens that panel at once,
    // with MenuPanel to go back to.
    if (startPanelOverride == string.Empty) {
      // start interface sequence
      StartCoroutine(InterfaceSequence());
    } else {
      previousPanel = "MenuPanel";
      SetPanelActive(startPanelOverride, true);
    }

    // The version text is set on MenuPanel whichever panel opens first.
    transform.Find("MenuPanel").Find("Version").GetComponent<Text>().text = XLocalization.Get("VersionText") + ": " + Game.details.version;
  }

  private IEnumerator InterfaceSequence() {
    Debug.Log("[InterfaceScript] InterfaceSequence started.");
    
    // preloader
    if (Game.details.showPreloader) {
      SetPanelActive("PreloaderPanel", true);
      // WaitForSeconds uses scaled time, so this wait stalls while timeScale is 0.
      yield return new WaitForSeconds(3f);
      SetPanelActive("PreloaderPanel", false);
    }

    // sponsor splash
    if (Branding.showSplash) {
      SetPanelActive("SplashPanel", true);
      yield return new WaitForSeconds(3f);
      SetPanelActive("SplashPanel", false);
    }
    
    if (Game.details.showMenu) {
      StartMenu();
    } else {
      // jump directly to game
      StartGame();
    }
    
    Debug.Log("[InterfaceScript] InterfaceSequence ended.");
  }

  public void StartMenu() {
    SetPanelActive("MenuPanel", true);
    fade.Fade("BlackIn");
  }

  public void StartGame() {
    SetPanelActive("GamePanel", true);
  }

  public void GameOver() {
    SetPanelActive("GamePanel", false);
    SetPanelActive("GameOverPanel", true);
  }

  public void Results() {
    SetPanelActive("GamePanel", false);
    SetPanelActive("ResultsPanel", true);
  }

  private void Update() {
    // Mirrored for the Inspector.
    currentSelectedGameObject = eventSystem.currentSelectedGameObject;

    // Escape stands for each panel's back or pause button; panels not listed ignore it.
    if (Input.GetKeyUp(KeyCode.Escape)) {
      switch (currentPanel) {
        case "MenuPanel" : OnButton("MenuQuitButton"); break;
        case "AchievementsPanel" : OnButton("AchievementsBackButton"); break;
        case "SettingsPanel" : OnButton("SettingsBackButton"); break;
        case "AboutPanel" : OnButton("AboutBackButton"); break;
        // A running game sequence is not paused.
        case "GamePanel" : if (!gamePanelScript.sequenceInProgress) { OnButton("GamePauseButton"); } break;
        case "PausePanel" : OnButton("PauseQuitButton"); break;
      }
    }

    // Check for resize in each interface script instance
    if (rescaleInterfaceOnRatio) {
      // Runs every frame so window or orientation changes reapply the match value.
      RescaleInterfaceOnRatio();
    }
  }

  // Buttons can call OnButton directly through the Inspector: 
  // 1) add the _Interface object to the Buttons OnClick list
  // 2) then select the InterfaceScript and its method "OnButton(GameObject aButton)"
  // direct OnButton call with GameObject
  public void OnButton(GameObject aButton) {
    // button/gameobject reference
    button = aButton;
    // The button is stored first: the string overload and the panels it calls read it as the
    // clicked object.
    OnButton(aButton.name);
  }

  // direct OnButton call with string
  public void OnButton(string aButtonName) {
    Debug.Log("[InterfaceScript] OnButton received: " + aButtonName);
    
    switch (aButtonName) {
      // skip intro stuff
      case "PreloaderButton" : 
        // kill preloader and splash panels
        StopAllCoroutines();
        // With InterfaceSequence stopped above, its later panel switches and StartMenu call won't
        // run a second time.
        SetPanelActive("PreloaderPanel", false);
        SetPanelActive("SplashPanel", false);
        StartMenu();
        break;
      
      // open sponsored URL
      case "SplashButton" : 
        OpenURL(Branding.splashURL);
        Audio.PlaySFX("Interface/Select");
        break;
      
      // interface                     
      case "MenuPlayButton" : 
        // Also reached from PlayerSelectPlayButton after the chosen vehicle is saved.
        SetPanelActive("MenuPanel", false);
        SetPanelActive("GamePanel", true);
        fade.Fade("WhiteFlash");
        Audio.StopMusic("Menu");
        Audio.PlaySFX("Interface/Select");
        Audio.PlaySFX("Interface/LevelUp");
        break;

      // open MoreGames URL
      case "MenuMoreGamesButton" : 
        OpenURL(Branding.moreGamesURL);
        Audio.PlaySFX("Interface/Select");
        break;

      case "MenuSettingsButton" : 
        // Closing currentPanel instead of MenuPanel lets SettingsBackButton return to whichever
        // panel opened settings.
        SetPanelActive(currentPanel, false);
        SetPanelActive("SettingsPanel", true);
        Audio.PlaySFX("Interface/Select");
        break;

      case "MenuQuitButton" : 
        Audio.PlaySFX("Interface/Back");
        // Application.Quit does nothing in the editor.
        Application.Quit();
        break;

      case "SettingsBackButton" : 
        SetPanelActive(currentPanel, false);
        SetPanelActive(previousPanel, true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Select");
        break;

      // open URL
      case "BrandingButton" : 
        OpenURL(Branding.defaultURL);
        Audio.PlaySFX("Interface/Select");
        break;

      case "HelpBackButton" : 
        SetPanelActive(currentPanel, false);
        SetPanelActive(previousPanel, true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        break;

      case "MenuAboutButton" : 
        SetPanelActive("MenuPanel", false);
        SetPanelActive("AboutPanel", true);
        Audio.PlaySFX("Interface/Select");
        break;

      case "AboutBackButton" : 
        SetPanelActive("AboutPanel", false);
        SetPanelActive("MenuPanel", true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        break;

      case "MenuAchievementsButton" : 
        SetPanelActive("MenuPanel", false);
        SetPanelActive("AchievementsPanel", true);
        Audio.PlaySFX("Interface/Select");
        break;

      case "AchievementsBackButton" : 
        SetPanelActive("AchievementsPanel", false);
        SetPanelActive("MenuPanel", true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        break;
      
      
      // player select
      case "MenuPlayerSelectButton" : 
        SetPanelActive(currentPanel, false);
        SetPanelActive("PlayerSelectPanel", true);
        fade.Fade("WhiteFlash");
        Audio.PlaySFX("Interface/Select");
        break;

      case "PlayerPreviousButton" :
      case "PlayerNextButton" :  
        // Uses the button stored by the GameObject overload.
        transform.Find("PlayerSelectPanel").GetComponent<PlayerSelectPanel>().OnButton(button);
        Audio.PlaySFX("Interface/Select");
        break;

      case "PlayerSelectPlayButton" : 
        string selectedPlayer = transform.Find("PlayerSelectPanel").GetComponent<PlayerSelectPanel>().playerName;
        // Prefab names are the vehicle name plus _Prefab, as in the default Jeep_Prefab.
        User.details.player = selectedPlayer + "_Prefab";
        User.progress.resetLives = true;
        User.Save();
        Players.Replace(User.details.player);
        SetPanelActive("PlayerSelectPanel", false);
        Audio.PlaySFX("Interface/Equip");
        // Reuses the Play path so panels, fade and music match a start from the menu.
        OnButton("MenuPlayButton");
        break;
      
      // buying ships from this screen is only a rare case (i.e. will only get shown to user if player was not in inventory). 
      // the most typical approach is to buy ships through the GameOverPanel
      case "PlayerSelectBuyButton" :
        transform.Find("PlayerSelectPanel").GetComponent<PlayerSelectPanel>().BuyPlayer();
        Audio.PlaySFX("Interface/Buy");
        break;
      
      case "PlayerSelectBackButton" : 
        SetPanelActive("PlayerSelectPanel", false);
        SetPanelActive(previousPanel, true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        //purge player display
        foreach(Transform child in GameObject.Find("_PlayerSelect").transform) {
          // Hides every preview vehicle under _PlayerSelect as the screen closes.
          child.gameObject.SetActive(false);
        }
        break;
      
      // mission select
      case "MenuMissionSelectButton" : 
        SetPanelActive(currentPanel, false);
        SetPanelActive("MissionSelectPanel", true);
        fade.Fade("WhiteFlash");
        Audio.PlaySFX("Interface/Select");
        break;
      
      case "LevelPreviousButton" :
      case "LevelNextButton" :  
        transform.Find("MissionSelectPanel").GetComponent<MissionSelectPanel>().OnButton(button);
        Audio.PlaySFX("Interface/Select");
        break;
      
      case "MissionSelectBackButton" : 
        SetPanelActive("MissionSelectPanel", false);
        SetPanelActive("MenuPanel", true);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        break;
      
      case "MissionSelectPlayButton" : 
        fade.Fade("WhiteFlash");
        Audio.PlaySFX("Interface/Generate");
        // Only shows LoadingPanel; nothing is built from this case.
        SetPanelActive("LoadingPanel", true);
        break;
      
      // If the user returns to the select mission view (after the current mission)
      // then the most natural approach if the "Continue" button to be the same as "Play" (i.e move forward)
      case "MissionSelectContinueButton" : 
        Get("MissionSelectPanel").GetComponent<MissionSelectPanel>().OnButton("NextMissionButton");
        break;
      
      case "MissionButton" : 
        Get("MissionSelectPanel").GetComponent<MissionSelectPanel>().OnButton(button);
        break;
      
      // game
      case "GamePauseButton" : 
        Audio.PlaySFX("Interface/Pause");
        SetPanelActive("GamePanel", false);
        SetPanelActive("PausePanel", true);
        // timeScale 0 also holds every pending Invoke and WaitForSeconds until UnPause.
        Game.Pause();
        break;
      
      // pause
      case "PauseResumeButton" : 
        Audio.PlaySFX("Interface/Unpause");
        SetPanelActive("PausePanel", false);
        SetPanelActive("GamePanel", true);
        fade.Fade("WhiteFlash");
        Game.UnPause();
        break;
      
      case "PauseQuitButton" : 
        SetPanelActive("PausePanel", false);
        fade.Fade("BlackOut");
        // Both calls wait 1 s for the BlackOut fade; Invoke runs on scaled time, so the UnPause
        // below is what lets them fire after a pause.
        Invoke("StartMenu", 1f);
        // tell mission script to quit
        MissionScript.instance.Invoke("Quit", 1f);
        // unpause
        if (Game.state.paused) {
          Game.UnPause();
        }
        
        Audio.StopAll();
        Audio.PlaySFX("Interface/Select");
        break;
      
      // results
      case "ResultsContinueButton" : 
        SetPanelActive("ResultsPanel", false);
        fade.Fade("WhiteFlash");
        // if skipMissionSelect pages were disabled, thengo to the next level directly
        if (Campaign.campaignData.skipMissionSelect) {
          SetPanelActive("LoadingPanel", true);
          // Next(false) only advances the selection; nothing is rebuilt here.
          Mission.Next(false);
        } else {
          SetPanelActive("MissionSelectPanel", true);
        }
        Audio.PlaySFX("Interface/Select");
        break;
      
      // game over
      case "GameOverQuitButton" : 
        SetPanelActive("GameOverPanel", false);
        fade.Fade("BlackOut");
        Invoke("StartMenu", 1f);
        // tell mission script to quit
        MissionScript.instance.Invoke("Quit", 1f);
        // unpause
        if (Game.state.paused) {
          Game.UnPause();
        }
        Audio.PlaySFX("Interface/Back");
        break;
      
      case "GameOverPlayButton" : 
      case "GameOverRetryButton" : 
        SetPanelActive("GameOverPanel", false);
        fade.Fade("WhiteFlash");
        SetPanelActive("GamePanel", true);
        // retry current mission
        MissionScript.instance.Retry();
        // unpause
        if (Game.state.paused) {
          Game.UnPause();
        }
        Audio.PlaySFX("Interface/Back");
        break;
      
      // if the user returns to the MissionSelect after loosing once, the natural thing to do is to return to the game panel
      // there is a toggle to also disable the message select panels in this game panel. if that one is activated (i.e set to disabled/false)
      // then this next button should have the same effect as the  ResultsContinueButton
      case "GameOverMissionSelectButton" : 
        SetPanelActive("GameOverPanel", false);
        SetPanelActive("MissionSelectPanel", true);
        fade.Fade("WhiteFlash");
        Audio.PlaySFX("Interface/Select");
        break;

      // open advertisement URL
      case "AdvertisementButton" : 
        OpenURL(Branding.advertisementURL);
        Audio.PlaySFX("Interface/Select");
        break;

      case "AdvertisementCloseButton" : 
        SetPanelActive("AdvertisementPanel", false);
        fade.Fade("BlackIn");
        Audio.PlaySFX("Interface/Back");
        break;
      
      // ClaimScore
      case "SubmitScoreButton" : 
      case "WatchVideoButton" : 
      case "FreeGiftButton" : 
      case "GetPlayerButton" : 
        Get("GameOverPanel").GetComponent<GameOverPanel>().OnButton(button);
        break;
      
      // new player
      case "NewPlayerGetButton" : 
        Get("NewPlayerPanel").GetComponent<NewPlayerPanel>().GetPlayer();
        Audio.PlaySFX("Interface/Buy");
        Audio.PlaySFX("Interface/Unlock");
        break;
      
      case "NewPlayerPlayButton" : 
        // The new vehicle becomes the selected one, named as its object plus _Prefab.
        User.details.player = Get("NewPlayerPanel").GetComponent<NewPlayerPanel>().newPlayerGameObject.name + "_Prefab";
        User.Save();
        SetPanelActive("NewPlayerPanel", false);
        fade.Fade("WhiteFlash");
        // retry current mission
        SetPanelActive("GamePanel", true);
        MissionScript.instance.Retry();
        // unpause
        if (Game.state.paused) {
          Game.UnPause();
        }
        Audio.PlaySFX("Interface/Back");
        break;
      
      case "NewPlayerBackButton" :
      case "NewPlayerCancelButton" :
        // Closes whichever panel is current, since both buttons end the mission the same way.
        SetPanelActive(currentPanel, false);
        fade.Fade("BlackOut");
        Invoke("StartMenu", 1f);
        // tell mission script to quit
        MissionScript.instance.Invoke("Quit", 1f);
        // unpause
        if (Game.state.paused) {
          Game.UnPause();
        }
        Audio.PlaySFX("Interface/Back");
        break;
      
      // special attack
      case "SpecialAttack" : 
        Players.currentPlayer.ActivateSpecialAttack();
        break;
      
      // other
      default : 
        // check the parent name of the options button to determine the type of options group (i.e. settings, player select or mission select)
        buttonParent = button.transform.parent.gameObject;
        // Names without a case are routed by the stored button's parent, so they only work through
        // the GameObject overload.
        buttonParentName = buttonParent.name;
        switch (buttonParentName) {
          case "OptionsButtons" :
          case "SettingsButtons" : 
            buttonParent.GetComponent<OptionsButtons>().OnButton(button); 
            break;
          
          case "PickUps" : 
            Debug.Log("[InterfaceScript]  OnButton PickUp received: " + aButtonName);
            break;
          
          default : 
            Debug.LogWarning("[InterfaceScript] OnButton " + aButtonName + " was called, but no direct action was defined for it."); 
            break;
        }
        break;
    }
  }

  // Dynamically set all buttons children of "go" using lambda method
  // you cannot use a coroutine here, since PlayerSelectPanel and MissionSelectPanel are triggered from the inside of OnButton()
  // so the interface is already active. we need to set up the buttons before this panel and all the other waits.
  public void SetUpButtonsInHierarchy(GameObject go) {
    // adding all buttons under "go" to be parsed with OnButton
    Button[] buttonChildren = go.GetComponentsInChildren<Button>();
    foreach(Button  b in buttonChildren ) {
      SetUpButton(b);
    }
  }

  public void SetUpButton(GameObject buttonGo) {
    SetUpButton(buttonGo.GetComponent<Button>());
  }
  
  public void SetUpButton(Button button) {
    // Panels are set up each time they open; clearing first keeps one click from calling OnButton
    // once per opening.
    button.onClick.RemoveAllListeners(); // clear eventual leftover listeners
    // The lambda captures this Button parameter, not the button field.
    button.onClick.AddListener( () => { 
      OnButton(button.gameObject);
    });
  }
  
  public void SetPanelActive(string aPanelName, bool aState) {
    Debug.Log("[InterfaceScript] SetPanelActive received: " + aPanelName + ", state: " + aState);
    
    // find panel
    Transform panel = transform.Find(aPanelName);
    
    if (panel!=null) {
      
      // Opening records the panel it replaces as previousPanel unless currentPanel is empty;
      // closing changes neither.
      if (aState) { // set node active
        
        // record active panel
        previousPanel = (currentPanel==string.Empty) ? previousPanel : currentPanel;
        currentPanel = aPanelName;
        
        panel.gameObject.SetActive(true);
        
        // dynamically set all the buttons of this gameobject
        SetUpButtonsInHierarchy(panel.gameObject);
        
      } else { // set node inactive
        panel.gameObject.SetActive(false);
      }
      
    } else {
      Debug.LogWarning("[InterfaceScript] SetPanelActive: " + aPanelName + " cannot be found. Does it exist as a child of _Interface?");
    }
    
  }
  
  public void OpenURL(string url) {
    if (url==string.Empty) {
      Debug.LogWarning("[InterfaceScript] OpenURL called, but the url was empty!");
      return;
    }
    
    if (!Branding.clickableLinks) {
      Debug.LogWarning("[InterfaceScript] OpenURL called, but clickableLinks was false!");
      return;
    }
    
    string urlValue;
    if (url.Contains(".")) { // if the string isn't an address (does not contain a ".") then it must be a localization key
      urlValue = url;
    } else {
      urlValue = XLocalization.Get(url);
    }
    string eval = "window.open(\"" + urlValue + "\", \"_blank\")";
    Debug.Log("[InterfaceScript] OpenURL called,  evaluate: " + eval);
    // window.open runs only on web players; elsewhere Application.OpenURL opens the address.
    if (Application.platform==RuntimePlatform.WindowsWebPlayer || Application.platform==RuntimePlatform.OSXWebPlayer) {
      Application.ExternalEval(eval);
    } else {
      Application.OpenURL(urlValue);
    }
  }

  public void PickUp(PickUpScript pu) {
    gamePanelScript.PickUp(pu);
  }

  public void PlayerDamaged() {
    // RedFlash
    fade.Fade("RedFlash");
  }
  
  // spawn notification/pop up etc
  public void DisplayNotification(string type, string value) {
    GameObject notification = Get("NotificationPanel");
    notification.GetComponent<NotificationPanel>().type = type;
    notification.GetComponent<NotificationPanel>().value = value;
    // Turning it off first makes its OnEnable handlers run again, so a notification already
    // showing picks up the new type and value.
    if (notification.activeSelf) {
      notification.SetActive(false);
    }
    notification.SetActive(true);
  }
  
  // helper iterator to wait for a gameobject to finish "animating" by deactivating itself (i.e. stop it from displaying)
  public IEnumerator WaitForDeactivation(GameObject go) {
    Debug.Log("[InterfaceScript] WaitForDeactivation called: " + go);
    // Checks once per frame until go deactivates itself; never ends if it stays active.
    while (go.activeSelf == true)
    yield return 0;
  }
  
  public void PlayXTweens(GameObject go) {
    // Activated first, since GetComponentsInChildren skips inactive objects by default.
    go.SetActive(true);
    // "triggers" the xTweens
    XTweener[] tweens = go.GetComponentsInChildren<XTweener>();
    foreach(XTweener tween in tweens) {
      // Disabling then enabling runs OnDisable and OnEnable, restarting each XTweener from 0.
      tween.enabled = false;
      tween.enabled = true;
    }
  }
  
  // this method is basated on the premise that you have made a stub for each UI component you want to set active/inactive, 
  // since all you then have to do is use GetComponentsInChildren on that stub instead of getting each object one by one through GetComponent
  // the current convention is to make a stub and call it "UI" for all components of that screen that makes sense wrt setting them all active/inactive
  
  // this is useful if you only want the graphics to display, but not actually run any scripts (i.e. through disabling the UIElements objects)
  public void UIElementsSetActive(GameObject go, bool aState) {
    // Image (enabled)
    foreach (Image image in go.GetComponentsInChildren<Image>()) {
      // Only the Image, RawImage and Text components switch; the objects stay active, and children
      // already inactive are skipped.
      image.enabled = aState;
    }
    // RawImage (enabled)
    foreach (RawImage image in go.GetComponentsInChildren<RawImage>()) {
      image.enabled = aState;
    }
    // Text (enabled)
    foreach (Text text in go.GetComponentsInChildren<Text>()) {
      text.enabled = aState;
    }
  }
  
  public GameObject Get(string name) {
    // dynamically get gameobject reference for local parsing (in case more than one script uses this)
    Transform transf = transform.Find(name);
    // Direct children only; null when missing.
    return transf!=null ? transf.gameObject : null;
  }
  
  // safe load
  public Sprite GetSprite(string spriteName) {
    Sprite sprite = Resources.Load <Sprite>("Sprites/" + spriteName);
    if (sprite!=null) {
      return sprite;
    } else {
      Debug.LogWarning("[InterfaceScript] GetSprite could not load sprite: Sprites/" + spriteName);
      return null;
    }
  }
  
  // this method will pause the game if it is active and inner/outer focus is lost
  private void OnApplicationFocus(bool aFocus) {
    // aFocus is not read, so regaining focus also pauses; once paused GamePanel is inactive, so it
    // does not repeat.
    if (!Application.isEditor) {
      if (gamePanelScript.isActiveAndEnabled && !gamePanelScript.sequenceInProgress) {
        OnButton("GamePauseButton");
      }
    }
  }
  
  private void OnApplicationPause(bool aPaused) {
  }
  
  
  
  // getting the ratio only works on desktop (returns "0" in unity remote for example)
  private void RescaleInterfaceOnRatio() {
    // Example: 1080x1920 gives 0.5625, at or under 2/3, so the canvas matches at 0.7 toward
    // height; 1920x1080 gives 0.8.
    float ratio = (float)Screen.width/(float)Screen.height;
    if (ratio <= 0.6667f) { // 2/3 = 0.66...
      gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.7f;
    } else { // for iPhone: 0.56
      gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.8f;
    }
  }
}
