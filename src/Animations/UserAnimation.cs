namespace Velvozo.Animations
{
    /// <summary>
    /// The animation the popups name in their XAML; the popup page keeps it for the platform.
    /// </summary>
    public class UserAnimation
    {
    }
}
