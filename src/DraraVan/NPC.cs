using System.Linq;
using System.Runtime.Serialization;
using Mech.Data;
using Newtonsoft.Json;
using TurboSquad;

namespace DraraVan
{
    /// <summary>
    /// An AI pilot of the data (bundle "ai_styles"). Its parts and vehicles are written as a player's profile
    /// (Parts, Vehicles); its Mechs are built from them.
    /// </summary>
    public class NPC
    {
        public string Id;
        public string Name;
        public PlayerAttachment[] Parts;
        public PlayerVehicle[] Vehicles;
        [JsonIgnore]
        public PlayerMech[] Mechs;

        [OnDeserialized]
        private void BuildMechs(StreamingContext context)
        {
            var owner = new Player();
            owner.SetupParts(Parts);
            owner.SetupMechs(Vehicles);
            Mechs = owner.Mechs.Values.ToArray();
        }
    }
}
