using System;
using System.Diagnostics;
using System.IO;

namespace GaldaRex.Tests
{
    /// <summary>
    /// Runs the built program as a user does, against a fresh copy of the seed state that
    /// IXLEDOR_STATE names.
    /// </summary>
    public class ProgramRun : IDisposable
    {
        protected readonly string statePath = Path.Combine(Path.GetTempPath(), "galdarex-" + Guid.NewGuid() + ".xml");

        public ProgramRun()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "hotspot-state.xml"), statePath);
        }

        public void Dispose()
        {
            File.Delete(statePath);
        }

        protected Process Start(string commandLine)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GaldaRex.dll"));
            foreach (string word in commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                info.ArgumentList.Add(word);
            }
            info.Environment["IXLEDOR_STATE"] = statePath;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        /// <summary>
        /// Runs the command line, types the given lines, and returns all that it printed.
        /// </summary>
        protected string Run(string commandLine, string typed = "")
        {
            using (Process program = Start(commandLine))
            {
                program.StandardInput.Write(typed);
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output.Replace("\r\n", "\n");
            }
        }
    }
}
