/*
 * Performs one action for the contact slot named by -pos, using the phone number stored for that
 * slot in the registry. When a number exists, the action is a call, the SMS composer, a canned
 * text message, or the ActContact program. Without a number, ContactManager is started instead. A
 * flag on the command line chooses the action; otherwise the slot's DefAction registry value
 * decides. The canned-message action falls back to ActContact when its text cannot be found.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;

namespace RunContact
{
	class Program
	{
		static void Main(string[] args)
		{
			string CaptPos = "";
			string CaptPW = "45";
			string CaptPH = "60";
			int i;
			int RunType = -1;
			int ShortSMS = -1;
			string MsgText = "";


			for (i = 0; i < args.Length; i++)
			{
				// Flags match by prefix, so "-callnow" also counts as -call. When several action
				// flags are given, the last one wins.
				if (args[i].IndexOf("-pos=") == 0) CaptPos = args[i].Substring(5);
				else
				if (args[i].IndexOf("-pw=") == 0) CaptPW = args[i].Substring(4);
				else
				if (args[i].IndexOf("-ph=") == 0) CaptPH = args[i].Substring(4);
				else
				if (args[i].IndexOf("-call") == 0) RunType = 1;
				else
				if (args[i].IndexOf("-sms") == 0) RunType = 2;
				else
				if (args[i].IndexOf("-select") == 0) RunType = 0;
				else
				if (args[i].IndexOf("-shortsms=") == 0)
				{
					// Index into short_sms.txt, counting only non-empty lines; a non-numeric value
					// throws out of Main.
					ShortSMS = Convert.ToInt32(args[i].Substring(10));
					RunType = 3;
				}
			}

			// The helper programs and short_sms.txt are looked up in the executable's own
			// directory.
			string ResDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

			string Number = "";

			try
			{
				// A missing key makes GetValue return null, and ToString then throws; the catch
				// leaves Number empty, which leads to the ContactManager branch.
				Number = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\SELVILINContactManager\\Today\\Items\\" + CaptPos, "Number", "").ToString();
			}
			catch
			{
				/* do nothing */
			}

			if (Number.Length > 0)
			{
				if (RunType < 0)
				{
					try
					{
						// Read only when no action flag was given; a non-numeric value ends in the
						// catch and becomes 0.
						RunType = Convert.ToInt32(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\SELVILINContactManager\\Today\\Items\\" + CaptPos, "DefAction", "0").ToString());
						if (RunType == 3)
						{
							try
							{
								ShortSMS = Convert.ToInt32(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\SELVILINContactManager\\Today\\Items\\" + CaptPos, "ShortSMS", "-1").ToString());
							}
							catch
							{
								RunType = 0;
							}
						}
					}
					catch
					{
						RunType = 0;
					}
				}

				if (RunType == 3)
				{
					string FileName = ResDir + "\\short_sms.txt";

					if (File.Exists(FileName))
					{
						string aLine;
						using (StreamReader sr = File.OpenText(FileName))
						{
							i = 0;
							// Example: lines "Hi", "", "Late" with ShortSMS 1 select "Late",
							// because the blank line is not counted.
							while ((aLine = sr.ReadLine()) != null)
							{
								if (aLine.Length > 0)
								{
									if (i == ShortSMS)
									{
										MsgText = aLine;
										break;
									}
									i++;
								}
							}
							sr.Close();
						}
					}

					// A missing file, a negative index or an index past the last line leaves
					// MsgText empty.
					if (MsgText.Length <= 0)
					{
						RunType = 0;
					}
				}

				switch (RunType)
				{
					case 0:
						Process.Start(ResDir + "\\ActContact.exe", "-pos=" + CaptPos + " -pw=" + CaptPW + " -ph=" + CaptPH);
						break;

					case 1:
						new Phone().Talk(Number);
						break;

					case 2:
						// Quotes are stripped so the number cannot end the quoted -to argument
						// early.
						Process.Start("\\Windows\\tmail.exe", "-service \"SMS\" -to \"" + Number.Replace("\"", "") + "\" -body \"\"");
						break;

					case 3:
						/* Send Short Message */
						OutlookSession session = new OutlookSession();
						try
						{
							if (session.SmsAccount == null)
							{
								throw new ArgumentException("SMS сервис не активизирован...");
							}
							new SmsMessage(Number, MsgText).Send();

							MessageBox.Show("Сообщение оправлено адресату...", Number);
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message, Number);
						}
						finally
						{
							if (session != null)
							{
								session.Dispose();
							}
						}
						break;

					// Any other stored DefAction value, such as 5, does nothing.
					default:
						break;
				}
			}
			else
			{
				/* ContactManager PopupWindow*/

				Process.Start(ResDir + "\\ContactManager.exe", "-pos=" + CaptPos + " -pw=" + CaptPW + " -ph=" + CaptPH);
			}
		}
	}
}
