/*
 * Animates one artillery blast. On wake it spawns a dust burst and three dust trails. Each frame
 * it raises the host object and slides each trail along its own forward axis, both driven by the
 * same eased factor. When the ease completes, it hands the host and the trails to
 * DestroyOnParticlesDone components and removes only this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtilleryExplosion : MonoBehaviour
{
    public float maxHeight = 7;
    public float timeToHeight = 0.3f;
    public float trailDistance = 10;
    private float timer;
    private Vector3 sourcePosition;
    public GameObject dustBurst;
    private Dictionary<GameObject, Vector3> trails;

    void Awake()
    {
        // Replaces the inspector value. Random.Range with int arguments excludes the upper bound,
        // so the peak height is 7 to 10.
        maxHeight = 7 + UnityEngine.Random.Range(0, 4);
        sourcePosition = gameObject.transform.position;

        // Create the middle burst manually, as it needs a reference to call logic after the animation finishes.
        dustBurst = Effects.Create("Effects/Explosions/ArtilleryDustBurst_PS", gameObject.transform.position.AddY(0.5f));

        // Create the other secondaries
        trails = new Dictionary<GameObject, Vector3>();
        GameObject effect;
        float rotY = UnityEngine.Random.Range(0, 360);
        // The three trails are spaced 120 degrees apart from a random start heading. For example,
        // rotY 50 gives headings of 50, 170 and 290.
        float yDif = 120;

        for (int i = 0; i < 3; i++)
        {
            effect = Effects.Create("Effects/Explosions/ArtilleryDustTrail_PS", gameObject.transform.position);
            effect.transform.Rotate(-35, rotY + yDif * i, 0);
            // Each trail's start position is stored so that Update offsets from a fixed point
            // instead of accumulating movement each frame.
            trails[effect] = effect.transform.position;
        }
    }

    void Update()
    {
        // Clamping the timer lets t reach exactly 1, which the equality check below relies on to
        // finish.
        timer = Mathf.Min(timeToHeight, timer + Time.deltaTime);

        float t = timer / timeToHeight;
        // A sine ease-out: t = 0.5 becomes sin(π/4) ≈ 0.707, so with maxHeight 7 the blast sits
        // about 4.95 units up.
        t = Mathf.Sin(t * Mathf.PI * 0.5f);

        gameObject.transform.position = sourcePosition + new Vector3(0, maxHeight * t, 0);
        foreach (KeyValuePair<GameObject, Vector3> trail in trails)
        {
            trail.Key.transform.position = trail.Value + (trail.Key.transform.forward*trailDistance*t);
        }

        if (t == 1)
        {
            DestroyArtilleryExplosion();
        }
    }

    void DestroyArtilleryExplosion()
    {
        gameObject.AddComponent<DestroyOnParticlesDone>();
        foreach (KeyValuePair<GameObject, Vector3> trail in trails)
        {
            trail.Key.AddComponent<DestroyOnParticlesDone>();
        }
        Destroy(this);
    }
}
