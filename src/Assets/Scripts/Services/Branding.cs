// The game's branding settings
public static class Branding
{
	/// <summary>
	/// Plain static defaults with no checks; any code may change them at run time.
	/// </summary>
	public static bool showSplash = true;
	public static bool clickableLinks = true;
	public static bool useLeaderBoards = true;
	public static string defaultURL = "http://www.belberia.com";
	public static string splashURL = "http://www.belberia.com/operation-desert-road";
	public static string moreGamesURL = "http://www.belberia.com/games";
	public static string advertisementURL = "http://www.belberia.com/advertise";
}
