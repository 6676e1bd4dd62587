/*
 * Status subtype that adds a reference to a skill shield object.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace DraraVan
{
    public class MechShield : Status
    {
        public GameObject SkillShield;
    }
}
