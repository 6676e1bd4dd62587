using UnityEngine;

namespace DraraVan
{
    /// <summary>The AI's extra control on an NPC root, enabled only on the master (its behaviour is issue 10's).</summary>
    public class ExtraAIControl : MonoBehaviour
    {
    }
}
