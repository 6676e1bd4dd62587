using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace Mech.Data
{
    /// <summary>
    /// A part from the data (Id, footprint, stats), with the state of the player's copy (PlayerPartId, Level, where
    /// it is equipped). Armour parts are plain EquippableAttachments.
    /// </summary>
    public class EquippableAttachment
    {
        public int Id;
        public string Name;
        public string Model;
        public string GridStyle;
        public int Level = 1;
        public int Tier;
        public int PlayerPartId;
        /// <summary>The cells the part covers, relative to the cell it is equipped at.</summary>
        public GridAxis[] Grids = { new GridAxis(0, 0) };
        public EquipSide EquippedSide { get; set; }
        public GridAxis EquippedGrid { get; set; } = TurboSquad.Constants.Attachment.UnequipAxis;
        public FormulaValue MaxArmor = new FormulaValue();
        public Enhancement VehicleEnhancement;

        [JsonIgnore] public EnhancedProperty EnhancedProperty { get; private set; } = new EnhancedProperty();
        [JsonIgnore] public GameObject Prefab { get; set; }
        [JsonIgnore] public MechVehicle Vehicle { get; set; }

        /// <summary>Works out the stats at the current level, after the data or the player's state is read.</summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context) => CalculateStats();

        public virtual void CalculateStats()
        {
            MaxArmor.Calculate(Level);
            ResetEnhancedProperty();
        }

        /// <summary>Final stats back to the part's own, before the bonuses of its neighbours are added.</summary>
        public virtual void ResetEnhancedProperty()
        {
            EnhancedProperty = new EnhancedProperty { MaxArmor = new PropertyValue(MaxArmor.Value) };
        }
    }
}
