// Stand-in for the Plugin.Messaging package, whose phone dialer and mail composer are devices:
// both say they can, and record each number dialled or message composed.
using System.Collections.Generic;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static Messaging Current { get; } = new Messaging();
    }

    public class Messaging
    {
        public IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
        public IEmailTask EmailMessenger { get; } = new EmailTask();
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(string to, string subject, string message);
    }

    /// <summary>
    /// Always reports a call as possible and only records the number, where the real plugin checks
    /// the device and opens its dialer.
    /// </summary>
    public class PhoneCallTask : IPhoneCallTask
    {
        public static List<string> Numbers { get; } = new List<string>();
        public bool CanMakePhoneCall => true;
        public void MakePhoneCall(string number, string name = null) => Numbers.Add(number);
    }

    public class EmailTask : IEmailTask
    {
        public static List<string[]> Messages { get; } = new List<string[]>();
        public bool CanSendEmail => true;
        public void SendEmail(string to, string subject, string message) => Messages.Add(new[] { to, subject, message });
    }
}
