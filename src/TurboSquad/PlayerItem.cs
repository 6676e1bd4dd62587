/*
 * Serializable record of an item data id and its JSON-encoded data.
 */
using System;

namespace TurboSquad
{
    [Serializable]
    public class PlayerItem
    {
        public int DataId;
        public string JsonData;
    }
}
