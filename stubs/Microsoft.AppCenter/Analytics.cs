// Stand-in for Microsoft.AppCenter.Analytics: the service the app starts; nothing is sent.
namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}
