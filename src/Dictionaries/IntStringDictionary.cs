/*
 * A concrete Serializable subclass of SerializableDictionary<int,string> that adds no members.
 */
using System;

namespace LongStory.Dictionaries
{
    [Serializable]
    public class IntStringDictionary : SerializableDictionary<int,string> {}
}
