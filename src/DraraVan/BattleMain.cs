/*
 * Awake publishes the scene's BattleMain through the static Instance and starts CurrentGameState
 * from startState, Playing by default. OnDestroy clears Instance.
 */
using UnityEngine;

namespace DraraVan
{
    /// <summary>The battle scene's state, set in the scene.</summary>
    public class BattleMain : MonoBehaviour
    {
        public static BattleMain Instance;

        [SerializeField]
        private GameState startState = GameState.Playing;

        public GameState CurrentGameState { get; private set; }

        private void Awake()
        {
            Instance = this;
            CurrentGameState = startState;
        }

        private void OnDestroy()
        {
            Instance = null;
        }
    }
}
