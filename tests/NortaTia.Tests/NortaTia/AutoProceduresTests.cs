/*
 * Checks AutoProceduresClass.Parse, which turns command-line arguments into a task and a
 * ReturnCode, and runs NortaTia.exe under mono to check its exit code and help output. Refused
 * arguments give a null task, while an unknown option after a valid command keeps its code and
 * still returns the task.
 */
using System.Diagnostics;
using System.IO;
using Xunit;
using Code = NortaTia.AutoProceduresClass.ReturnCode;

namespace NortaTia.Tests.NortaTia
{
    /// <summary>
    /// The command line: AutoProceduresClass.Parse and the program's start (NortaTia.exe), which
    /// answers without WPF for help, argument errors and the licence check.
    /// </summary>
    public class AutoProceduresTests
    {
        /// <summary>
        /// Each row gives the expected code, then the arguments. Both convert rows stop at
        /// DemoVersion, even with the command after an option, dashed and upper-case, and with an
        /// empty format. Readout rows give the code of their bad option. A bare word, or arguments
        /// without any command, give InvalidParameter.
        /// </summary>
        [Theory]
        [InlineData(Code.DemoVersion, "convert", "format=ETC", "inputfile=x.etc", "outputfile=y.xml")]
        [InlineData(Code.DemoVersion, "inputfile=x.etc", "-CONVERT", "format=")]
        [InlineData(Code.InputFileIsEmpty, "readout", "inputfile=")]
        [InlineData(Code.FormatNotSet, "readout", "format")]
        [InlineData(Code.WrongInputFormat, "readout", "format=PDF")]
        [InlineData(Code.OutputPathNotFound, "readout", "outputfile=a=b")]
        [InlineData(Code.JsonFileNotSet, "readout", "config=")]
        [InlineData(Code.InvalidParameter, "readout", "x.etc")]
        [InlineData(Code.InvalidParameter, "format=ETC", "inputfile=x.etc", "outputfile=y.xml")]
        public void RefusedArgumentsGiveTheirCodeAndNoTask(Code expected, params string[] args)
        {
            AutoProceduresClass task = AutoProceduresClass.Parse(args, out Code code);

            Assert.Equal(expected, code);
            Assert.Null(task);
        }

        [Fact]
        public void OptionsAreReadCaseInsensitiveAndAnUnknownOptionStillGivesItsCode()
        {
            // Command and option names are matched regardless of case and leading dashes; values
            // keep their case, and the timeout stays a string.
            AutoProceduresClass task = AutoProceduresClass.Parse(new[] { "--READOUT", "Meter=Profitest", "timeout=2500", "-outputFile=out.xml" }, out Code code);

            Assert.Equal(Code.OK, code);
            Assert.Equal(AutoProceduresClass.CommandEnum.Readout, task.Action);
            Assert.Equal("Profitest", task.MeterName);
            Assert.Equal("2500", task.TimeoutTime);
            Assert.Equal("out.xml", task.Output);

            // "NaN" names no option: its code is kept, while the help task is still returned.
            task = AutoProceduresClass.Parse(new[] { "help", "nan" }, out code);
            Assert.Equal(Code.WrongInputFormat, code);
            Assert.Equal(AutoProceduresClass.CommandEnum.Help, task.Action);

            // No arguments give no task and still report OK.
            Assert.Null(AutoProceduresClass.Parse(new string[0], out code));
            Assert.Equal(Code.OK, code);
        }

        [Theory]
        [InlineData(0, "help")]
        [InlineData(400, "convert format=ETC inputfile=x.etc outputfile=y.xml")]
        public void TheProgramStartsWithoutWpfForHelpRefusedArgumentsAndTheLicenceCheck(int exitCode, string arguments)
        {
            string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "NortaTia.exe");
            // The exe path is quoted so a base directory with spaces stays one argument.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                // Both pipes are drained before WaitForExit, so a full pipe cannot stall the
                // process.
                string output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));

                // Linux keeps the low byte of an exit code: 400 is seen as 144.
                Assert.Equal(exitCode & 0xFF, process.ExitCode);
                // Only the help run prints the list of formats.
                Assert.Equal(arguments == "help", output.Contains("format=ETC|BRITELIN|Excel|Syletra|FLK"));
            }
        }
    }
}
