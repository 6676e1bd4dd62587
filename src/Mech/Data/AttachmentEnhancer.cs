using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mech.Data
{
    /// <summary>A mod: it boosts the parts that cover the cells of its buff area (EnhanceGrids, relative to where it sits).</summary>
    public class AttachmentEnhancer : EquippableAttachment
    {
        public Enhancement AttachmentEnhancement;
        public GridAxis[] EnhanceGrids = new GridAxis[0];

        /// <summary>The parts this enhancer boosts where it is equipped (see PlayerMech.CalculateEnhancements).</summary>
        [JsonIgnore] public List<EnhancedAttachment> EnhancedAttachmentList = new List<EnhancedAttachment>();
    }
}
