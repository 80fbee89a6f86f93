/*
 * A concrete Serializable subclass of SerializableDictionary<string,int> that adds no members.
 */
using System;

namespace LongStory.Dictionaries
{
    [Serializable]
    public class StringIntDictionary : SerializableDictionary<string,int> {}
}
