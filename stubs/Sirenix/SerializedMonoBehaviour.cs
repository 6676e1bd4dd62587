// Stand-in for Odin Inspector's SerializedMonoBehaviour and SerializedScriptableObject: scripts and data assets whose dictionaries and other fields are serialized.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>As a serialization callback receiver, the engine stand-in copies all its fields (dictionaries too) when cloned.</summary>
    public class SerializedMonoBehaviour : MonoBehaviour, ISerializationCallbackReceiver
    {
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
        }
    }

    /// <summary>A data asset whose dictionaries are serialized.</summary>
    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
