// The host run in a child process, as the README's start command runs it, for the jobs that reach
// Application.Quit: the app kills its own process there when not in the editor. The child gets a copy of
// the test's PlayerPrefs file and the test's other settings, does the HOST_INPUT steps, and must end by
// itself; then the test's PlayerPrefs read the copy, which holds what the child saved.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public static class HostProcess
    {
        // What the child printed (standard output, then standard error).
        public static string Run(string scene, string input, int timeoutSeconds = 30)
        {
            PlayerPrefs.Save();
            var childPrefs = PlayerPrefs.FilePath + ".child";
            File.Copy(PlayerPrefs.FilePath, childPrefs, true);
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.ArgumentList.Add(typeof(Host.Program).Assembly.Location);
            start.ArgumentList.Add(scene);
            start.Environment["UNITY_PLAYERPREFS"] = childPrefs;
            start.Environment["HOST_INPUT"] = input;
            using (var child = Process.Start(start))
            {
                var output = child.StandardOutput.ReadToEndAsync();
                var errors = child.StandardError.ReadToEndAsync();
                if (!child.WaitForExit(timeoutSeconds * 1000))
                {
                    child.Kill(true);
                    Assert.Fail("the host did not end within " + timeoutSeconds + " s: " + scene + ", " + input);
                }
                child.WaitForExit();
                Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", childPrefs);
                return output.Result + errors.Result;
            }
        }
    }
}
