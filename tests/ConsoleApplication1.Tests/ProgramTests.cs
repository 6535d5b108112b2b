using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ConsoleApplication1.Tests
{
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
            Assert.Equal($"Parameter[0] ={ip}\nParameter[1] =30303\nParameter[2] =OUT1\n", Run(ip, "30303", "OUT1").Output);
        }
    }
}
