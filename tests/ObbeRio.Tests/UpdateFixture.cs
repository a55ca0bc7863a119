using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using ObbeRio.Common;
using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObbeRio.Tests
{
    /// <summary>
    /// The program's folder without Update/ and Erro.txt, and a folder of the test's own holding
    /// the files of a package (Stage), the server's packages (Packages) and the components' target (Target).
    /// </summary>
    public abstract class UpdateFixture : IDisposable
    {
        protected const string Plain = "needreg=\"0\" isasm=\"0\" isbat=\"0\" isexe=\"0\" needkill=\"0\"";
        protected static readonly string AppDir = Application.StartupPath;
        protected static readonly string ConfigFile = AppDir + BaseConfig.SYS_XmlFile_Config;
        protected static readonly string UpdateDir = AppDir + BaseConfig.SYS_XmlDir;
        protected static readonly string ErroFile = Path.Combine(AppDir, "Erro.txt");
        protected readonly string Work = Path.Combine(Path.GetTempPath(), "obberio-" + Guid.NewGuid().ToString("N"));

        protected string Stage => Path.Combine(Work, "stage");
        protected string Packages => Path.Combine(Work, "packages");
        protected string Target => Path.Combine(Work, "target");

        protected UpdateFixture()
        {
            Clean();
            Directory.CreateDirectory(Stage);
            Directory.CreateDirectory(Packages);
            Directory.CreateDirectory(Target);
        }

        public void Dispose()
        {
            Clean();
            Directory.Delete(Work, true);
        }

        private static void Clean()
        {
            if (Directory.Exists(AppDir + "/Update"))
            {
                Directory.Delete(AppDir + "/Update", true);
            }
            File.Delete(ErroFile);
        }

        /// <summary>
        /// Zips the files in Stage, with UpdateList.xml made of the given components, into Packages.
        /// </summary>
        protected void Pack(params string[] components)
        {
            if (components.Length > 0)
            {
                File.WriteAllText(Path.Combine(Stage, "UpdateList.xml"), "<Root><Components>" + string.Concat(components) + "</Components></Root>");
            }
            new FastZip().CreateZip(Path.Combine(Packages, "update.zip"), Stage, false, null);
        }

        protected static string Component(string name, string flags, string path, string process = "")
        {
            return "<Component name=\"" + name + "\" " + flags + "><Path>" + path + "</Path><Process>" + process + "</Process></Component>";
        }

        /// <summary>
        /// A program that waits delayMs, then writes its arguments to markerFile.
        /// </summary>
        protected static void CompileMarker(string exeFile, string markerFile, int delayMs = 0)
        {
            string source = "class P { static void Main(string[] a) { System.Threading.Thread.Sleep(" + delayMs + "); "
                + "System.IO.File.WriteAllText(@\"" + markerFile + "\", string.Join(\"|\", a)); } }";
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = exeFile }, source);
            Assert.False(results.Errors.HasErrors);
        }

        protected static string ConfigVer()
        {
            return BaseConfig.GetConfigValue("Ver", ConfigFile);
        }

        /// <summary>
        /// Config.xml with localVer and a server stand-in serving Packages as lastVer; runs the window.
        /// </summary>
        protected string RunUpdate(string localVer, string lastVer, string[] args, string until = null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string serverUrl = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            Directory.CreateDirectory(AppDir + "/Update");
            File.WriteAllText(ConfigFile, "<VerInfo><Ver>" + localVer + "</Ver><ServerIP>" + serverUrl + "</ServerIP></VerInfo>");
            UIConfig.LoadConfig();
            UpdateServer.UpdateServer server = new UpdateServer.UpdateServer(Packages, lastVer, serverUrl);
            server.Start();
            try
            {
                return RunForm(args, until);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// One STA thread runs every window: Mono's WinForms posts BackgroundWorker events to the first thread that ran one.
        /// </summary>
        private static readonly BlockingCollection<Action> UiQueue = StartUiThread();

        private static BlockingCollection<Action> StartUiThread()
        {
            BlockingCollection<Action> queue = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return queue;
        }

        /// <summary>
        /// Runs FrmUpdate as Program.Main does, until it closes itself or its status reads until
        /// (then it is closed, as after 60 s); returns the status. Fails when the window stays open.
        /// </summary>
        protected static string RunForm(string[] args, string until)
        {
            FrmUpdate form = null;
            Control status = null;
            ManualResetEvent closed = new ManualResetEvent(false);
            UiQueue.Add(() =>
            {
                form = args == null ? new FrmUpdate() : new FrmUpdate(args);
                status = form.Controls.Find("lblStatus", true)[0];
                Application.Run(form);
                closed.Set();
            });
            DateTime deadline = DateTime.Now.AddSeconds(60);
            bool closing = false;
            while (!closed.WaitOne(100))
            {
                Assert.True(DateTime.Now < deadline.AddSeconds(10), "the window did not close");
                if (!closing && form != null && form.IsHandleCreated && (status.Text == until || DateTime.Now > deadline))
                {
                    closing = true;
                    form.BeginInvoke((MethodInvoker)form.Close);
                }
            }
            return status.Text;
        }

        /// <summary>
        /// Copies the registration stand-ins that PATH and SystemRoot name to bin with their run bit (a checkout
        /// may have lost it, or be mounted noexec), and points PATH and SystemRoot at the copies.
        /// </summary>
        protected static void RunStandInsFrom(string bin)
        {
            const string RegAsm = "Microsoft.NET/Framework/v4.0.30319/RegAsm.exe";
            string path = Environment.GetEnvironmentVariable("PATH");
            string regsvr32 = path.Split(':').Select(dir => Path.Combine(dir, "Regsvr32.exe")).First(File.Exists);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(bin, "Windows", RegAsm)));
            File.Copy(regsvr32, Path.Combine(bin, "Regsvr32.exe"));
            File.Copy(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), RegAsm), Path.Combine(bin, "Windows", RegAsm));
            Process.Start(new ProcessStartInfo("chmod", "-R +x " + bin) { UseShellExecute = false }).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Environment.SetEnvironmentVariable("SystemRoot", Path.Combine(bin, "Windows"));
        }

        protected static void WaitFor(string file)
        {
            for (int i = 0; i < 100 && !File.Exists(file); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(file), file + " was not written");
        }
    }
}
