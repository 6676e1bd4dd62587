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

        public void Display(bool inRange)
        {
            inRangeMark.SetActive(inRange);
        }

        public void UpdateRange(Transform target, float distance)
        {
            distanceLabel.text = Mathf.RoundToInt(distance) + "m";
        }
    }
}
