/*
 * Unity PropertyAttribute that carries an optional enum name, set through the constructor.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public string enumName;

    public EnumFlagAttribute() { }

    public EnumFlagAttribute(string in_name)
    {
        enumName = in_name;
    }
}
