// The game's services settings
public static class Services
{
	/// <summary>
	/// Global advertisement switch, on by default.
	/// </summary>
	public static bool advertisement = true;
}
