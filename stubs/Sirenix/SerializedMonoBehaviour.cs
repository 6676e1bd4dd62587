// Stand-in for Odin Inspector's SerializedMonoBehaviour: a script whose dictionaries and other fields are serialized.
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
}
