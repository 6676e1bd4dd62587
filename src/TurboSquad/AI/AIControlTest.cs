/*
 * On each left mouse press, casts a ray from the camera through the cursor, up to 1000 units and
 * against the ground layers only, and sends the navigation agent to the point it hits.
 */
using UnityEngine;
using UnityEngine.AI;

namespace TurboSquad.AI
{
    public class AIControlTest : MonoBehaviour
    {

        [SerializeField]
        private NavMeshAgent agent;
        [SerializeField]
        private Camera mainCamera;
        [SerializeField]
        private LayerMask groundLayer;
        void Awake()
        {

        }

        void Update()
        {
            RaycastHit _hit;
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out _hit, 1000, groundLayer))
            {
                Debug.Log("go: " + _hit.point);
                agent.SetDestination(_hit.point);
            }
        }
    }
}
