/*
 * Builds a mech's parts for battle in the Setup coroutine, which is reached through the static
 * Instance. Setup clones every equipped attachment from AttachmentPool and gives each clone the
 * pool's materials, a Status, a hit-point presenter and a Targetable. It hangs each part on
 * MechArmsSetup by side and gathers the weapons for the front, left and right sides. Once all
 * parts exist, it computes the mech's grids and enhancements, totals the armor hit points and
 * hands each side's guns to ExobotGunControl. materialPool lives as long as the component and is
 * shared by every Setup call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI.Battle.Presenters;
using DraraVan;
using Mech.Data;

namespace TurboSquad
{
    public class MechBuilder : MonoBehaviour
    {
        public static MechBuilder Instance;
        #region MonoBehaviour
        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }
        #endregion

        Dictionary<string, Material> materialPool = new Dictionary<string, Material>();
        public IEnumerator Setup (PlayerMech mech, MechArmsSetup armsSetup, ExobotGunControl gunControl, int team, MechInfo mechInfo, List<Status> statusCollection)
        {
            // Only the main player's weapons are registered in WeaponTypeGenerator, so its list is
            // cleared before this mech's weapons are added.
            if(mechInfo.IsMainPlayer)
            {
                WeaponTypeGenerator.Instance.ClearTypes();
            }

            List<Firearm> leftGuns = new List<Firearm>(), rightGuns = new List<Firearm>(), frontGuns = new List<Firearm>();
            List<WeaponAttachment> leftGunsAttachments = new List<WeaponAttachment>(), rightGunAttachments = new List<WeaponAttachment>(), frontGunsAttachments = new List<WeaponAttachment>();
            
            foreach (var sideAttach in mech.EquippedAttachments)
            {
                var attachCount = sideAttach.Value.Count;
                for(var i = 0;i < attachCount; i++)
                {
                    #region Pool logic

                    // Both the clone and the material source are looked up by the attachment's
                    // Model key, and a missing key throws KeyNotFoundException.
                    GameObject part = GameObject.Instantiate<GameObject>
                        (AttachmentPool.Instance.Pool[sideAttach.Value[i].Model]);
                    AssignOriginalMaterial(AttachmentPool.Instance.Pool[sideAttach.Value[i].Model], part);
                    part.SetActive(true);

                    // Waits one frame per part, so setup spans as many frames as there are
                    // attachments.
                    yield return null;
                    // The name is the part's index within its side, so parts on different sides
                    // can share a name.
                    part.name = i.ToString();

                    sideAttach.Value[i].Prefab = part;
                    sideAttach.Value[i].Vehicle = mech.Vehicle;

                    var partStatus = part.AddComponent<Status>();
                    // Index is the position this Status takes in statusCollection, so Index and
                    // list position match as long as entries are only appended.
                    partStatus.Index = statusCollection.Count;
                    partStatus.Owner = mechInfo.gameObject;
                    statusCollection.Add(partStatus);

                    var attachPresenter = part.AddComponent<AttachmentHitPointPresenter>();
                    attachPresenter.Paramters.Attachment = sideAttach.Value[i];
                    attachPresenter.Paramters.Mech = mech;
                    attachPresenter.Paramters.SkillHandler = mechInfo.transform.Find("Mech Control/Skill").GetComponent<ExobotSkillControl>();
                    attachPresenter.Paramters.HUD = part.GetComponent<AttachmentHitpointHUD>();
                    // Other mechs get no hit-point HUD: it is removed and the reference is
                    // cleared.
                    if(!mechInfo.IsMainPlayer)
                    {
                        attachPresenter.Paramters.HUD.RemoveHUD();
                        attachPresenter.Paramters.HUD = null;
                    }

                    var targetable = part.AddComponent<Targetable>();
                    targetable.Team = team;
                    #endregion

                    #region Attach logic
                    // Back parts are only positioned. A weapon there is not added to any gun list,
                    // so gunControl receives only front, left and right guns.
                    switch(sideAttach.Key)
                    {
                        case EquipSide.Front:
                            armsSetup.AttachToFront(part.transform, sideAttach.Value[i].EquippedGrid);
                            if(sideAttach.Value[i] is WeaponAttachment)
                            {
                                this.AddToWeaponCollection(part, (WeaponAttachment)sideAttach.Value[i], mechInfo, ref frontGuns, ref frontGunsAttachments);
                            }
                            break;
                        case EquipSide.Back:
                            armsSetup.AttachToBack(part.transform, sideAttach.Value[i].EquippedGrid);
                            break;
                        //將零件配置在機械手臂上的地方
                        case EquipSide.Left:
                            // The Left grid's first dimension is passed as the width that
                            // AttachToLeft measures X back from.
                            armsSetup.AttachToLeft(part.transform, sideAttach.Value[i].EquippedGrid, mech.Vehicle.EquippableGrids[EquipSide.Left].GetLength(0));
                            if (sideAttach.Value[i] is WeaponAttachment)
                            {
                                this.AddToWeaponCollection(part, (WeaponAttachment)sideAttach.Value[i], mechInfo, ref leftGuns, ref leftGunsAttachments);
                            }
                            break;
                        case EquipSide.Right:
                            armsSetup.AttachToRight(part.transform, sideAttach.Value[i].EquippedGrid);
                            if (sideAttach.Value[i] is WeaponAttachment)
                            {
                                this.AddToWeaponCollection(part, (WeaponAttachment)sideAttach.Value[i], mechInfo, ref rightGuns, ref rightGunAttachments);
                            }
                            break;
                    }
                    #endregion
                }
            }

            //計算當前的四邊對應強化道具
            mech.CalculateFullMapGrids();
            CalEnhancements(mech);

            //計算生命值和護盾值
            var pstatus = mechInfo.GetComponent<SpaceEntityStatus>();
            // This second pass reads the Prefab of every attachment, which the first loop sets,
            // and it runs after the enhancement calculation.
            List<Status> mstatus = new List<Status>();
            foreach (KeyValuePair<EquipSide, List<EquippableAttachment>> attach in mech.EquippedAttachments)
            {
                int attachCount = attach.Value.Count;
                for (int i = 0; i < attachCount; i++)
                {
                    Status status = attach.Value[i].Prefab.GetComponent<Status>();
                    // Every part starts at full health.
                    status.HitPoint.Value = status.MaxHitPoint;

                    // Parts that are neither weapons nor enhancers count as armor: their max hit
                    // points add to the mech's armor shield total and they join MechArmors.
                    // Weapons and enhancers instead add their enhanced MaxArmor truncated to an
                    // int, so 12.7 adds 12.
                    if (!(attach.Value[i] is WeaponAttachment) && !(attach.Value[i] is AttachmentEnhancer))
                    {
                        pstatus.ArmorShieldMaxHitPoints += status.MaxHitPoint;
                        mstatus.Add(status);
                    }
                    else
                    {
                        mech.Vehicle.MaxArmor.Value += (int)attach.Value[i].EnhancedProperty.MaxArmor.FinalValue;
                    }
                }
            }

            mechInfo.MechArmors = mstatus.ToArray();
            // Called only after the totals above are summed.
            pstatus.InitialArmorShieldHitPoints();

            //加載槍械到三個方位
            gunControl.SetSideGuns(leftGuns, leftGunsAttachments, EquipSide.Left);
            gunControl.SetSideGuns(rightGuns, rightGunAttachments, EquipSide.Right);
            gunControl.SetSideGuns(frontGuns, frontGunsAttachments, EquipSide.Front);
        }

        void CalEnhancements(PlayerMech mech)
        {
            //Calculate front, back, left and right part of mech.
            mech.CalculateEnhancements(EquipSide.Front);
            mech.CalculateEnhancements(EquipSide.Back);
            mech.CalculateEnhancements(EquipSide.Left);
            mech.CalculateEnhancements(EquipSide.Right);
        }

        //添加武器
        void AddToWeaponCollection(GameObject instance, WeaponAttachment weapon, MechInfo mechInfo, ref List<Firearm> guns, ref List<WeaponAttachment> gunAttachments)
        {
            // Expects the clone to carry a Firearm, and sets that Firearm's owner to the mech's
            // transform.
            Firearm g = instance.GetComponent<Firearm>();
            g.Owner = mechInfo.transform;

            //註冊武器顏色介面到屬性面板
            if (mechInfo.IsMainPlayer)
                g.HUDStatusHandler = WeaponTypeGenerator.Instance.AddWeapon(weapon.Model, g, weapon);

            //註冊槍實例
            guns.Add(g);
            gunAttachments.Add(weapon);
        }
        /// <summary>
        /// 組裝完零件時，手動給零件原來材質
        /// </summary>
        /// <param name="from">零件原始物件</param>
        /// <param name="to">組裝物件</param>
        public void AssignOriginalMaterial(GameObject from, GameObject to)
        {
            // The instance is a clone of the source, so both renderer arrays list matching
            // renderers in the same order and index i pairs them.
            Renderer[] partRenderer = from.GetComponentsInChildren<Renderer>();
            Renderer[] instanceRenderers = to.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < partRenderer.Length; ++i)
            {
                // Renderer.sharedMaterials returns a copy of the array without copying the
                // materials themselves, so the array is assigned back after editing.
                Material[] materials = instanceRenderers[i].sharedMaterials;
                Material[] materialSource = partRenderer[i].sharedMaterials;

                for (int j = 0; j < materialSource.Length; ++j)
                {
                    // Materials are pooled by name: the first material seen with a given name is
                    // reused for every later part whose source material has that name.
                    if (!materialPool.ContainsKey(materialSource[j].name))
                    {
                        materialPool.Add(materialSource[j].name, materialSource[j]);
                    }

                    materials[j] = materialPool[materialSource[j].name];
                }
                instanceRenderers[i].sharedMaterials = materials;
            }
        }
    }
}
