namespace SevenZip
{
    /// <summary>
    /// Names the coder properties that ISetCoderProperties.SetCoderProperties sets; nothing in the
    /// client sets one.
    /// </summary>
    public enum CoderPropID
    {
    }
}
