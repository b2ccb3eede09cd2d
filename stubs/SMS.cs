// Stand-in for Microsoft.Wireless.SMS, the carrier's SMS service: each message is appended as one
// line "number: body" to the outbox file named by SMS_OUTBOX. Without that variable there is no
// network and the message is dropped.
using System;
using System.IO;

namespace Microsoft.Wireless
{
    public static class SMS
    {
        public static void SendMessage(string number, string body)
        {
            string outbox = Environment.GetEnvironmentVariable("SMS_OUTBOX");
            if (!string.IsNullOrEmpty(outbox))
            {
                File.AppendAllText(outbox, number + ": " + body + "\n");
            }
        }
    }
}
