/*
 * Each event method logs the event and its argument, copies the event's values into a string-keyed
 * dictionary that lives only for that call, and then logs a warning to set up analytics under
 * Services. FakePurchase and BasicAttributes only log the warning.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BELBERIAAnalytics {

  public static void GameOver () {
    Debug.Log ("[BELBERIAAnalytics] GameOver().");
    Dictionary<string, object> _eventParams = new Dictionary <string, object> ();
    // Credits and score are read from User at the moment of the call, so the event carries
    // whatever values User holds when GameOver runs.
    _eventParams["credits"] = User.details.credits;
    _eventParams["score"] = User.progress.score;
   
    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void BuyPlayer (string aPlayer) {
    Debug.Log ("[BELBERIAAnalytics] BuyPlayer(). Player was " + aPlayer);
    Dictionary<string, object> _eventParams = new Dictionary <string, object> ();
    _eventParams["player"] = aPlayer;
   
    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void UnlockPlayer (string aPlayer) {
    Debug.Log ("[BELBERIAAnalytics] UnlockPlayer(). Player was " + aPlayer);
    Dictionary<string, object> _eventParams = new Dictionary <string, object> ();
    _eventParams["player"] = aPlayer;
    
    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void LevelCompleted (int aLevel) {
    Debug.Log ("[BELBERIAAnalytics] LevelCompleted(). Level was " + aLevel.ToString ());
    Dictionary<string, object> _eventParams = new Dictionary <string, object> ();
    // The level number is stored as a boxed int rather than a string; only the log line formats it
    // with ToString.
    _eventParams["level"] = aLevel;
    
    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void AchievementGained (string anAchievementName) {
    Debug.Log ("[BELBERIAAnalytics] AchievementGained(). Achievement was " + anAchievementName);
    Dictionary<string, object> _eventParams = new Dictionary <string, object> ();
    // The achievement name is stored unchanged under "achievement"; a null name is still accepted
    // into the dictionary and prints as empty in the log line.
    _eventParams["achievement"] = anAchievementName;
    
    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void FakePurchase () {

    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

  public static void BasicAttributes () {

    Debug.LogWarning ("[BELBERIAAnalytics] Please check if you have properly setup analytics under Services.");

  }

} // BELBERIAAnalytics
