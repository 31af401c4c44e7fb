/*
 * Names two themes, Light and Dark, valued 0 and 1.
 */
namespace Shared
{
    public enum Theme
    {
        Light,
        Dark
    }
}
