/*
 * Lists the special attack kinds and their pickup prefab names, and provides the base component
 * each special extends. Initialize must be called first: it binds the player, blocks input, saves
 * the time settings and captures the camera, then lets the subclass set up. Each unpaused frame
 * runs one state. Intro eases into slow motion and lifts the camera, Idle counts down, Outro eases
 * back and lowers the camera, and Action ends the attack. Subclasses override individual states.
 * All timing uses unscaled delta, so countdowns are not slowed by the slow motion.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SpecialAttacks
{
    public enum Types
    {
        None,
        ArtilleryStrike,
        AirStrike,
        Troops,
        Bomb,
        Shield
    }

    public static List<string> pickUpNames;

    static SpecialAttacks()
    {
        List<string> aPickUpNames = new List<string>();
        aPickUpNames.Add("PickUpA_Prefab");
        aPickUpNames.Add("PickUpB_Prefab");
        aPickUpNames.Add("PickUpS_Prefab");
        aPickUpNames.Add("PickUpT_Prefab");
        aPickUpNames.Add("PickUpX_Prefab");

        pickUpNames = aPickUpNames;
    }
}

public class SpecialAttack : MonoBehaviour 
{
	public enum States { Intro, Idle, Outro, Action };
	public States state;

	public float introTime = 0.5f;
	/// <summary>
	/// After Initialize copies the durations here, introTime and outroTime are reused as
	/// elapsed-time counters that start at zero.
	/// </summary>
	private float sourceIntroTime;

	public float timer = 5.0f;

	public float outroTime = 0.5f;
	private float sourceOutroTime;

	internal PlayerScript playerScript;
	
	internal float deltaTime;

	internal CameraScript cameraScript;
	internal Camera currentCamera;

	// Save starting time settings
	private float originalFixedDeltaTime;
	private float originalMaximumDeltaTime;

	public void Initialize(PlayerScript aPlayerScript)
	{
		playerScript = aPlayerScript;
		playerScript.specialActive = true;
		playerScript.allowInput = false;
		sourceIntroTime = introTime;
		introTime = 0;
		sourceOutroTime = outroTime;
		outroTime = 0;

		// Save starting time settings
		originalFixedDeltaTime = Time.fixedDeltaTime;
		originalMaximumDeltaTime = Time.maximumDeltaTime;

		cameraScript = Cameras.currentCameraScript;
		currentCamera = cameraScript.GetComponent<Camera>();

        InitializeSpecific();

        Achievements.UpdateAchievement("Incoming");
	}

	protected virtual void InitializeSpecific()
	{

	}

	void Update()
	{
		if (Game.state.paused) return;

		// Unscaled time keeps timers in real seconds while timeScale is lowered to 0.1.
		deltaTime = Time.unscaledDeltaTime;

		switch (state)
		{
			case States.Intro: UpdateIntro(); break;
			case States.Idle: UpdateIdle(); break;
			case States.Outro: UpdateOutro(); break;
			case States.Action: UpdateAction(); break;
		}
	}

	protected virtual void UpdateIntro()
	{
		// Clamping lets t reach exactly 1, which the equality check uses to leave Intro.
		introTime = Mathf.Min(sourceIntroTime, introTime + deltaTime);

		float t = introTime / sourceIntroTime;
		t = Mathf.Sin(t*Mathf.PI*0.5f);

		// Lerping from the current timeScale compounds over frames, so timeScale nears 0.1 faster
		// than t alone would suggest. At t = 1 it is exactly 0.1.
		Time.timeScale = Mathf.Lerp(Time.timeScale, 0.1f, t);
		// Scaling the fixed step with timeScale keeps roughly the same number of physics steps per
		// real second. At 0.1 the step is 0.002.
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		Time.maximumDeltaTime = originalMaximumDeltaTime * Time.timeScale;
		

		// Lifts the camera up to 25 units above its base offset as t goes from 0 to 1.
		cameraScript.offset = cameraScript.sourceOffset + new Vector3(0, 25*t, 0);

		if (t == 1)
		{
			state = States.Idle;
		}
	}

	protected virtual void UpdateIdle()
	{
		timer -= deltaTime;
		if (timer <= 0)
		{
			state = States.Outro;
		}
	}

	protected virtual void UpdateOutro()
	{
		outroTime = Mathf.Min(sourceOutroTime, outroTime + deltaTime);

		float t = outroTime / sourceOutroTime;
		t = Mathf.Sin(t*Mathf.PI*0.5f);

		Time.timeScale = Mathf.Lerp(Time.timeScale, 1, t);
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		Time.maximumDeltaTime = originalMaximumDeltaTime * Time.timeScale;

		// Mirrors the intro, lowering the camera from +25 back to the base offset.
		cameraScript.offset = cameraScript.sourceOffset + new Vector3(0, 25, 0) - new Vector3(0, 25*t, 0);
		
		playerScript.allowInput = true;
		
		if (t == 1)
		{
			// Writing the saved values exactly removes any remainder the lerps left behind.
			Time.timeScale = 1;
			Time.fixedDeltaTime = originalFixedDeltaTime;
			Time.maximumDeltaTime = originalMaximumDeltaTime;

			state = States.Action;
		}
	}

	protected virtual void UpdateAction()
	{
		DestroySpecialAttack();
	}

	protected void DestroySpecialAttack()
	{
		playerScript.specialActive = false;
        playerScript.allowInput = true;
		playerScript.activeSpecialAttack = SpecialAttacks.Types.None;

		// Removes only this component; the player flags above are already reset.
		Destroy(this);
	}
}
