/*
 * Runs ConsoleDriver.exe under mono as a child process. The test expects exit code 0 and output of
 * exactly two lines, naming the empty FirstName and LastName rules in that order.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class ConsoleDriverTests
    {
        [Fact]
        public void prints_the_broken_rules_of_a_person_with_empty_names()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConsoleDriver.exe"));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;

            using (Process driver = Process.Start(start))
            {
                string output = driver.StandardOutput.ReadToEnd();
                driver.WaitForExit();

                Assert.Equal(0, driver.ExitCode);
                // Splitting on both CR and LF and dropping empty entries lets the check pass
                // whichever line ending the driver writes.
                Assert.Equal(new[] { "FirstName First name cannot be null or empty", "LastName Last name cannot be null or empty" },
                    output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }
}
