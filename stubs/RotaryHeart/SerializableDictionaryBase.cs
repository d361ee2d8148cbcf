// Stand-in for RotaryHeart's SerializableDictionary (RotaryHeart.Lib.SerializableDictionary): a dictionary
// that Unity's inspector can edit; here a plain Dictionary.
using System;
using System.Collections.Generic;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
