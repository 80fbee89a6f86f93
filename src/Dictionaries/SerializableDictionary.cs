using System;
using System.Collections.Generic;

namespace LongStory.Dictionaries
{
    /// <summary>
    /// Generic base of the dictionaries the configuration assets hold.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> {}
}
