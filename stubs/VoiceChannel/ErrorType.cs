// Stand-in for the voice chat SDK's error codes: an onError message carries one as a number, which
// the game turns into this type for its log.
public enum ErrorType
{
}
