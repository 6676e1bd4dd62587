// Stand-in for the engine's (Unity's) navigation agent: walks straight to its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [System.NonSerialized] bool hasPath;
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; set; }

        /// <summary>
        /// Always returns true and moves in a straight line in this stub, unlike Unity, which plans
        /// a path on the NavMesh and can return false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal void Move(float dt)
        {
            if (!hasPath || !isActiveAndEnabled || dt <= 0) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, destination, speed * dt);
            velocity = (to - from) / dt;
            transform.position = to;
            if (to == destination)
            {
                hasPath = false;
                velocity = Vector3.zero;
            }
        }
    }
}
