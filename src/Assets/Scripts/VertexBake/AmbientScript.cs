using UnityEngine;

/// <summary>
/// On _Ambient: shows the current VertexBakeData in the inspector and runs the bake (by Invoke).
/// </summary>
public class AmbientScript : MonoBehaviour
{
	public static AmbientScript instance { get; private set; }

	[ReadOnly] public VertexBakeData vertexBakeData;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// VertexBake.Set calls this by name through Invoke; renaming it breaks that call.
	/// </summary>
	public void Bake()
	{
		VertexBake.Bake();
	}
}
