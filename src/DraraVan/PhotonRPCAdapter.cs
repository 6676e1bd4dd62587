using Mech.Data;
using UnityEngine;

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

        /// <summary>
        /// A gun's shot on every client: the sender's aim and target, and its random seed so the spread matches; the
        /// bullet starts as much further along as the message took.
        /// </summary>
        [PunRPC]
        public void Fire(float deltaTime, EquipSide side, int gunIndex, Quaternion weaponRot, Vector3 aimPos, Vector3 aimVec, Vector3 camForward, Vector3 camPos,
            Vector3 camStartPosForRaycast, bool isOnTarget, int targetViewID, double sendTime, int randomSeed)
        {
            ExobotGunControl gunControl = GetComponentInChildren<ExobotGunControl>();
            gunControl.Aim.Position = aimPos;
            gunControl.Aim.Vector = aimVec;
            gunControl.Aim.CameraForward = camForward;
            gunControl.Aim.CameraPosition = camPos;
            gunControl.Aim.CameraStartPositionForRaycast = camStartPosForRaycast;
            gunControl.Aim.IsOnTarget = isOnTarget;
            PhotonView target = PhotonView.Find(targetViewID);
            transform.Find("Mech Control/Aim").GetComponent<ExobotAimControl>().ForceSetTarget(target != null ? target.transform : null);
            Random.InitState(randomSeed);
            gunControl.RemoteFire(deltaTime + (float)(PhotonNetwork.time - sendTime), side, gunIndex, weaponRot);
        }
    }
}
