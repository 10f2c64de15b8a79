using UnityEngine;

// Shows a field greyed out in the inspector.
public class ReadOnlyAttribute : PropertyAttribute
{
}
