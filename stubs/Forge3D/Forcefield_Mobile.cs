// Stand-in for Forge3D's Forcefield_Mobile shield effect: hits are recorded, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
    public class Forcefield_Mobile : MonoBehaviour
    {
        /// <summary>Every hit on this field, in order: the point and the strength.</summary>
        public readonly List<(Vector3 point, float value)> Hits = new List<(Vector3, float)>();

        public void OnHit(Vector3 hitPoint, float hitAlpha) => Hits.Add((hitPoint, hitAlpha));
    }
}
