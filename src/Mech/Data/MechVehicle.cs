/*
 * A vehicle read from JSON. Once it is deserialized, its formula stats are worked out for the
 * current Level and the enhanced property is rebuilt from them. After Level changes,
 * CalculateStats has to run again. ResetEnhancedProperty drops any bonuses that PlayerMech added.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Mech.Data
{
    /// <summary>A vehicle from the data, with the state of the player's copy (PlayerPartId, Level).</summary>
    public class MechVehicle
    {
        public int Id;
        public string Name;
        public int Level = 1;
        public int MaxLevel = 1;
        public string Model;
        public int PlayerPartId;
        public FormulaValue MaxArmor = new FormulaValue();
        public FormulaValue Speed = new FormulaValue();
        public FormulaValue MaxSpeed = new FormulaValue();
        public VehicleSkill VehicleSkill;
        public int GunCap;
        public float DamageModifier = 1f;
        /// <summary>Cells of each side, indexed [x, y].</summary>
        public Dictionary<EquipSide, GridState[,]> EquippableGrids = new Dictionary<EquipSide, GridState[,]>();

        /// <summary>Guns now equipped (see PlayerMech.CalculateFullMapGrids).</summary>
        [JsonIgnore] public float AttachmentsEnergy { get; set; }
        /// <summary>
        /// Not read from the data; it is rebuilt from the base stats by ResetEnhancedProperty.
        /// </summary>
        [JsonIgnore] public EnhancedProperty EnhancedProperty { get; private set; } = new EnhancedProperty();

        /// <summary>
        /// Json.NET calls this once the fields are filled, so a loaded vehicle needs no separate
        /// CalculateStats call.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context) => CalculateStats();

        public void CalculateStats()
        {
            MaxArmor.Calculate(Level);
            Speed.Calculate(Level);
            MaxSpeed.Calculate(Level);
            // Runs after the three Calculate calls so the enhanced values start from the new base
            // values.
            ResetEnhancedProperty();
        }

        public void ResetEnhancedProperty()
        {
            // Fresh PropertyValues hold the base armour and speed, so bonuses added before are
            // discarded; MaxSpeed gets no enhanced value.
            EnhancedProperty = new EnhancedProperty { MaxArmor = new PropertyValue(MaxArmor.Value), Speed = new PropertyValue(Speed.Value) };
        }
    }
}
