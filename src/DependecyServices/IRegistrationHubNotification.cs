namespace Velvozo.DependecyServices
{
    /// <summary>
    /// Implemented by each platform: registers the device for push notifications under a tag,
    /// the signed-in user's email.
    /// </summary>
    public interface IRegistrationHubNotification
    {
        void HubNotification(string tag);
    }
}
