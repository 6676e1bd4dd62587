using UnityEngine;

namespace DraraVan
{
    /// <summary>A gun's muzzle; the muzzle effects are parented to MuzzleFollower, which follows it under the mech root.</summary>
    public class Muzzle : MonoBehaviour
    {
        public Transform MuzzleFollower { get; private set; }

        public void Setup(Transform mechRoot)
        {
            if (MuzzleFollower == null)
                MuzzleFollower = new GameObject(name + " Follower").transform;
            MuzzleFollower.SetParent(mechRoot, false);
            LateUpdate();
        }

        private void LateUpdate()
        {
            if (MuzzleFollower == null)
                return;
            MuzzleFollower.position = transform.position;
            MuzzleFollower.rotation = transform.rotation;
        }
    }
}
