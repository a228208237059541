// Stand-in for the Windows Mobile device's telephony and messaging API: only the members that
// RunContact calls. It dials and sends nothing; it prints what the phone was told to do.
using System;

namespace Microsoft.WindowsMobile.Telephony
{
	public class Phone
	{
		public void Talk(string number)
		{
			Console.WriteLine("Phone.Talk " + number);
		}
	}
}

namespace Microsoft.WindowsMobile.PocketOutlook
{
	public class SmsAccount
	{
	}

	public class OutlookSession : IDisposable
	{
		public SmsAccount SmsAccount { get; } = new SmsAccount();

		public void Dispose()
		{
		}
	}

	public class SmsMessage
	{
		string to, body;

		public SmsMessage(string to, string body)
		{
			this.to = to;
			this.body = body;
		}

		public void Send()
		{
			Console.WriteLine("SmsMessage.Send to " + to + ": " + body);
		}
	}
}
