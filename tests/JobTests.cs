using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

namespace RunContact.Tests
{
	public class JobTests
	{
		const string Items = "SOFTWARE\\SELVILINContactManager\\Today\\Items\\";
		static readonly string Build = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/bin/Debug/net48"));

		static JobTests()
		{
			// \Windows\tmail.exe is the stand-in program too (as root).
			Directory.CreateDirectory("/Windows");
			File.Copy(Build + "/ActContact.exe", "/Windows/tmail.exe", true);
		}

		// Runs RunContact.exe as a user does, from a copy of the build's output folder, with its own
		// entry under -pos=pos (and short_sms.txt where smsFile is given); returns what was printed.
		static string Run(string pos, string number, string defAction, string smsFile, string options)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			foreach (string file in Directory.GetFiles(Build))
			{
				File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			}
			if (smsFile != null) File.WriteAllText(dir + "/short_sms.txt", smsFile);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Items + pos))
			{
				if (number != null) key.SetValue("Number", number);
				if (defAction != null) key.SetValue("DefAction", defAction);
			}
			ProcessStartInfo psi = new ProcessStartInfo("mono", dir + "/RunContact.exe -pos=" + pos + " " + options);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.StandardOutputEncoding = Encoding.UTF8;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			psi.EnvironmentVariables["LANG"] = "C.UTF-8";
			string output = "";
			using (Process process = Process.Start(psi))
			{
				// A sent message leaves its confirmation box open: read up to it, then end the program.
				// Each line is awaited 30 s at most, so that a job that prints nothing ends too.
				Task<string> line;
				while ((line = process.StandardOutput.ReadLineAsync()).Wait(30000) && line.Result != null)
				{
					output += line.Result;
					if (line.Result.StartsWith("SmsMessage.Send")) break;
				}
				if (!process.WaitForExit(1000)) process.Kill();
			}
			Registry.CurrentUser.DeleteSubKeyTree(Items + pos, false);
			Directory.Delete(dir, true);
			return output;
		}

		[Theory]
		// Jobs 1 to 4, and 6: DefAction picks the action when no option is given.
		[InlineData("t1", null, null, null, "-pw=7", "ContactManager.exe [-pos=t1] [-pw=7] [-ph=60]")]
		[InlineData("t2", "555", null, null, "-select -pw=7 -ph=8", "ActContact.exe [-pos=t2] [-pw=7] [-ph=8]")]
		[InlineData("t3", "555", null, null, "-call", "Phone.Talk 555")]
		[InlineData("t4", "5\"55", null, null, "-sms", "tmail.exe [-service] [SMS] [-to] [555] [-body] []")]
		[InlineData("t6", "555", "1", null, "", "Phone.Talk 555")]
		// Rules: blank lines are not counted; an index past the end, and an unreadable DefAction, fall
		// back to the action window.
		[InlineData("tb", "555", null, "\nfirst\n\nsecond\n", "-shortsms=1", "SmsMessage.Send to 555: second")]
		[InlineData("te", "555", null, null, "-shortsms=9", "ActContact.exe [-pos=te] [-pw=45] [-ph=60]")]
		[InlineData("td", "555", "x", null, "", "ActContact.exe [-pos=td] [-pw=45] [-ph=60]")]
		public void Jobs(string pos, string number, string defAction, string smsFile, string options, string expected)
		{
			Assert.Equal(expected, Run(pos, number, defAction, smsFile, options));
		}

		[Fact]
		public void ShortSmsSendsTheShippedLine()
		{
			Assert.Equal("SmsMessage.Send to 555: " + File.ReadAllLines(Build + "/short_sms.txt")[1], Run("t5", "555", null, null, "-shortsms=1"));
		}
	}
}
