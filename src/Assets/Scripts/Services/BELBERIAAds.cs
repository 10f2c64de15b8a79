using UnityEngine;

public static class BELBERIAAds {
	
	private static float timeFromLastAd = 0;
	
	public static void ShowAd () {
		
		// When ads are off, this returns before the setup warning is logged.
		if (Services.advertisement == false) {
			return;
		}
		
		Debug.LogWarning ("[BELBERIAAds] Please check if you have properly setup ads under Services.");
		
		if (timeFromLastAd == 0) {
			
		}

	}


	
	/**
	 * Forces the next showAd to pass and be forced to show. 
	 * Mostly needed on the first game when the World is started by the dash 
	 */
	
	public static void ForceAdOnNextShow () {
		timeFromLastAd = -90;
	}
	
	public static void SkipAdOnNextShow () {
		timeFromLastAd = 0;
		// Real time ignores Time.timeScale, so pausing the game does not shift the stored moment.
		timeFromLastAd = Time.realtimeSinceStartup;
	}
	
	
	
	public static void ShowRewardedAd () {
		
		if (Services.advertisement == false) {
			return;
		}
		
		Debug.LogWarning ("[BELBERIAAds] Please check if you have properly setup ads under Services.");

	}
	
	
} // BELBERIAAds
