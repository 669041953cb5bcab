// Stand-in for Odin (Sirenix), an inspector and serialization plug-in that is not served: only the
// base class and the attribute that the project names.
using System;

namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : UnityEngine.ScriptableObject
    {
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
