// Runs the host program, as the README starts it, on a command script: in its own copy of the
// program and its content, with its own HOME so records land in a temporary folder.
using System;
using System.Diagnostics;
using System.IO;

// Tests that run the engine inside the test process share its static state: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class HostRun {
    public string dir;      // the copy of the program: StreamingAssets/ lies here
    public string home;     // HOME: records go under it
    public string output;

    public HostRun() {
        var root = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
        dir = Path.Combine(root, "program");
        home = Path.Combine(root, "home");
        Directory.CreateDirectory(home);
        EventHandler remove = (sender, args) => { if (Directory.Exists(root)) Directory.Delete(root, true); };
        AppDomain.CurrentDomain.ProcessExit += remove;
        AppDomain.CurrentDomain.DomainUnload += remove;
        copy(AppDomain.CurrentDomain.BaseDirectory, dir);
    }

    static void copy(string from, string to) {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (var sub in Directory.GetDirectories(from)) copy(sub, Path.Combine(to, Path.GetFileName(sub)));
    }

    // Starts `mono Host.exe scene` with the commands on standard input; waits for its end.
    public string run(string scene, string commands, string path_prefix = null) {
        var info = new ProcessStartInfo("mono", $"Host.exe {scene}") {
            WorkingDirectory = dir, UseShellExecute = false,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        info.EnvironmentVariables["HOME"] = home;
        if (path_prefix != null) info.EnvironmentVariables["PATH"] = path_prefix + ":" + info.EnvironmentVariables["PATH"];
        using (var process = Process.Start(info)) {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands);
            process.StandardInput.Close();
            output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120000)) { process.Kill(); throw new TimeoutException(output); }
            output += error.Result;
        }
        return output;
    }

    public string path(params string[] parts) => Path.Combine(dir, Path.Combine(parts));
}
