// Stand-in for Microsoft.AppCenter.Crashes: keeps the errors it is given instead of sending them.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Errors.Add(exception);
        }
    }
}
