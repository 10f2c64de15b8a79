/*
 * Holds serializable settings for a map's vertex bake. Sky and shadow colors are stored as float
 * arrays and exposed as Color properties that convert on each access. samples and
 * currentSampleReference are not serialized, so samples must be filled before a bake that reads
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains data used to recreate ambient lighting for a map
/// </summary>
[System.Serializable]
public class VertexBakeData
{
    public enum SkyTypes { Dome, Sphere }
    public enum BlendModes { Multiply, Screen, Overlay }

    public SkyTypes skyType;

    public string name = "DefaultAmbient";
    public bool bakeAO = true;
    public int sampleLevel = 2;
    [System.NonSerialized]
    public List<Vector3> samples;
    [System.NonSerialized]
    public string currentSampleReference = string.Empty;

    public BlendModes blendMode;
    [SerializeField]
    private float[] SkyColor = new float[]{1, 1, 1, 1};
    /// <summary>
    /// Color is a struct, so changing a channel on the returned value does not persist; the whole
    /// color must be assigned back.
    /// </summary>
    public Color skyColor
    {
        get { return SkyColor.ToColor(); }
        set { SkyColor = value.ToArray(); }
    }

    public bool bakeShadows = true;
    [SerializeField]
    private float[] ShadowColor = new float[]{0, 0, 0, 1};
    public Color shadowColor
    {
        get { return ShadowColor.ToColor(); }
        set { ShadowColor = value.ToArray(); }
    }

    public float blurAmount = 1;
    /// <summary>
    /// A value of 0 skips blurring entirely.
    /// </summary>
    public int blurIterations;
}
