namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// Puts a program of the given name first on PATH that writes its arguments, one a line, to a
    /// file; disposing takes it off PATH.
    /// </summary>
    public sealed class FakeCommand : IDisposable
    {
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly string output;

        public FakeCommand(string name)
        {
            var bin = Directory.CreateTempSubdirectory("fake-" + name).FullName;
            this.output = Path.Combine(bin, "arguments");
            var script = Path.Combine(bin, name);
            File.WriteAllText(script, $"#!/bin/sh\nprintf '%s\\n' \"$@\" > '{this.output}.tmp' && mv '{this.output}.tmp' '{this.output}'\n");
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            Environment.SetEnvironmentVariable("PATH", bin + ":" + this.path);
        }

        /// <summary>
        /// The arguments of the first run, waiting for it.
        /// </summary>
        public string[] WaitForArguments()
        {
            if (!SpinWait.SpinUntil(() => File.Exists(this.output), 10000))
            {
                throw new TimeoutException("The command did not run.");
            }

            return File.ReadAllText(this.output).TrimEnd('\n').Split('\n');
        }

        public void Dispose() => Environment.SetEnvironmentVariable("PATH", this.path);
    }
}
