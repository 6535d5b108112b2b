using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ConsoleApplication1.Tests
{
    // One class, so that the tests that bind a UDP port never run at the same time.
    public class ProgramTests
    {
        // Starts the built program as its users do and returns what it prints and its exit code.
        static (string Output, int ExitCode) Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ConsoleApplication1.dll"));
            foreach (string arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(10000), "the program did not end");
            return (output, process.ExitCode);
        }

        static string DeviceIP => Environment.GetEnvironmentVariable("DEVICE_IP")
            ?? throw new InvalidOperationException("DEVICE_IP is unset: run the tests through stubs/device.sh");

        [Fact]
        public void HelpForQuestionMarkAlone()
        {
            Assert.Contains("Bitte übergeben Sie die IP Adresse die Portnummer", Run("?").Output);
        }

        [Theory]
        [InlineData("1.2.3")]             // three dots
        [InlineData("1.2.3.a")]           // digits and dots only
        [InlineData(".1.2.3")]            // no dot first
        [InlineData("1.2.3.")]            // no dot last
        [InlineData("1..2.3")]            // no two dots together
        [InlineData("123.123.123.1234")]  // fewer than 16 characters
        public void MalformedIPIsRefusedBeforeSending(string ip)
        {
            Assert.Equal($"Parameter[0] ={ip}\nParameter[1] =30303\nParameter[2] =OUT1\nDie IP Adresse ist ungültig\n", Run(ip, "30303", "OUT1").Output);
        }

        [Fact]
        public void TooFewArgumentsPrintAnError()
        {
            Assert.Contains("Fehler: ", Run("1.2.3.4").Output);
        }

        [Fact]
        public void CommandIsAnsweredByTheDevice()
        {
            Assert.Contains("Empfangene Daten =OUT1", Run(DeviceIP, "30303", "OUT1").Output);
        }

        [Fact]
        public void NoAnswerWithinTwoSeconds()
        {
            var (output, exitCode) = Run(DeviceIP, "30304", "OUT1");
            Assert.Contains("Empfangene Daten = Nicht gültig", output);
            Assert.Equal(0, exitCode);
        }
    }
}
