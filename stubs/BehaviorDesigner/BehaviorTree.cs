// Stand-in for Behavior Designer's BehaviorTree: a component holding the tree's shared variables (no tree runs).
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public void SetVariable(string name, object value) => variables[name] = value;

        /// <summary>The value last set under that name, or null.</summary>
        public object GetVariable(string name) => variables.TryGetValue(name, out object value) ? value : null;
    }
}
