/*
 * Holds the current vertex-bake settings as static state and pushes them to every
 * VertexColorDataScript in the scene. Set either schedules a full bake on the ambient script
 * instance or, when bake is false, rebuilds sky and shadow colors and assigns them straight away.
 * Bake walks all scripts in three passes (Store, Bake with the current settings, then Restore),
 * caching sky sample directions from a prefab mesh when AO is enabled. Per-mesh adjacency tables
 * are cached by mesh name and dropped after each bake and on each Set. Vertex color intensities
 * can be saved to a file and reloaded, matched by object name and position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class VertexBake
{
    public static GameObject parentObject;
    private static AmbientScript ambientScript;
    /// <summary>
    /// Keyed by mesh name, so two different meshes that share a name share one table.
    /// </summary>
    private static Dictionary<string, Dictionary<int, List<int>>> storedAdjacentLookups;

    /// <summary>
    /// When true, Set runs a full bake instead of only recoloring from the intensities already
    /// stored.
    /// </summary>
    public static bool bake = false;
    public static bool initialized = false;

    public static VertexBakeData currentVertexBakeData = null;

    /// <summary>
    /// Ambient must be initialized first because ambientScript is read from it; Set calls this
    /// lazily on first use.
    /// </summary>
    public static void Initialize()
    {
        if (!Ambient.initialized)
        {
            Ambient.Initialize();
        }

        ambientScript = Ambient.ambientScript;
        storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>();

        initialized = true;
        Debug.Log("[VertexBake] Available...");
    }

    /// <summary>
    /// The new settings carry only a name, and Set makes them current right away.
    /// </summary>
    public static VertexBakeData New(string aVertexBakeName)
    {
        var vertexBakeData = new VertexBakeData();
        vertexBakeData.name = aVertexBakeName;

        Set(vertexBakeData);

        return vertexBakeData;
    }

    public static void Set(string aVertexBakeDataString)
    {
        Set(Load(aVertexBakeDataString));
    }

    public static void Set(VertexBakeData aVertexBakeData)
    {
        if (!initialized)
        {
            Initialize();
        }

        currentVertexBakeData = aVertexBakeData;
        ambientScript.vertexBakeData = currentVertexBakeData;
        // Dropping the cache makes the next bake rebuild adjacency tables.
        storedAdjacentLookups = null;

        if (bake)
        {
            // Invoke defers Bake by 0.01 seconds rather than running it inside Set.
            AmbientScript.instance.Invoke("Bake", 1f / 100.0f);
        }
        else
        {
            // Both color sets are rebuilt from the current settings before AssignColors runs.
            UpdateSkyColor();
            UpdateShadowColor();
            AssignColors();
        }
    }

    /// <summary>
    /// Reads JSON from Resources at Data/VertexBake/&lt;name&gt;; if no asset exists there, asset
    /// is null and reading its text throws.
    /// </summary>
    private static VertexBakeData Load(string aVertexBakeName)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/VertexBake/" + aVertexBakeName);
        return JsonUtility.FromJson<VertexBakeData>(asset.text);
    }

    private static void StoreSamples()
    {
        // Key format is "Sky", then skyType, then sampleLevel; if skyType prints as X and
        // sampleLevel is 3, the key is "SkyX3". The key names both the prefab child to read and
        // the sample set now cached.
        string currentSampleReference = "Sky" + currentVertexBakeData.skyType.ToString() + currentVertexBakeData.sampleLevel.ToString();

        // Samples already match this sky type and level, so the mesh is not reread.
        if (currentVertexBakeData.currentSampleReference == currentSampleReference) return;

        var parent = Resources.Load<GameObject>("3D/Misc/VCSkyObjects");
        Mesh currentMesh = null;

        // Takes the first direct child whose name matches exactly; with no match, currentMesh
        // stays null and reading its vertices throws.
        foreach (Transform child in parent.transform)
        {
            if (child.name == currentSampleReference)
            {
                currentMesh = child.GetComponent<MeshFilter>().sharedMesh;
                break;
            }
        }

        currentVertexBakeData.samples = new List<Vector3>();
        Vector3[] meshVertices = currentMesh.vertices;

        for (int i = 0; i < meshVertices.Length; i++)
        {
            // Normalizing turns each vertex into a unit direction, so the sample mesh's size has
            // no effect.
            currentVertexBakeData.samples.Add(meshVertices[i].normalized);
        }

        currentVertexBakeData.currentSampleReference = currentSampleReference;
    }
    public static void Bake()
    {
        float t = 0.0f, t_total = 0.0f;
        t = t_total = Time.realtimeSinceStartup;

        Debug.Log("[VertexBake] Starting Bake().");

        // A fresh cache keeps tables from earlier bakes out of this one.
        storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>();

        // Create Samples
        if (currentVertexBakeData.bakeAO)
        {
            // Preload vc samples
            StoreSamples();
        }

        // The same array feeds all three passes, so every script that is stored is also baked and
        // restored.
        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;

        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.Store();
        }

        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.Bake(currentVertexBakeData);
        }

        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.Restore();
        }


        // Clearing the cache frees the tables once the bake is done.
        storedAdjacentLookups = null;

        t_total = Time.realtimeSinceStartup - t;

        Debug.Log("[VertexBake] Total time for bake: <color=red>" + t_total.ToString() + "s.</color>");
    }

    /// <summary>
    /// Each entry holds the object's name, world position and its vertexColorData object.
    /// </summary>
    public static void SaveVertexColors(string aFullPath)
    {
        var vertexColors = new VertexColorSaveList();

        vertexColors.vertexColorSaveData = new List<VertexColorSaveData>();

        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;
        VertexColorSaveData vertexColorSaveData;
        foreach (VertexColorDataScript go in gos)
        {
            vcd = go;
            vertexColorSaveData = new VertexColorSaveData();
            vertexColorSaveData.name = vcd.gameObject.name;
            vertexColorSaveData.position = vcd.transform.position.ToArray();
            vertexColorSaveData.vertexColorData = vcd.vertexColorData;
            vertexColors.vertexColorSaveData.Add(vertexColorSaveData);
        }
        Utils.Save(aFullPath, vertexColors);
    }
    /// <summary>
    /// Only sky and shadow intensities are copied; colors are then rebuilt from
    /// currentVertexBakeData, which must already be set. Positions are compared with Vector3
    /// equality, which Unity treats as approximate, and if several saved entries match one object,
    /// each of them is applied in turn.
    /// </summary>
    public static void LoadVertexColors(string aFullPath)
    {
        var vertexColors = Utils.Load<VertexColorSaveList>(aFullPath);

        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;
        foreach (VertexColorDataScript go in gos)
        {
            vcd = go;
            foreach (VertexColorSaveData vertexColorSaveData in vertexColors.vertexColorSaveData)
            {
                if (vertexColorSaveData.name == vcd.gameObject.name && vcd.transform.position == vertexColorSaveData.position.ToVector3())
                {
                    vcd.Initialize();
                    vcd.vertexColorData.skyIntensity = vertexColorSaveData.vertexColorData.skyIntensity;
                    vcd.vertexColorData.shadowIntensity = vertexColorSaveData.vertexColorData.shadowIntensity;
                    vcd.CreateSkyLightColors(currentVertexBakeData.skyColor);
                    vcd.CreateShadowColors(currentVertexBakeData.shadowColor);
                    vcd.AssignColors(currentVertexBakeData);
                }
            }
        }
    }

    public static void UpdateSkyColor()
    {
        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;
        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.CreateSkyLightColors(currentVertexBakeData.skyColor);
        }
    }

    public static void UpdateShadowColor()
    {
        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;
        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.CreateShadowColors(currentVertexBakeData.shadowColor);
        }
    }

    public static void AssignColors()
    {
        UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcd;
        foreach (var go in gos)
        {
            vcd = (VertexColorDataScript)go;
            vcd.AssignColors(currentVertexBakeData);
        }
    }
    /// <summary>
    /// Returns the cached table for this mesh name, or builds one with BuildAdjacentVerticesTable
    /// on first request; the cache is recreated if it was cleared.
    /// </summary>
    public static Dictionary<int, List<int>> GetAdjacentLookUp(Mesh aMesh)
    {
        if (storedAdjacentLookups == null)
        {
            storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>();
        }

        if (storedAdjacentLookups.ContainsKey(aMesh.name))
        {
            return storedAdjacentLookups[aMesh.name];
        }

        Dictionary<int, List<int>> vertexLookup = aMesh.BuildAdjacentVerticesTable();
        storedAdjacentLookups[aMesh.name] = vertexLookup;

        return vertexLookup;
    }
}
