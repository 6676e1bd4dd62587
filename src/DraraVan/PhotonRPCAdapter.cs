using Mech.Data;
using UnityEngine;

namespace DraraVan
{
    /// <summary>On the mech root: the receiver of the RPCs sent to the mech (Fire, CastSkill, ApplyStatus; issues 9 and 10).</summary>
    public class PhotonRPCAdapter : Photon.MonoBehaviour
    {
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
