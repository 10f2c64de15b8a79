/*
 * Drops friendly soldiers during idle, one every `timePerSoldier` seconds, until `troops` or the
 * base timer runs out. Each soldier is launched in a random direction, and intro and outro are
 * skipped. With 8 troops at 0.15 s, the last spawns about 1.2 s in, well within the default 5 s
 * timer.
 */
using UnityEngine;

public class Troops : SpecialAttack
{
    private float soldierTimer;

    public int troops = 8;
    public float timePerSoldier = 0.15f;
	protected override void UpdateIntro()
	{
        state = States.Idle;
	}
	
	// Initialize
	protected override void InitializeSpecific()
	{
        playerScript.allowInput = true;
        playerScript.specialAttackAmount = troops;
	}

    protected override void UpdateIdle()
    {
        timer -= deltaTime;
        if (timer <= 0 || troops == 0)
        {
            state = States.Outro;
        }

        soldierTimer += deltaTime;
        if (troops > 0 && soldierTimer >= timePerSoldier)
        {
            // Resetting to zero discards any overshoot, so the spacing is at least timePerSoldier
            // and slightly more on uneven frames.
            soldierTimer = 0;

            Vector3 randomDirection = UnityEngine.Random.insideUnitSphere.AbsY();

            // Alternates the spawn side: an even remaining count offsets by +1 on x and an odd
            // count by -1.
            float sideOffsetDir = (troops % 2 == 0 ? 1 : -1);
            SoldierScript soldier = Soldiers.Create(gameObject.transform.position + new Vector3(sideOffsetDir, 2.25f, 0), Soldiers.Types.Friendly);
            if (soldier != null)
            {
                soldier.Initialize();
                soldier.Jump(randomDirection * 10, 1.5f);
            }

            // A troop is used up even when Create returns null.
            troops -= 1;
        }

        playerScript.specialAttackAmount = troops;
    }

    protected override void UpdateOutro()
    {
        state = States.Action;
    }
}
