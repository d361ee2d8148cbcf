using System;
using System.Collections.Generic;

namespace game
{
    /// <summary>A dictionary that Unity's inspector can edit.</summary>
    [Serializable]
    public abstract class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
