using UnityEngine.UI;

/// <summary>
/// The input field of the character menu's name entry.
/// </summary>
public class InputFieldBloom : InputField
{
}
