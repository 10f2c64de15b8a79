/// <summary>
/// Startup switches for the preloader, menu and get-ready screens, and a version string.
/// </summary>
public class GameDetailsData
{
	public string version = "1.0";
	public bool showPreloader = true;
	public bool showMenu = true;
	public bool showGetReady = true;
}
