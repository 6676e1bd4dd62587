/*
 * A gun's HUD widget: OnFired plays the "Fired" animator state, UpdateAmmo sets the ammo fill
 * directly, and Reload starts a coroutine that raises the fill from zero over the reload time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    /// <summary>A gun's widget in the player's HUD: the ammo left as a fill, refilled over a reload.</summary>
    public class WeaponStatusHandler : MonoBehaviour
    {
        [SerializeField]
        private Image ammoFill;
        [SerializeField]
        private Animator animator;

        public void OnFired()
        {
            animator.Play("Fired");
        }

        public void UpdateAmmo(float ratio)
        {
            ammoFill.fillAmount = ratio;
        }

        public void Reload(float reloadTime)
        {
            StartCoroutine(Refill(reloadTime));
        }

        private IEnumerator Refill(float reloadTime)
        {
            // The fill follows elapsed time each frame; with reloadTime 2, after one second it
            // shows 0.5. With reloadTime zero or less the loop never runs, so no division happens.
            for (float time = 0; time < reloadTime; time += Time.deltaTime)
            {
                ammoFill.fillAmount = time / reloadTime;
                yield return null;
            }
        }
    }
}
