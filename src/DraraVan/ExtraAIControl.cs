using UnityEngine;
using UnityEngine.AI;

namespace DraraVan
{
    /// <summary>
    /// On an NPC root, run beside the behaviour tree (on the master only): the vehicle's thrusters burn with the agent's
    /// speed.
    /// </summary>
    public class ExtraAIControl : MonoBehaviour
    {
        private NavMeshAgent agent;
        private ThrusterParticleControl thrusters;

        private void OnEnable()
        {
            agent = GetComponent<NavMeshAgent>();
            thrusters = GetComponentInChildren<ThrusterParticleControl>();
        }

        private void Update()
        {
            float power = agent.velocity.magnitude / agent.speed;
            thrusters.SetThrusterPower(power, power);
        }
    }
}
