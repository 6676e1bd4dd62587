namespace DraraVan
{
    /// <summary>On the mech root: the receiver of the RPCs sent to the mech (Fire, CastSkill, ApplyStatus).</summary>
    public class PhotonRPCAdapter : Photon.MonoBehaviour
    {
        /// <summary>Sent by the master for every hit: lowers the status's hit points and shows the damage there.</summary>
        [PunRPC]
        public void ApplyStatus(int statusIndex, int attackerViewID, int damage)
        {
            Status status = GetComponent<MechInfo>().MechStatus[statusIndex];
            status.HitPoint.Value -= damage;

            if (DamageTextGenerator.Instance != null)
            {
                DamageTextGenerator.DamageTarget damageTarget = status is SpaceEntityStatus
                    ? DamageTextGenerator.DamageTarget.SpaceEntity
                    : DamageTextGenerator.DamageTarget.AttachmentOrExo;
                DamageTextGenerator.Instance.Spawn(damage, status.transform.position, (int)damageTarget);
            }
        }

        [PunRPC]
        public void CastSkill(double castTime)
        {
            transform.Find("Mech Control/Skill").GetComponent<ExobotSkillControl>().RemoteCastSkill(castTime);
        }
    }
}
