// Stand-in for the phone's shell (Manila), a host program that is not rebuilt. Mono keeps each
// process's registry to itself, so the background part runs inside this process:
//   mono Manila.exe PART.exe SWITCH
// sets SWITCH to "1" under HKEY_CURRENT_USER\Software\HTC\Manila, runs the part's entry point on a
// thread, then reads standard input: NAME=VALUE sets a value, NAME prints it, and an empty line or
// the end of input sets SWITCH to "0" and waits for the part to end.
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace Manila
{
    static class Program
    {
        private const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";

        static void Main(string[] args)
        {
            MethodInfo entry = Assembly.LoadFrom(args[0]).EntryPoint;
            string partSwitch = args[1];

            Registry.SetValue(keyLocalDC, partSwitch, "1");
            Thread part = new Thread(() => entry.Invoke(null, new object[] { new string[0] }));
            part.Start();

            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    Registry.SetValue(keyLocalDC, line.Substring(0, equals), line.Substring(equals + 1));
                }
                else
                {
                    Console.WriteLine(line + "=" + Registry.GetValue(keyLocalDC, line, ""));
                }
            }

            Registry.SetValue(keyLocalDC, partSwitch, "0");
            part.Join();
            Environment.Exit(0);
        }
    }
}
