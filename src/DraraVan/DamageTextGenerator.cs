using UnityEngine;

namespace DraraVan
{
    /// <summary>Pops up the damage dealt where a hit landed (issue 10's).</summary>
    public abstract class DamageTextGenerator : MonoBehaviour
    {
        public enum DamageTarget
        {
            SpaceEntity,
            AttachmentOrExo
        }

        public static DamageTextGenerator Instance;

        public abstract void Spawn(int damage, Vector3 pos, int damageTarget);
    }
}
