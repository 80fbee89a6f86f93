/*
 * A concrete Serializable subclass of SerializableDictionary<string,Color> that adds no members.
 */
using System;
using UnityEngine;

namespace LongStory.Dictionaries
{
    [Serializable]
    public class StringColorDictionary : SerializableDictionary<string,Color> {}
}
