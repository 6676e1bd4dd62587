/*
 * Recolours each HUD renderer by hit-point fraction in three bands, hides them at zero or below,
 * or destroys their objects.
 */
using UnityEngine;

namespace DraraVan
{
	public class AttachmentHitpointHUD : MonoBehaviour
	{
		[SerializeField]
		private Renderer[] HUD;

		public void SetHUDColor(float percentage)
		{
			for (int i = 0; i < this.HUD.Length; i++)
			{
				// Example: 0.5 gives MediumHP; exactly 0.67 is medium, not high.
				if (percentage > 0.67f)
				{
					HUD[i].material.color = HUDColor.HighHP;
				}
				else if ((percentage > 0.33f) && (percentage <= 0.67f))
				{
					HUD[i].material.color = HUDColor.MediumHP;
				}
				else if (percentage > 0)
				{
					HUD[i].material.color = HUDColor.LowHP;
				}
				else
				{
					// Disabled renderers are not re-enabled by later higher values.
					if (this.HUD[i].enabled)
					{
						this.HUD[i].enabled = false;
					}
				}
			}
		}

		public void RemoveHUD()
		{
			for (int i = 0; i < this.HUD.Length; i++)
			{
				// Destroy is deferred to frame end, so deactivating hides it at once.
				this.HUD[i].gameObject.SetActive(false);
				Destroy(this.HUD[i].gameObject);
			}
		}

		private struct HUDColor
		{
			// HP <= 33%
			public static readonly Color LowHP = new Color(1f, 0f, 0f, 0.75f);

			// HP <= 67% && HP > 33%
			public static readonly Color MediumHP = new Color(1f, 1f, 0f, 0.75f);

			// HP > 67%
			public static readonly Color HighHP = new Color(0f, 1f, 0f, 0.75f);
		}
	}
}
