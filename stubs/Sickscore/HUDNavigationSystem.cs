// Stand-in for Sickscore Games' HUD Navigation System: the system remembers the current target; elements are markers.
using UnityEngine;

namespace SickscoreGames.HUDNavigationSystem
{
    public class HUDNavigationSystem : MonoBehaviour
    {
        public static HUDNavigationSystem Instance;

        public GameObject CurrentTarget;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }
    }

    public class HUDNavigationElement : MonoBehaviour
    {
    }
}
