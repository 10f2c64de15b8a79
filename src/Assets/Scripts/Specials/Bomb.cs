/*
 * Detonates a one-shot bomb around the host object. It skips the intro, and in a single idle frame
 * it gathers every collider within `radius`, flashes the screen, plays a sound and passes through
 * outro into action. Action then damages one collider per frame, nearest first, and ends the
 * special when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : SpecialAttack
{
    private List<Collider> colliders;
    private GameObject objectToDamage;

    public float radius = 50;

    protected override void UpdateIntro()
    {
        state = States.Idle;
    }

    // Initialize
	protected override void InitializeSpecific()
	{
        playerScript.allowInput = true;
        playerScript.specialAttackAmount = 1;
	}

    protected override void UpdateIdle()
    {
        colliders = new List<Collider>(Physics.OverlapSphere(gameObject.transform.position, radius));
        // Sorting by distance from the bomb makes the damage spread outward, one object per frame.
        colliders.Sort(delegate(Collider a, Collider b)
        {
            return Vector3.Distance(transform.position, a.transform.position).CompareTo(Vector3.Distance(transform.position, b.transform.position));
        });

        InterfaceScript.instance.fade.Fade("WhiteFlash");

        Audio.PlaySFX("Explosion4");

        state = States.Outro;
        return;
    }

    protected override void UpdateOutro()
    {
        state = States.Action;
    }
    
    protected override void UpdateAction()
    {
        if (colliders.Count == 0)
        {
            DestroySpecialAttack();
        }
        else
        {
            Collider collider = colliders[0];
            colliders.RemoveAt(0);
            // A collider destroyed since the overlap test compares equal to null; its entry uses
            // up a frame without dealing damage.
            if (collider == null) return;
            objectToDamage = collider.gameObject;

            // Objects on the destructibles layer or the friendly-soldier layer are left unharmed.
            if (objectToDamage.layer == (int)Destructibles.layerDestructibles || objectToDamage.layer == (int)Soldiers.layerFriendly) return;
            Damage.Object(collider.gameObject, playerScript, 100);
        }
    }
}
