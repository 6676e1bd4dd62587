using System.Collections;
using System.Linq;
using UnityEngine;

namespace DraraVan
{
    /// <summary>The mech's hit flash on its root: any hit on the body or a part tints the body's renderers for a moment.</summary>
    public class RimColorFXControl : MonoBehaviour
    {
        [SerializeField]
        private Color rimColor = new Color(1f, 0.25f, 0.25f);
        [SerializeField]
        private float flashTime = 0.1f;

        private Renderer[] bodyRenderers;
        private Color[] bodyColors;
        private float flashTimer;

        private IEnumerator Start()
        {
            // The hit points are set while the mech is built; the flash watches them once it is ready.
            MechInfo mechInfo = GetComponent<MechInfo>();
            while (mechInfo.Definition == null)
                yield return null;

            // The parts' renderers (their hit-point markers among them) keep their own colours.
            bodyRenderers = GetComponentsInChildren<Renderer>().Where(r => r.GetComponentInParent<AttachmentHitpointHUD>() == null).ToArray();
            bodyColors = bodyRenderers.Select(r => r.material.color).ToArray();
            foreach (Status status in mechInfo.MechStatus)
                status.HitPoint.OnChanged += Flash;
        }

        private void Flash(int hitPoint)
        {
            flashTimer = flashTime;
            for (int i = 0; i < bodyRenderers.Length; i++)
                bodyRenderers[i].material.color = rimColor;
        }

        private void Update()
        {
            if (flashTimer <= 0)
                return;

            flashTimer -= Time.deltaTime;
            if (flashTimer > 0)
                return;

            for (int i = 0; i < bodyRenderers.Length; i++)
                bodyRenderers[i].material.color = bodyColors[i];
        }
    }
}
