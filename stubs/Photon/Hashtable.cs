// Stand-in for ExitGames' (Photon's) Hashtable, the type of custom properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>A missing key reads as null.</summary>
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }

        /// <summary>Copies the changes in; a null value removes its key.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null) return;
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (pair.Value == null) Remove(pair.Key);
                else base[pair.Key] = pair.Value;
            }
        }
    }
}
