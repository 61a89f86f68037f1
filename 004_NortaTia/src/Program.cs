using System;
using System.Runtime.CompilerServices;
using Helpers;

namespace NortaTia
{
    /// <summary>
    /// The program's entry. The arguments are read before any WPF type is loaded, so the answers
    /// that need no window (help, argument errors, the licence check) also come where WPF is
    /// missing.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Logger.LogText("Start, language " + LanguageManager.Lang.CurrentLanguage() + ", arguments: " + string.Join(" ", args));
            AutoProceduresClass task = AutoProceduresClass.Parse(args, out AutoProceduresClass.ReturnCode code);
            if (code != AutoProceduresClass.ReturnCode.OK)
            {
                Logger.LogText("Arguments refused: " + code);
                return (int)code;
            }
            if (task?.Action == AutoProceduresClass.CommandEnum.Help)
            {
                Console.WriteLine(Usage);
                return (int)AutoProceduresClass.ReturnCode.OK;
            }
            return RunApplication(task);
        }

        /// <summary>
        /// The command line's options (names are case-insensitive, a leading '-' is allowed).
        /// </summary>
        public const string Usage =
            "Usage: NortaTia [action] [option=value ...]\n" +
            "  (no arguments)   open the program's window\n" +
            "  help             print these options\n" +
            "  convert          convert a file into the XML export; needs format, inputfile and outputfile\n" +
            "    format=ETC|BRITELIN|Excel|Syletra|FLK   format of the input file\n" +
            "    inputfile=<path>                        the file to convert\n" +
            "    outputfile=<path>                       the XML file to write\n" +
            "    config=<path>                           JSON file with the customer binding and the Excel column mapping\n" +
            "  readout          search the connected meter and save its memory as XML\n" +
            "    meter=<model>                           the meter's model\n" +
            "    timeout=<ms>                            how long to search for the meter\n" +
            "    outputfile=<path>                       the XML file to write\n" +
            "Exit code: 0 done, otherwise the error's code (400: not registered).";

        /// <summary>
        /// Kept apart from Main, so WPF is loaded only when the application runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int RunApplication(AutoProceduresClass task)
        {
            App.autoTaskToRun = task;
            return new App().Run();
        }
    }
}
