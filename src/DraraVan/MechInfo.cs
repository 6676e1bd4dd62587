/*
 * Holds the per-mech battle state that other components read: player data, pilot id, HUD element,
 * vehicle definition, recent attackers, and the status and armor parts. The two computed flags use
 * the cached PhotonView to tell a locally owned human mech from an NPC that the master client
 * drives.
 */
using System.Collections.Generic;
using EnumDefine.Mech;
using Mech.Data;
using SickscoreGames.HUDNavigationSystem;
using UnityEngine;

namespace DraraVan
{
    public class MechInfo : MonoBehaviour
    {
        public BattlePlayer Data;
        public string PilotId;
        public HUDNavigationElement HUDElement;
        [HideInInspector]
        public VehicleDefinition Definition;
        [HideInInspector]
        public GameObject LastHitPlayer;
        /// <summary>
        /// Maps each mech that recently hit this one to a float value; it is created in Awake, so
        /// it is empty and not null before the first hit.
        /// </summary>
        public Dictionary<MechInfo, float> RecentlyHitPlayers;
        public Status[] MechStatus;
        public Status[] MechArmors;

        public bool IsNPC;

        public Transform SpineNode;

        public int OperatingVehicleIndex;

        /// <summary>
        /// True only on the client that owns this mech's view, and only when the mech is not an
        /// NPC.
        /// </summary>
        public bool IsMainPlayer { get { return photonView.isMine && !IsNPC; } }
        /// <summary>
        /// NPCs are run by the master client, so this is true only there.
        /// </summary>
        public bool IsControlledAI { get { return PhotonNetwork.isMasterClient && IsNPC; } }

        private PhotonView photonView;

        private void Awake()
        {
            RecentlyHitPlayers = new Dictionary<MechInfo, float>();
            photonView = GetComponent<PhotonView>();
        }
    }
}
