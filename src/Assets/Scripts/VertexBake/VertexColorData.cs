/*
 * Holds baked lighting per vertex. Only the intensity arrays are serialized; the color arrays and
 * the adjacency lookup are not, so they must be rebuilt after loading. Initialize sizes all four
 * arrays to the mesh's vertex count, and Dispose drops every reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains all color and lighting data that is baked into a mesh's vertex colors
/// </summary>
[Serializable]
public class VertexColorData : IDisposable
{
    [HideInInspector]
    public float[] skyIntensity;

    [NonSerialized]
    [HideInInspector]
    public Color[] skyLightColors;

    [HideInInspector]
    public float[] shadowIntensity;

    [NonSerialized]
    [HideInInspector]
    public Color[] shadowColors;

    [NonSerialized]
    [HideInInspector]
    public Dictionary<int, List<int>> adjacentlookUp;

    public void Initialize(Mesh aMesh)
    {
        int vertexCount = aMesh.vertexCount;

        skyIntensity = new float[vertexCount];
        shadowIntensity = new float[vertexCount];
        skyLightColors = new Color[vertexCount];
        shadowColors = new Color[vertexCount];

        for (int i = 0; i < vertexCount; i++)
        {
            // These defaults mean full sky light and no shadow, so the colors stay neutral until a
            // bake overwrites them.
            skyIntensity[i] = shadowIntensity[i] = 1;
            skyLightColors[i] = shadowColors[i] = Color.white;
        }
    }

    public void Dispose()
    {
        skyIntensity = null;
        skyLightColors = null;
        shadowIntensity = null;
        shadowColors = null;
        adjacentlookUp = null;
    }
}

/// <summary>
/// Pairs a bake result with a name and a position stored as floats for serialization.
/// </summary>
[Serializable]
public class VertexColorSaveData
{
    public string name;
    public float[] position;
    public VertexColorData vertexColorData;
}
