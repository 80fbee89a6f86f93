namespace LongStory.Constants
{
    /// <summary>
    /// Platform families as flags, so a mask can name several.
    /// </summary>
    [System.Flags]
    public enum SupportedPlatforms
    {
        None = 0,
        OSX = 1,
        Windows = 2,
        iOS = 4,
        Android = 8,
        Switch = 16
    }
}
