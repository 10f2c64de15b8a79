/*
 * Lets the player draw up to paths bombing lines, then flies a jet along each line and bombs its
 * markers. While idle, UpdateIdle reads the mouse or first touch and raycasts each frame; a press
 * starts an AirStrikeData with five markers and an arrow, dragging moves them in UpdateDraw, and
 * release stores the line and uses one path. When the timer runs out or no paths remain, a line in
 * progress is committed, InitializeOutro places hidden, staggered jets and the state becomes
 * Outro. UpdateAction then moves each jet, bombs its markers in order and removes finished
 * strikes, destroying the attack when none remain.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AirStrikeData
{
    /// <summary>
    /// Start and end of the drawn line; the end is at most maxLenght from the start.
    /// </summary>
    public Vector3[] vertices = new Vector3[2];
    public List<GameObject> markers = new List<GameObject>();
    public GameObject arrow;
    public GameObject jetFighter;
    public Vector3 startPosition = Vector3.zero;
    public Vector3 direction = Vector3.forward;
    public float length;
    /// <summary>
    /// Seconds before the jet appears; InitializeOutro adds the strike's index, so strikes fly one
    /// after another.
    /// </summary>
    public float strikeDelay = 0.2f;
    internal float strikeTimer;
    /// <summary>
    /// Seconds for the jet's full flight; it passes over the line's start at the halfway point.
    /// </summary>
    public float timePerStrike = 0.4f;
    internal float bombTimer;
    /// <summary>
    /// Seconds between bombs once bombing starts.
    /// </summary>
    public float timePerBomb = 0.1f;
}

public class AirStrike : SpecialAttack
{
    public AirStrikeData currentAirStrike;
    public List<AirStrikeData> airStrikes;
    public SubStates subState = SubStates.Idle;

    public int paths = 3;
    public float maxLenght = 15;
    private bool forcedAction;
    /// <summary>
    /// Raycasts hit only layer 0, Unity's Default layer.
    /// </summary>
    private LayerMask layerMask = (1 << 0);

    public enum SubStates
    {
        Idle,
        Draw
    }

    protected override void InitializeSpecific()
    {
        airStrikes = new List<AirStrikeData>();
        // The player's counter shows the remaining lines; UpdateDraw keeps it in step.
        playerScript.specialAttackAmount = paths;
    }

    protected override void UpdateIdle()
    {
        if (Game.state.paused)
        {
            return;
        }

        // Fetch location and raycast
        Vector3 touchPosition = Vector3.zero;

        // 1. Fetch input
        if (!Game.platform.isMobile)
        {
            touchPosition = Input.mousePosition;
        }
        else
        {
            if (Input.touchCount > 0)
            {
                touchPosition = Input.touches[0].position;
            }
        }

        // 2. Early return
        if (touchPosition == Vector3.zero)
        {
            // No touch on mobile leaves touchPosition at zero, so this return also guarantees that
            // Input.touches[0] exists below; a mouse exactly at the screen's bottom-left corner
            // counts as no input too.
            return; // no input? let's just bail right here then
        }

        // 3. Configure raycast & hit result
        Ray ray = currentCamera.ScreenPointToRay(touchPosition);
        RaycastHit rayCastHit = new RaycastHit();
        Physics.Raycast(ray, out rayCastHit, 1000, layerMask);

        // fiddling
        bool doAction = false;
        if (!Game.platform.isMobile)
        {
            doAction = Input.GetMouseButtonDown(0);
        }
        else
        {
            // On mobile any touch that has not ended or been canceled counts, so a held finger can
            // start a line while Idle; on desktop only the press frame does.
            if (Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled)
            {
                doAction = true;
            }
        }

        // Update for substates
        if (subState == SubStates.Idle && doAction)
        {
            UpdateIdle(rayCastHit);
        }
        // Not an else: a line started this frame is also drawn this frame.
        if (subState == SubStates.Draw)
        {
            UpdateDraw(rayCastHit);
        }

        // Update timer
        timer -= deltaTime;
        // forcedAction makes UpdateDraw commit an unfinished line before the outro builds the
        // jets; paths == 0 ends drawing as soon as the last line is released.
        if (timer <= 0 || paths == 0)
        {
            forcedAction = true;
            if (subState == SubStates.Draw) UpdateDraw(rayCastHit);
            InitializeOutro();
            state = States.Outro;
        }
    }

    private void UpdateIdle(RaycastHit aRaycastHit)
    {
        currentAirStrike = new AirStrikeData();
        // Starts a new line at the ground point under the pointer, just above the ground at y =
        // 0.01.
        currentAirStrike.vertices[0] = aRaycastHit.point.SetY(0.01f);
        BuildMarkers();
        subState = SubStates.Draw;
    }

    private void UpdateDraw(RaycastHit aRaycastHit)
    {
        if (paths == 0)
        {
            return;
        }

        // 1. Calculate stuff
        Vector3 position = aRaycastHit.point.SetY(0.01f);
        Vector3 direction = (position - currentAirStrike.vertices[0]).normalized;
        float length = Vector3.Distance(currentAirStrike.vertices[0], position);

        // 1b. max length?
        if (length > maxLenght)
        {
            // Clamps the end to maxLenght along the same direction; e.g. start (0, 0, 0), pointer
            // (0, 0, 30) and maxLenght 15 give (0, 0, 15).
            position = currentAirStrike.vertices[0] + (direction * maxLenght);
        }

        currentAirStrike.vertices[1] = position;
        // Spacing between markers: five markers split the line into four gaps, so a 15-unit line
        // puts markers at 0, 3.75, 7.5, 11.25 and 15.
        float aDistance = (Mathf.Min(maxLenght, length) / (currentAirStrike.markers.Count - 1));

        // 2. Marker positions
        for (int i = 0; i < currentAirStrike.markers.Count; i++)
        {
            GameObject aMarker = currentAirStrike.markers[i];
            if (i == 0)
            {
                aMarker.transform.position = currentAirStrike.vertices[0].SetY(0.01f);
            }
            else
            {
                Vector3 aMarkerPosition = currentAirStrike.vertices[0] + (direction * (i * aDistance));
                aMarker.transform.position = aMarkerPosition;
            }
        }

        // 3. Arrow stuff
        currentAirStrike.arrow.transform.position = currentAirStrike.vertices[0] + (direction * (currentAirStrike.markers.Count * aDistance));
        // The arrow sits one spacing beyond the last marker, e.g. 5 * 3.75 = 18.75 along a 15-unit
        // line, then drops one unit along its local Y, faces along the line and pitches 90
        // degrees.
        currentAirStrike.arrow.transform.Translate(0, -1, 0);
        currentAirStrike.arrow.transform.LookAt(currentAirStrike.arrow.transform.position + (direction * 10));
        currentAirStrike.arrow.transform.Rotate(90, 0, 0);

        // 4. Direction for the planes
        bool doAction = false;
        if (!Game.platform.isMobile)
        {
            // On desktop the line is committed on mouse release and on mobile when the touch ends;
            // forcedAction commits it regardless.
            doAction = Input.GetMouseButtonUp(0);
        }
        else
        {
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                doAction = true;
            }
        }

        if (forcedAction)
        {
            doAction = forcedAction;
        }

        if (doAction)
        {
            currentAirStrike.startPosition = currentAirStrike.vertices[0];
            currentAirStrike.direction = direction;
            // The flight length is fixed at 40 whatever the drawn length; the markers, not this
            // value, decide where bombs fall.
            currentAirStrike.length = 40;
            airStrikes.Add(currentAirStrike);
            subState = SubStates.Idle;
            paths -= 1;
        }

        // If we found the direction, we have used an attack
        playerScript.specialAttackAmount = paths;
    }

    private void BuildMarkers()
    {
        // Five markers; UpdateDraw's spacing divides by markers.Count - 1, so the count must stay
        // above one.
        for (int i = 0; i < 5; i++)
        {
            GameObject aMarker = Loader.LoadGameObject("Helpers/AirstrikeMarker_Prefab");
            aMarker.transform.parent = Effects.parentObject.transform;
            currentAirStrike.markers.Add(aMarker);
        }

        currentAirStrike.arrow = Loader.LoadGameObject("Helpers/AirstrikeArrow_Prefab");
        currentAirStrike.arrow.transform.parent = Effects.parentObject.transform;
        Audio.PlaySFX("Interface/LevelUp");
    }

    private void InitializeOutro()
    {
        int aStrikeIndex = -1;
        foreach (AirStrikeData airstrike in airStrikes)
        {
            aStrikeIndex += 1;

            // 1. Jet fighter
            GameObject aJetFighter = Loader.LoadGameObject("Misc/MiscJetfighterAirstrike_Prefab");
            aJetFighter.transform.parent = Effects.parentObject.transform;
            airstrike.jetFighter = aJetFighter;

            // Each later strike flies 1.5 units higher, 13.5, 15 and 16.5 for the first three; the
            // jet is then moved back by half of length * 3, 60 units for length 40, startPosition
            // is replaced by that point, and the jet stays hidden until its delay ends.
            Vector3 airstrikePosition = airstrike.startPosition.SetY(13.5f + (1.5f * aStrikeIndex));
            aJetFighter.transform.position = airstrikePosition;
            aJetFighter.transform.LookAt(airstrikePosition + (airstrike.direction * 10));
            aJetFighter.transform.Translate(0, 0, -((airstrike.length * 3) * 0.5f));
            airstrike.startPosition = aJetFighter.transform.position;
            aJetFighter.SetActive(false);

            // 2. Timers
            airstrike.strikeDelay += aStrikeIndex;
        }
    }

    // UPDATE
    protected override void UpdateAction()
    {
        if (Game.state.paused)
        {
            return;
        }

        // Runs backwards because finished strikes are removed from airStrikes inside the loop.
        for (int i = airStrikes.Count - 1; i >= 0; i--)
        {
            AirStrikeData airstrike = airStrikes[i];
            airstrike.strikeDelay -= deltaTime;

            // Animation
            float aPercentageAnimation = 0;
            if (airstrike.strikeDelay <= 0)
            {
                if (!airstrike.jetFighter.activeSelf)
                {
                    airstrike.jetFighter.SetActive(true);
                }
                airstrike.strikeTimer += deltaTime;
                // The jet covers length * 3, 120 units, over timePerStrike, clamped at 1 so it
                // then stays at the far end; at 0.5 it is right over the line's start.
                aPercentageAnimation = Mathf.Min(1, airstrike.strikeTimer / airstrike.timePerStrike);
                airstrike.jetFighter.transform.position = airstrike.startPosition + ((airstrike.direction * (airstrike.length * 3)) * aPercentageAnimation);
            }

            // Markers
            bool aCheckMarkers = airstrike.markers.Count > 0 && (airstrike.strikeDelay <= 0f) && aPercentageAnimation >= 0.5f;
            // Bombing starts once the jet reaches the line's start, then one marker goes every
            // timePerBomb seconds from the start of the line onward; five markers at 0.1 seconds
            // take about half a second.
            if (aCheckMarkers)
            {
                airstrike.bombTimer += deltaTime;
                if (airstrike.bombTimer >= airstrike.timePerBomb)
                {
                    GameObject aMarker = airstrike.markers[0];
                    airstrike.markers.Remove(aMarker);
                    // Object.Destroy is deferred to the end of the frame, so the marker's position
                    // can still be read for the explosion below.
                    Object.Destroy(aMarker);
                    GameObject aExplosion = Effects.Create("Effects/Explosions/AirstrikeExplosion_PS", aMarker.transform.position);
                    // Random.Range on ints excludes the maximum, giving a roll of 0 to 45 degrees.
                    aExplosion.transform.Rotate(0, 0, Random.Range(0, 46));
                    AreaDamageScript aAreaScript = aExplosion.transform.Find("Burst_PS").gameObject.GetComponent<AreaDamageScript>();
                    // Credits damage from the explosion's Burst_PS child to the player who called
                    // the strike.
                    aAreaScript.playerScript = playerScript;
                    airstrike.bombTimer = 0;
                    Cameras.AddShake(2.5f);

                    // The last bomb ends the strike, removing its arrow and jet along with the
                    // entry.
                    if (airstrike.markers.Count == 0)
                    {
                        Object.Destroy(airstrike.arrow);
                        Object.Destroy(airstrike.jetFighter);
                        airStrikes.Remove(airstrike);
                    }
                }
            }
        }

        // Destroy
        if (airStrikes.Count == 0)
        {
            // When no line was drawn airStrikes is empty, so the first call ends the attack.
            DestroySpecialAttack();
        }
    }
}
