// Stand-in for the device's other windows (ActContact.exe, ContactManager.exe) and its messaging
// program (\Windows\tmail.exe): prints the file name it was started as and each argument in [].
using System;
using System.IO;
using System.Reflection;

class Program
{
	static void Main(string[] args)
	{
		string line = Path.GetFileName(Assembly.GetEntryAssembly().Location);
		foreach (string arg in args)
		{
			line += " [" + arg + "]";
		}
		Console.WriteLine(line);
	}
}
