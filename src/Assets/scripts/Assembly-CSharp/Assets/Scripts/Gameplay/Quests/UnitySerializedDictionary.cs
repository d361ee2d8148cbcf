/*
 * Serializable generic base for dictionaries, with no members of its own.
 */
using System;
using System.Collections.Generic;

namespace game
{
    [Serializable]
    public abstract class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
