using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    /// <summary>The screen-centre mark shown while the target is within a gun's range, with the target's distance.</summary>
    public class FireRangeAssistant : MonoBehaviour
    {
        [SerializeField]
        private GameObject inRangeMark;
        [SerializeField]
        private Text distanceLabel;
        private Transform target;

        public void Display(bool inRange)
        {
            inRangeMark.SetActive(inRange);
        }

        public void UpdateRange(Transform target, float distance)
        {
            this.target = target;
            distanceLabel.text = Mathf.RoundToInt(distance) + "m";
        }

        /// <summary>While the target stays, the label follows its distance from the player's mech.</summary>
        private void Update()
        {
            if (target != null && MechSpawnControl.Instance.CurrentPlayerMech != null)
                UpdateRange(target, Vector3.Distance(target.position, MechSpawnControl.Instance.CurrentPlayerMech.transform.position));
        }
    }
}
