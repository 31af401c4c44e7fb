namespace Shared.Legacy.Objects
{
    /// <summary>
    /// A question the service asks before activation completes; the answer is kept as the user
    /// property named Key.
    /// </summary>
    public class ActivatePrompt
    {
        public string Key { get; set; }
        public string Text { get; set; }
    }
}
