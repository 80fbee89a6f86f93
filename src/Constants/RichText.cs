namespace LongStory.Constants
{
    /// <summary>
    /// Fully transparent colour, so hidden text still takes up its layout space.
    /// </summary>
    public class RichText
    {
		public const string BEGIN_INVISIBLE_INK = "<color=#00000000>";
		public const string END_INVISIBLE_INK = "</color>";
    }
}
