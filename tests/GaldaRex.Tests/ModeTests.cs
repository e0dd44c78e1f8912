/*
 * Covers the ways the program can be run: plain usage, -v help, one command from the arguments,
 * commands typed under -once and -loop, -event_mode watching the state, refused flags and a
 * missing state file. The typed commands go to standard input through Run, and the whole output is
 * compared once the program exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace GaldaRex.Tests
{
    public class ModeTests : ProgramRun
    {
        [Fact]
        public void UsageWithoutArgumentsAndMenuWithV()
        {
            // An empty command line passes no extra arguments, so the usage line prints without
            // the menu.
            string usage = Run("");
            Assert.StartsWith("GaldaRex [-v] [-menu] [-event_mode] [-once|-loop] command [args]", usage);
            Assert.DoesNotContain("MAIN MENU", usage);
            // -v alone prints the full command help, which is expected to include client list
            // blocked.
            Assert.Contains("client list blocked\n", Run("-v"));
        }

        [Fact]
        public void OneCommandOnTheCommandLine()
        {
            Assert.Equal("ssid: GaldaRexNet\n\n", Run("config get ssid"));
        }

        [Fact]
        public void OnceReadsOneTypedCommand()
        {
            // -once runs only the first typed line. The output is that one answer, so the config
            // get ssid line is never run.
            Assert.Equal("nxdomain: Enabled\n\n", Run("-once", "nxdomain onoff\nconfig get ssid\n"));
        }

        [Fact]
        public void LoopRunsCommandsUntilExit()
        {
            // Commands typed after exit are not run, and the output ends with the exit message.
            string output = Run("-loop", "pause_policy set=ONNOINTERNET\npause_policy get\nexit\nconfig get ssid\n");
            Assert.Contains("pause_policy: PausePolicyNoInternet\n", output);
            Assert.EndsWith("Exiting...\n\n", output);
        }

        [Fact]
        public void LoopStartsWithStoredSettingsAfterACommandWithAnArgument()
        {
            // An argument from an earlier typed command must not carry over. The bare hotspot
            // start that follows still uses the stored settings.
            string output = Run("-loop", "client info 3C:22:FB:10:20:30\nhotspot start\nhotspot status\nexit\n");
            Assert.Contains("laptop", output);
            Assert.Contains("Starting hotspot...default\n", output);
            Assert.Contains("status_Started\n", output);
            Assert.EndsWith("Exiting...\n\n", output);
        }

        [Fact]
        public async Task EventModePrintsAChangeMadeByAnotherRun()
        {
            // The watcher is a second process on the same state file. The five-second wait gives
            // it time to start before another run changes nxdomain.
            using (Process events = Start("-event_mode"))
            {
                await Task.Delay(5000);
                Run("nxdomain onoff=off");
                // Output is read on a worker so the wait can be capped at 40 seconds. The worker
                // returns false only when the watcher's output stream ends.
                Task<bool> seen = Task.Run(() =>
                {
                    string line;
                    while ((line = events.StandardOutput.ReadLine()) != null)
                    {
                        if (line == "nxdomain: old (Enabled) new (Disabled)") return true;
                    }
                    return false;
                });
                // If the timeout wins, the test does not wait on seen. Killing the watcher then
                // ends its output, so the worker's ReadLine stops.
                bool printed = await Task.WhenAny(seen, Task.Delay(40000)) == seen && await seen;
                events.Kill();
                Assert.True(printed);
            }
        }

        [Fact]
        public void BadCommandLinesAreRefused()
        {
            // An unknown flag is named first, and then the whole command line is echoed as
            // invalid.
            Assert.Equal("Invalid flag value (-xyz)\nInvalid input parameters. (-xyz config get)\n", Run("-xyz config get"));
            // Flags with no command after them are refused.
            Assert.Equal("Error: A command must be given...\nInvalid input parameters. (-menu -json)\n", Run("-menu -json"));
        }

        [Fact]
        public void UnmatchedTypedCommandIsReportedAndTheNextLineRead()
        {
            string output = Run("-once", "config get sid\nconfig get ssid\n");
            // A command that matches nothing is echoed in parentheses, and -once then reads and
            // runs the next line.
            Assert.StartsWith("Invalid selection : \n  (config get sid)\n\nEnter a valid command\n", output);
            Assert.EndsWith("ssid: GaldaRexNet\n\n", output);
            // client info with only a trailing space and no MAC address also matches nothing.
            output = Run("-once", "client info \nconfig get ssid\n");
            Assert.StartsWith("Invalid selection : \n  (client info )\n", output);
            Assert.EndsWith("ssid: GaldaRexNet\n\n", output);
        }

        [Fact]
        public void ServiceDownWithoutStateFile()
        {
            // With no state file, the client constructor throws, and the program reports that the
            // service is down.
            File.Delete(statePath);
            Assert.StartsWith("Service is down.", Run("config get"));
        }
    }
}
