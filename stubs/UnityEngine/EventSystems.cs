// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem. Nothing gets selected: the host clicks buttons by name.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public GameObject currentSelectedGameObject => null;
	}
}
