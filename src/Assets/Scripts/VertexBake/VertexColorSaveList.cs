using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains several VertexColorSaveData for serialization.
/// </summary>
[Serializable]
public class VertexColorSaveList
{
    /// <summary>
    /// There is no initializer, so this stays null until it is assigned.
    /// </summary>
    public List<VertexColorSaveData> vertexColorSaveData;
}
