/*
 * Makes the player invincible for `duration` seconds of unpaused, unscaled time. It tints every
 * material that uses the named unit shader on enabled child renderers, then writes neutral values
 * back when it ends. Intro and outro are skipped, so the state goes straight from idle to action.
 * Idle shows the remaining whole seconds through specialAttackAmount.
 */
using UnityEngine;

public class Shield : SpecialAttack
{
    private MeshRenderer[] meshRenderers;

    public float duration = 10;
    public Color shieldColor = new Color(0.392f, 0f, 0.8431f);
    public float shieldPower = 0.3f;

    protected override void UpdateIntro()
    {
        state = States.Idle;
    }

    // Initialize
    protected override void InitializeSpecific()
    {
        // Grab the renderers
        meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            if (!meshRenderer.enabled) continue;

            // sharedMaterials are the material assets themselves, so the tint also shows on any
            // other renderer using the same material.
            foreach (Material material in meshRenderer.sharedMaterials)
            {
                if (material.shader.name != "Operation Desert Road/Unit") continue;
                material.SetColor("_Color", new Color(0.885f, 0.885f, 0.885f));
                material.SetColor("_RimColor", shieldColor);
                material.SetFloat("_RimPower", shieldPower);
            }
        }

        // Blinking is switched off so the shield tint is not masked while invincible.
        playerScript.SetBlink(false);
        playerScript.invincible = true;
        playerScript.allowInput = true;
    }

    protected override void UpdateIdle()
    {
        if (Game.state.paused) return;

        // Countdown and finish up
        duration -= deltaTime;
        if (duration <= 0)
        {
            state = States.Outro;
        }

        // The cast truncates, so 9.7 s shows as 9 and the final fraction of a second shows as 0.
        playerScript.specialAttackAmount = (int)duration;
    }

    protected override void UpdateOutro()
    {
        state = States.Action;
    }

    protected override void UpdateAction()
    {
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            if (!meshRenderer.enabled) continue;

            foreach (Material material in meshRenderer.sharedMaterials)
            {
                if (material.shader.name != "Operation Desert Road/Unit") continue;
                material.SetColor("_Color", Color.white);
                material.SetColor("_RimColor", Color.black);
                material.SetFloat("_RimPower", 0);
            }
        }

        // Invincibility is cleared before DestroySpecialAttack hands control back.
        playerScript.invincible = false;

        DestroySpecialAttack();
    }
}
