/*
 * Bakes sky occlusion and sun shadow into one object's vertex colors. Initialize runs lazily from
 * Start or a bake. It makes sure Ambient is set up, takes the object's own mesh instance,
 * allocates the data, ensures a MeshCollider and records the original material. Bake computes
 * intensities when enabled, turns them into colors, and AssignColors blends, blurs and writes
 * mesh.colors. SaveBake only computes intensities and returns the data. Store and Restore move the
 * object to the VertexBake layer and back, so Store must come first.
 */
using UnityEngine;

/// <summary>
/// Simple component to hold vertex color data on a per-mesh(submesh) basis
/// </summary>
public class VertexColorDataScript : MonoBehaviour
{
    public VertexColorData vertexColorData;
    public Mesh mesh;

    private MeshCollider meshCollider;
    private MeshRenderer meshRenderer;
    private Material sourceMaterial;
    private Material vertexColorMaterial;

    private bool initialized = false;
    private int sourceLayer;
    private bool firstBake = true;

    private void Start()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        if (initialized) return;

        if (!Ambient.initialized)
        {
            Ambient.Initialize();
        }

        // MeshFilter.mesh gives this object its own mesh instance, so writing colors does not
        // touch the shared asset. OnDestroy destroys that instance.
        mesh = gameObject.GetComponent<MeshFilter>().mesh;

        // The things we want to save
        vertexColorData = new VertexColorData();
        vertexColorData.Initialize(mesh);

        meshCollider = gameObject.GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }

        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        sourceMaterial = meshRenderer.sharedMaterial;

        initialized = true;
    }

    public void Store()
    {
        sourceLayer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("VertexBake");
    }

    public void Restore()
    {
        // Without a prior Store, sourceLayer is 0, so this would put the object on layer 0.
        gameObject.layer = sourceLayer;
    }

    public void Bake(VertexBakeData aVertexBakeData)
    {
        if (!initialized)
        {
            Initialize();
        }

        // Get intensity of skylight
        if (aVertexBakeData.bakeAO)
        {
            // When AO is off, the previous intensities stay; on a first bake they are all 1, so
            // the skylight color is used unchanged.
            mesh.GetSkyLightIntensity(vertexColorData.skyIntensity, transform, aVertexBakeData.samples);
        }

        // Make skylight colors
        CreateSkyLightColors(aVertexBakeData.skyColor);
        
        // Get intensity of shadow
        if (aVertexBakeData.bakeShadows)
        {
            // Shadow intensity is measured along the current ambient sun's forward direction.
            mesh.GetShadowIntensity(vertexColorData.shadowIntensity, transform, Ambient.currentAmbientData.sun.transform.forward);
        }
        
        // Make shadow colors
        CreateShadowColors(aVertexBakeData.shadowColor);

        // Finalize
        AssignColors(aVertexBakeData);
    }

    public VertexColorData SaveBake(VertexBakeData aVertexBakeData)
    {
        if (!initialized)
        {
            Initialize();
        }

        // Get intensity of skylight
        mesh.GetSkyLightIntensity(vertexColorData.skyIntensity, transform, aVertexBakeData.samples);

        // Get intensity of shadow
        mesh.GetShadowIntensity(vertexColorData.shadowIntensity, transform, Ambient.currentAmbientData.sun.transform.forward);

        return vertexColorData;
    }
    
    public void CreateSkyLightColors(Color aSkyLightColor)
    {
        int vertexCount = vertexColorData.skyIntensity.Length;
        for (int i = 0; i < vertexCount; i++ )
        {
            // Color times float scales all four channels, alpha included. For example, sky (1,
            // 0.9, 0.8, 1) at intensity 0.5 gives (0.5, 0.45, 0.4, 0.5).
            vertexColorData.skyLightColors[i] = aSkyLightColor * vertexColorData.skyIntensity[i];
        }
    }

    public void CreateShadowColors(Color aShadowColor)
    {
        int vertexCount = vertexColorData.shadowIntensity.Length;
        Color shadowBase = Color.white - aShadowColor;
        for (int i = 0; i < vertexCount; i++)
        {
            // Blends from the shadow color at intensity 0 to white at intensity 1. With shadow
            // (0,0,0,1), intensity 0.25 gives (0.25, 0.25, 0.25, 1).
            vertexColorData.shadowColors[i] = aShadowColor + (shadowBase * vertexColorData.shadowIntensity[i]);
        }
    }

    public void AssignColors(VertexBakeData aVertexBakeData)
    {
        // Set the correct shader material
        if (firstBake) {
            // The vertex-color material is derived from the material captured at Initialize and is
            // swapped in only once per component.
            meshRenderer.sharedMaterial = Ambient.currentAmbientData.GetVCMaterial(sourceMaterial);
            firstBake = false;
        }

        Color applyOverlayBase;
        int vertexCount = vertexColorData.shadowIntensity.Length;
        Color[] finalColors = new Color[vertexCount];
        // Apply the two sets of data to create a final set of colors for the vertices
        for (int i = 0; i < vertexCount; i++)
        {
            switch (aVertexBakeData.blendMode)
            {
                case VertexBakeData.BlendModes.Multiply:
                    // Multiply darkens: 0.8 sky × 0.5 shadow gives 0.4 per channel.
                    finalColors[i] = vertexColorData.skyLightColors[i] * vertexColorData.shadowColors[i];
                    break;
                case VertexBakeData.BlendModes.Screen:
                    // Screen lightens: 1 - (1-0.8)(1-0.5) gives 0.9.
                    finalColors[i] = Color.white - (Color.white - vertexColorData.skyLightColors[i]) * (Color.white - vertexColorData.shadowColors[i]);
                    break;
                case VertexBakeData.BlendModes.Overlay:
                    applyOverlayBase = Color.white * 2;
                    // Overlay picks by skylight brightness. Below 0.5 it uses 2ab, so 0.3 and 0.5
                    // give 0.3. Otherwise it uses 1 - 2(1-a)(1-b), so 0.8 and 0.5 give 0.8.
                    finalColors[i] = vertexColorData.skyLightColors[i].grayscale < 0.5 ? applyOverlayBase * vertexColorData.skyLightColors[i] * vertexColorData.shadowColors[i] : Color.white - (applyOverlayBase * (Color.white - vertexColorData.skyLightColors[i])) * (Color.white - vertexColorData.shadowColors[i]);
                    break;
            }
        }

        // Create a lookup from the mesh
        var adjacentLookUp = VertexBake.GetAdjacentLookUp(mesh);

        // Blur the pixels
        for (int i = 0; i < aVertexBakeData.blurIterations; i++)
        {
            // Each pass applies blurAmount again, so more iterations spread the colors further
            // across neighbouring vertices.
            mesh.BlurVertexColors(finalColors, adjacentLookUp, aVertexBakeData.blurAmount);
        }

        // Set the final colors
        mesh.colors = finalColors;
    }

    private void OnDestroy()
    {
        vertexColorData.Dispose();
        // The mesh is destroyed only once Initialize has taken this object's own instance.
        if (initialized) Destroy(mesh);
    }
}
