namespace Velvozo.DependecyServices
{
    /// <summary>
    /// Implemented by each platform: the installed app's version, shown on the contact tab.
    /// </summary>
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
