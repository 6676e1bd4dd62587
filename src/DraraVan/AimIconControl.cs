using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    /// <summary>The HUD's aim icon: put on the aimed part, in the firing colour while a gun fires; its reloading mark.</summary>
    public class AimIconControl : MonoBehaviour
    {
        public Image UIComponent;
        public GameObject Reloading;
        [SerializeField]
        private Color firingColor = Color.red;
        private Color normalColor;

        public bool IsUpdateManually { get; set; }

        private void Awake()
        {
            normalColor = UIComponent.color;
        }

        public void ResetColor()
        {
            UIComponent.color = normalColor;
        }

        public void SetFiringColor()
        {
            UIComponent.color = firingColor;
        }

        public void SetUIPosition(Vector3 worldPos)
        {
            transform.position = Camera.main.WorldToScreenPoint(worldPos);
        }
    }
}
