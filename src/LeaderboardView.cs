/*
 * A leaderboard view component with no behaviour of its own.
 */
using UnityEngine;

public class LeaderboardView : MonoBehaviour
{
}
