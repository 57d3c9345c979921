/// <summary>
/// The outcome of a WebStreamLoader request.
/// </summary>
public enum WebLoadStatus
{
    WLS_SUCCESS,
    WLS_FAILED,
    WLS_TIMEOUT,
}
