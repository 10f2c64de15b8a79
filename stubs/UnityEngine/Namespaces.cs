// Stand-in for the Unity engine: the namespaces UnityEngine.Playables and UnityEngine.SocialPlatforms, which the scripts name in `using` but take nothing from.
namespace UnityEngine.Playables
{
	internal static class Placeholder { }
}

namespace UnityEngine.SocialPlatforms
{
	internal static class Placeholder { }
}
