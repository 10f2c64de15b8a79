/*
 * Lets the player drop up to `shells` markers on a 4-unit grid under the cursor or touch while
 * idle, then fires them one at a time during the action phase. Idle moves a preview marker to the
 * snapped cell; a click or touch release parents a new marker to the hit collider and spends a
 * shell, and the remaining count is mirrored to the player script. Action spawns an
 * ArtilleryExplosion at the oldest marker every `timePerShell` seconds. It credits that
 * explosion's damage to the player and ends the special once the marker list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtilleryStrike : SpecialAttack
{
	private float shellTimer;
	private GameObject visualMarker;
	
	public int shells = 5;
	public List<GameObject> markers = new List<GameObject>();
	public float timePerShell = 0.5f;
	/// <summary>
	/// Mask value 1 selects only the Default layer, so the raycast ignores every other layer.
	/// </summary>
	private LayerMask layerMask = 1;
	
	// Initialize
	protected override void InitializeSpecific()
	{
        visualMarker = Loader.LoadGameObject("Helpers/ArtilleryMarker_Prefab");
        visualMarker.transform.parent = Effects.parentObject.transform;
        visualMarker.GetComponent<Renderer>().material = Loader.LoadMaterial("Helpers/ArtilleryVisualMarker_Material", true);
        playerScript.specialAttackAmount = shells;
	}

    protected override void UpdateIdle()
    {
        if (Game.state.paused) return;

        timer -= deltaTime;
        // Idle ends when the base timer runs out or all shells are placed. The rest of this frame
        // still runs, so input on that frame is still handled.
        if (timer <= 0 || shells == 0)
        {
            state = States.Outro;
        }

        Vector3 mousePosition = Vector3.zero;
        if (!Game.platform.isMobile)
        {
            mousePosition = Input.mousePosition;
        }
        else
        {
            if (Input.touchCount > 0)
            {
                mousePosition = Input.touches[0].position;
            }
        }

        // A zero position means there is no pointer input (on mobile, no touch), so the frame
        // stops here. It also skips the count sync at the end.
        if (mousePosition == Vector3.zero) return;

        Ray ray = currentCamera.ScreenPointToRay(mousePosition);

        RaycastHit hit;

        bool raycast = Physics.Raycast(ray, out hit, 1000, layerMask);

        GameObject hitObject = null;

        Vector3 localHitPosition = Vector3.zero;

        // Check raycast
        if (!raycast)
        {
            visualMarker.SetActive(false);
        }
        else
        {
            visualMarker.SetActive(true);
        
            hitObject = hit.collider.gameObject;

            Vector3 localHitPoint = hitObject.transform.InverseTransformPoint(hit.point);
            // Snaps the hit point, in the hit object's local space, to the centres of 4×4 cells
            // offset by 2. For example, local x 5.3 gives (5.3-2)/4 = 0.825, which rounds to 1,
            // then ×4 + 2 = 6.
            float localX = Mathf.Round((localHitPoint.x-2) / 4) * 4;
            float localZ = Mathf.Round((localHitPoint.z-2) / 4) * 4;
            localHitPosition = new Vector3(localX+2, 0.01f, localZ+2);
            // Reparenting to the hit collider makes the local position below relative to the same
            // object the snapped coordinates were computed in.
            visualMarker.transform.parent = hit.collider.transform;
            visualMarker.transform.localPosition = localHitPosition;
        }

        bool clickDown = false;

        if (!Game.platform.isMobile)
        {
            clickDown = Input.GetMouseButtonDown(0);
        }
        else
        {
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                clickDown = true;
            }
        }
        // Get Mouse Click input
        if (shells > 0 && clickDown && raycast)
        {
            // Check if a flare already exists at the same spot
            foreach (GameObject marker in markers)
            {
                // Duplicates are detected only by local position, so an early return also skips
                // this frame's count sync.
                if (marker.transform.localPosition == localHitPosition)
                {
                    return;
                }
            }

            // Create splash and parent
            GameObject splashContainer = Loader.LoadGameObject("Helpers/ArtilleryMarker_Prefab");
            splashContainer.transform.parent = Effects.parentObject.transform;
            splashContainer.name = "ArtilleryFlare" + (markers.Count + 1);

            // The final parent is the hit object, so the marker stays on it if that object moves.
            splashContainer.transform.parent = hitObject.transform;
            // Set the local position, specifically the Y position
            splashContainer.transform.localPosition = localHitPosition;

            // Add to the list
            markers.Add(splashContainer);
            
            // Lower shell total
            shells -= 1;

            // Play SFX
            Audio.PlaySFX("Interface/ScoreCounter");
        }

        // Keeps the player's displayed count equal to the shells still unplaced.
        playerScript.specialAttackAmount = shells;
    }

    protected override void UpdateAction()
    {
        if (Game.state.paused) return;

        if (visualMarker != null)
        {
            // Removes the preview on the first action frame; after that the destroyed object
            // compares equal to null.
            Destroy(visualMarker);
        }

        shellTimer += deltaTime;
        if (markers.Count > 0 && shellTimer > timePerShell)
        {
            // Send off the first splash to detonate the area
            GameObject splashContainer = markers[0];
            markers.Remove(splashContainer);
            // Destroy is deferred until the end of the frame, so the marker's transform can still
            // be read on the next line.
            Destroy(splashContainer);
            
            GameObject explosion = Effects.Create("Effects/Explosions/ArtilleryExplosion_PS", splashContainer.transform.position);
            ArtilleryExplosion artilleryExplosion = explosion.AddComponent<ArtilleryExplosion>();
            // Hands the player script to the dust burst's damage component so the damage is
            // credited to this player.
            artilleryExplosion.dustBurst.GetComponent<AreaDamageScript>().playerScript = playerScript;

            Cameras.AddShake(3);

            // Resetting the timer makes each later shot wait again. With 0.5 s and three markers,
            // the last blast comes about 1.5 s into the action phase.
            shellTimer = 0;
        }

        // This also ends the special at once when no markers were placed.
        if (markers.Count == 0)
        {
            DestroySpecialAttack();
        }
    }
}
