/// <summary>
/// Run-time state; Game.Pause and Game.UnPause set paused along with the time scale.
/// </summary>
public class GameStateData
{
	public bool paused;
}
