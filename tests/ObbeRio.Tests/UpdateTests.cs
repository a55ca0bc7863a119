/*
 * Runs the update form end to end through the UpdateFixture helpers. Each test stages files, packs
 * them into an update with a component manifest, and runs the update between two versions. It then
 * checks the final status text, the files in the target folder, the recorded version, the error
 * log and any program started afterwards. The attribute string of each component sets needreg,
 * isasm, isbat, isexe and needkill, which decide how that file is installed.
 */
using ObbeRio.Common;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ObbeRio.Tests
{
    public class UpdateTests : UpdateFixture
    {
        [Fact]
        public void StartWithoutServerCreatesConfigAndSaysServerNotReached()
        {
            // With no server reachable, loading the config must still leave the default config
            // content on disk, create the update folder and write exactly two lines to the error
            // log.
            UIConfig.LoadConfig();

            string status = RunForm(null, "无法连接更新服务器，请检查网络或联系管理员！");

            Assert.Equal("无法连接更新服务器，请检查网络或联系管理员！", status);
            Assert.Equal(BaseConfig.SYS_XmlContent, File.ReadAllText(ConfigFile));
            Assert.True(Directory.Exists(UpdateDir));
            Assert.Equal(2, File.ReadAllLines(ErroFile).Length);
        }

        [Fact]
        public void UpdatePutsFilesInPlaceRecordsVersionAndStartsProgram()
        {
            File.WriteAllText(Path.Combine(Stage, "a.dll"), "new a");
            File.WriteAllText(Path.Combine(Stage, "b.txt"), "new b");
            Pack(Component("a.dll", Plain, Target), Component("b.txt", Plain, Target));
            CompileMarker(Path.Combine(Work, "app.exe"), Path.Combine(Work, "started"));

            // The launch list holds the program path, then "x" and "y z". The marker reading "x|y
            // z" shows that the argument with a space arrives as a single argument.
            string status = RunUpdate("Ver1.0.0", "Ver1.0.1", new[] { Path.Combine(Work, "app.exe"), "x", "y z" });

            Assert.Equal("更新完成！", status);
            Assert.Equal("new a", File.ReadAllText(Path.Combine(Target, "a.dll")));
            Assert.Equal("new b", File.ReadAllText(Path.Combine(Target, "b.txt")));
            Assert.Equal("Ver1.0.1", ConfigVer());
            WaitFor(Path.Combine(Work, "started"));
            Assert.Equal("x|y z", File.ReadAllText(Path.Combine(Work, "started")));
        }

        [Fact]
        public void UpToDateDownloadsNothingAndStartsProgram()
        {
            File.WriteAllText(Path.Combine(Stage, "a.dll"), "new a");
            Pack(Component("a.dll", Plain, Target));
            CompileMarker(Path.Combine(Work, "app.exe"), Path.Combine(Work, "started"));

            // Equal versions take the up-to-date branch: the update folder stays empty and a.dll
            // is never placed, yet Result is true, so the program still starts.
            string status = RunUpdate("Ver1.0.1", "Ver1.0.1", new[] { Path.Combine(Work, "app.exe") });

            Assert.Equal("已是最新版本！", status);
            Assert.Empty(Directory.GetFiles(UpdateDir));
            Assert.False(File.Exists(Path.Combine(Target, "a.dll")));
            WaitFor(Path.Combine(Work, "started"));
        }

        [Fact]
        public void PackageWithoutManifestShowsMessageAndKeepsVersion()
        {
            File.WriteAllText(Path.Combine(Stage, "a.dll"), "new a");
            // Packing with no components gives a package without a manifest. The failure message
            // must reach both the status label and the error log, and the recorded version must
            // stay at Ver1.0.0.
            Pack();

            string status = RunUpdate("Ver1.0.0", "Ver1.0.1", new[] { Path.Combine(Work, "app.exe") }, "清单列表不存在，请联系管理员！");

            Assert.Equal("清单列表不存在，请联系管理员！", status);
            Assert.Equal("Ver1.0.0", ConfigVer());
            Assert.Contains("清单列表不存在", File.ReadAllText(ErroFile));
        }

        [Fact]
        public void InstallersRunExeAndWaitAndCopyBat()
        {
            CompileMarker(Path.Combine(Stage, "setup.exe"), Path.Combine(Work, "installed"), 1000);
            File.WriteAllText(Path.Combine(Stage, "install.bat"), "echo install");
            Pack(Component("setup.exe", "needreg=\"0\" isasm=\"0\" isbat=\"0\" isexe=\"1\" needkill=\"0\"", Target),
                Component("install.bat", "needreg=\"0\" isasm=\"0\" isbat=\"1\" isexe=\"0\" needkill=\"0\"", Target));

            string status = RunUpdate("Ver1.0.0", "Ver1.0.1", new string[0], "更新完成！");

            Assert.Equal("更新完成！", status);
            // This is checked right away with no WaitFor, so the isexe installer must have
            // finished before the update went on. It is run rather than copied into Target, while
            // the isbat file is copied and its run is logged.
            Assert.True(File.Exists(Path.Combine(Work, "installed")));
            Assert.False(File.Exists(Path.Combine(Target, "setup.exe")));
            Assert.Equal("echo install", File.ReadAllText(Path.Combine(Target, "install.bat")));
            Assert.Contains("RunProcess：" + Target + "\\install.bat", File.ReadAllText(ErroFile));
        }

        [Fact]
        public void RegisteredComponentsAreUnregisteredReplacedAndRegistered()
        {
            // PATH and SystemRoot are saved here and restored in finally, so whatever
            // RunStandInsFrom changes doesn't carry over into other tests.
            string path = Environment.GetEnvironmentVariable("PATH");
            string systemRoot = Environment.GetEnvironmentVariable("SystemRoot");
            File.Delete("registered.log");
            File.WriteAllText(Path.Combine(Target, "c.ocx"), "old c");
            File.WriteAllText(Path.Combine(Target, "d.dll"), "old d");
            File.WriteAllText(Path.Combine(Stage, "c.ocx"), "new c");
            File.WriteAllText(Path.Combine(Stage, "d.dll"), "new d");
            Pack(Component("c.ocx", "needreg=\"1\" isasm=\"0\" isbat=\"0\" isexe=\"0\" needkill=\"0\"", Target),
                Component("d.dll", "needreg=\"1\" isasm=\"1\" isbat=\"0\" isexe=\"0\" needkill=\"0\"", Target));
            try
            {
                RunStandInsFrom(Path.Combine(Work, "bin"));

                Assert.Equal("更新完成！", RunUpdate("Ver1.0.0", "Ver1.0.1", new string[0], "更新完成！"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("SystemRoot", systemRoot);
            }

            Assert.Equal("new c", File.ReadAllText(Path.Combine(Target, "c.ocx")));
            Assert.Equal("new d", File.ReadAllText(Path.Combine(Target, "d.dll")));
            // The order matters: each file is unregistered before it is replaced and registered
            // after. The .ocx uses Regsvr32, and the isasm .dll uses RegAsm with /codebase.
            string[] expected =
            {
                "Regsvr32.exe /u /s " + Target + "\\c.ocx",
                "Regsvr32.exe /s " + Target + "\\c.ocx",
                "RegAsm.exe /u /s " + Target + "\\d.dll",
                "RegAsm.exe /codebase /s " + Target + "\\d.dll"
            };
            // The log may still be filling after the update returns, so this polls up to 50 times
            // at 100 ms each, about five seconds, until all four lines are there.
            for (int i = 0; i < 50 && File.ReadAllLines("registered.log").Length < expected.Length; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(expected, File.ReadAllLines("registered.log"));
        }

        [Fact]
        public void NeedKillStopsTheNamedProcessBeforeReplacing()
        {
            File.Copy("/bin/sleep", Path.Combine(Work, "obbesleep"));
            Process sleeper = Process.Start(Path.Combine(Work, "obbesleep"), "600");
            File.WriteAllText(Path.Combine(Stage, "a.dll"), "new a");
            // The component names obbesleep.exe as the process to kill, which matches the copied
            // sleep binary started above.
            Pack(Component("a.dll", "needreg=\"0\" isasm=\"0\" isbat=\"0\" isexe=\"0\" needkill=\"1\"", Target, "obbesleep.exe"));
            try
            {
                RunUpdate("Ver1.0.0", "Ver1.0.1", new string[0], "更新完成！");

                // The sleeper must exit within five seconds, which shows needkill ended it before
                // a.dll was replaced.
                Assert.True(sleeper.WaitForExit(5000));
                Assert.Equal("new a", File.ReadAllText(Path.Combine(Target, "a.dll")));
            }
            finally
            {
                // Kills the sleeper if the update did not, so it doesn't outlive the test.
                if (!sleeper.HasExited)
                {
                    sleeper.Kill();
                }
            }
        }
    }
}
