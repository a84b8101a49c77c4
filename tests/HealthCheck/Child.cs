using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using oracle.adf.client.windows.excel.tools.healthcheck;
using Xunit;

namespace Tests.HealthCheck
{
    /// <summary>
    /// Runs a test body in a child mono process whose HOME and MONO_REGISTRY_PATH point at a new
    /// temporary folder, so the registry the body lays out and the tool reads is its own: Mono
    /// fixes the user registry folder from HOME once per process. The child starts from a small
    /// exe emitted here whose entry point calls Main with the body's name.
    /// </summary>
    public static class Child
    {
        internal static void Run(string bodyName, Type owner = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "healthcheck-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                AssemblyBuilder driver = AppDomain.CurrentDomain.DefineDynamicAssembly(
                    new AssemblyName("HealthCheckChild"), AssemblyBuilderAccess.Save, dir);
                TypeBuilder type = driver.DefineDynamicModule("HealthCheckChild", "HealthCheckChild.exe").DefineType("Driver");
                MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Static | MethodAttributes.Public, typeof(int), new[] { typeof(string[]) });
                ILGenerator il = main.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Call, typeof(Child).GetMethod("Main"));
                il.Emit(OpCodes.Ret);
                type.CreateType();
                driver.SetEntryPoint(main);
                driver.Save("HealthCheckChild.exe");

                string output;
                int exitCode = Mono(dir, "HealthCheckChild.exe " + bodyName + " \"" + (owner ?? typeof(HealthCheckTests)).AssemblyQualifiedName + "\"", out output);
                Assert.True(exitCode == 0, output);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Runs mono with the arguments in the folder, on a HOME and a machine registry of the
        /// folder's own; returns the exit code, and the console output and errors.
        /// </summary>
        internal static int Mono(string dir, string arguments, out string output)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", arguments);
            start.WorkingDirectory = dir;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["HOME"] = dir;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "machine");
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            using (Process child = Process.Start(start))
            {
                Task<string> error = child.StandardError.ReadToEndAsync();
                output = child.StandardOutput.ReadToEnd();
                Assert.True(child.WaitForExit(120000), arguments + " timed out");
                output += error.Result;
                return child.ExitCode;
            }
        }

        /// <summary>
        /// Entry point in the child: runs the named body of the given test class.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                Type.GetType(args[1]).GetMethod(args[0], BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                return 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.Error.WriteLine(ex.InnerException);
                return 1;
            }
        }

        /// <summary>
        /// Creates a key of the child's registry with the given name/value pairs.
        /// </summary>
        internal static void Key(RegistryKey root, string path, params object[] namesAndValues)
        {
            using (RegistryKey key = root.CreateSubKey(path))
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    key.SetValue((string)namesAndValues[i], namesAndValues[i + 1]);
                }
            }
        }

        /// <summary>
        /// Removes everything the bodies lay out, for the next case of a group.
        /// </summary>
        internal static void ClearRegistry()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software", false);
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
        }

        /// <summary>
        /// The report the tool writes for the current registry, as Program writes it.
        /// </summary>
        internal static string Report()
        {
            string path = Path.GetTempFileName();
            HealthCheckForm form = new HealthCheckForm();
            form.WriteReportToFile(path);
            form.Close();
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Clicks a button of the shown form and answers each message box that opens with its
        /// Yes (else OK) button; returns the message boxes' captions.
        /// </summary>
        internal static List<string> ClickAnsweringYes(Button button)
        {
            List<string> captions = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is HealthCheckForm)).ToList())
                {
                    captions.Add(box.Text);
                    List<Button> buttons = box.Controls.OfType<Button>().ToList();
                    (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.First(b => b.Text == "OK")).PerformClick();
                }
            };
            timer.Start();
            button.PerformClick();
            timer.Stop();
            return captions;
        }
    }
}
