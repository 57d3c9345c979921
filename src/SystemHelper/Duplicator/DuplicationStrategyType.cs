/*
 * Two duplication strategies, numbered 0 and 1 in declaration order, so InstantGeneration is the
 * default.
 */
namespace SystemHelper.Duplicator
{
    public enum DuplicationStrategyType
    {
        InstantGeneration,
        SmoothGeneration
    }
}
