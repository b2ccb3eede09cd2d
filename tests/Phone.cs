using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

// The parts share the phone's fixed paths (\windows, \SC.sqlite) and one registry per process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What the tests need of the phone: Mono's registry files, the background parts started
    /// through the Manila stand-in, and the forms' own handlers.
    /// </summary>
    static class Phone
    {
        public const string Manila = @"Software\HTC\Manila";
        public const string ManilaKey = @"HKEY_CURRENT_USER\" + Manila;
        public static readonly string Bin = Path.GetDirectoryName(typeof(Phone).Assembly.Location);

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Mono keeps HKEY_CURRENT_USER\KEY in $HOME/.mono/registry/CurrentUser/key/values.xml.
        private static string ValuesFile(string home, string key)
        {
            return Path.Combine(home, ".mono/registry/CurrentUser", key.Replace('\\', '/').ToLowerInvariant(), "values.xml");
        }

        public static void WriteRegistry(string home, string key, IDictionary<string, string> values)
        {
            string file = ValuesFile(home, key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XElement("values", values.Select(v => new XElement("value", new XAttribute("name", v.Key), new XAttribute("type", "string"), v.Value))).Save(file);
        }

        public static Dictionary<string, string> ReadRegistry(string home, string key)
        {
            return XElement.Load(ValuesFile(home, key)).Elements("value").ToDictionary(v => (string)v.Attribute("name"), v => v.Value);
        }

        /// <summary>
        /// Starts PART.exe through the Manila stand-in with HOME as its registry, then follows the
        /// script: a number waits that many seconds, a text is one line of standard input. The end
        /// of input switches the part off. Returns the NAME=VALUE lines the stand-in answered.
        /// </summary>
        public static Dictionary<string, string> RunPart(string part, string partSwitch, string home, IDictionary<string, string> environment, params object[] script)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "Manila.exe " + part + " " + partSwitch);
            start.WorkingDirectory = Bin;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.StandardOutputEncoding = Encoding.UTF8;
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (KeyValuePair<string, string> variable in environment)
            {
                start.EnvironmentVariables[variable.Key] = variable.Value;
            }
            Process manila = Process.Start(start);
            StringBuilder answers = new StringBuilder();
            manila.OutputDataReceived += (sender, e) => { lock (answers) { answers.AppendLine(e.Data); } };
            manila.BeginOutputReadLine();
            foreach (object step in script)
            {
                if (step is int)
                {
                    Thread.Sleep((int)step * 1000);
                }
                else
                {
                    manila.StandardInput.WriteLine(step);
                    manila.StandardInput.Flush();
                }
            }
            manila.StandardInput.Close();
            if (!manila.WaitForExit(30000))
            {
                manila.Kill();
                throw new TimeoutException(part + " did not end after it was switched off");
            }
            manila.WaitForExit();
            lock (answers)
            {
                return answers.ToString().Split('\n').Where(l => l.Contains("=")).Select(l => l.TrimEnd('\r').Split(new[] { '=' }, 2)).GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Last()[1]);
            }
        }

        /// <summary>
        /// Calls a form's event handler as its menu item or control would.
        /// </summary>
        public static void Click(object form, string handler)
        {
            try
            {
                form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        public static object CallStatic(Type type, string name, params object[] arguments)
        {
            return type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, arguments);
        }

        /// <summary>
        /// Once a dialog of type T is shown (its modal loop idles), acts on it as its user would.
        /// A failure closes the dialog; the returned check throws it on the test's own thread.
        /// </summary>
        public static Action WhenShown<T>(Action<T> act) where T : Form
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    try
                    {
                        act(dialog);
                    }
                    catch (Exception problem)
                    {
                        failure = problem;
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            Application.Idle += idle;
            return () =>
            {
                if (failure != null)
                {
                    throw failure;
                }
            };
        }
    }
}
