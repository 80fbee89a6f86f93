/*
 * A concrete Serializable subclass of SerializableDictionary<string,string> that adds no members.
 */
using System;

namespace LongStory.Dictionaries
{
    [Serializable]
    public class StringStringDictionary : SerializableDictionary<string,string> {}
}
