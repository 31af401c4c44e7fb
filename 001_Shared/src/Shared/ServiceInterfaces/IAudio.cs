namespace Shared.ServiceInterfaces
{
    /// <summary>
    /// Platform service that plays a sound file.
    /// </summary>
    public interface IAudio
    {
        void Play(string fullPath);
    }
}
