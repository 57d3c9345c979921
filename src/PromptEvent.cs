/// <summary>
/// Pool keys of the prompts; the prompt pool is the one every prompt uses (2020).
/// </summary>
public enum PromptEvent
{
    SystemEvent = 2020,
}
