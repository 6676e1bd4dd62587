// Stand-in for the engine's (Unity's) native collections and batched raycasts, which the scripts only declare.
namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        public int Length => 0;
    }
}

namespace UnityEngine
{
    public struct RaycastCommand
    {
        public Vector3 from;
        public Vector3 direction;
        public float distance;
    }
}
