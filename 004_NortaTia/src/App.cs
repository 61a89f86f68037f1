using System;
using System.Windows;
using DataTypes.Enums;
using Helpers;
using NortaTia.Components;
using NortaTia.View;
using NortaTia.ViewModel;

namespace NortaTia
{
    /// <summary>
    /// The WPF application. Without a task it opens the main window; with a task from the command
    /// line it runs the task on its dispatcher and ends with the task's code.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The command line's task; null when the program was started without arguments.
        /// </summary>
        public static AutoProceduresClass autoTaskToRun;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (autoTaskToRun == null)
            {
                MainWindow = new MainWindow { DataContext = new MainWindowViewModel() };
                MainWindow.Show();
                return;
            }
            // The task's dialogs open and close on their own; only the task's end ends the program.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Shutdown(RunTask(autoTaskToRun));
        }

        private static int RunTask(AutoProceduresClass task)
        {
            try
            {
                switch (task.Action)
                {
                    case AutoProceduresClass.CommandEnum.Convert:
                        DataSourceApps? source = GetDataSource(task.InputFormat);
                        if (source == null)
                        {
                            return (int)AutoProceduresClass.ReturnCode.WrongInputFormat;
                        }
                        var dataFromFile = new DataFromFileViewModel(LanguageManager.Lang.ReadString("DATA_FROM_FILE"), VectorIcon.File);
                        return dataFromFile.RunParseFile(source.Value, task.Input, true, task.Output);

                    case AutoProceduresClass.CommandEnum.Readout:
                        var dataFromMeter = new DataFromMeterViewModel(true, task.Output);
                        int.TryParse(task.TimeoutTime, out int timeout);
                        dataFromMeter.SearchForMetersSilent(timeout);
                        if (DataFromMeterViewModel.errorCode == 0)
                        {
                            dataFromMeter.DownloadDataFromMeter(task.MeterName ?? string.Empty);
                        }
                        return DataFromMeterViewModel.errorCode;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Console.Error.WriteLine(ex.Message);
                return (int)AutoProceduresClass.ReturnCode.UnknownError;
            }
            return (int)AutoProceduresClass.ReturnCode.InvalidParameter;
        }

        /// <summary>
        /// The data source of a command line format: Excel is the XLS import, Syletra the EP OBSALIX
        /// import.
        /// </summary>
        private static DataSourceApps? GetDataSource(AutoProceduresClass.InputFormatEnum format)
        {
            switch (format)
            {
                case AutoProceduresClass.InputFormatEnum.ETC:
                    return DataSourceApps.ETC;
                case AutoProceduresClass.InputFormatEnum.BRITELIN:
                    return DataSourceApps.BRITELIN;
                case AutoProceduresClass.InputFormatEnum.Excel:
                    return DataSourceApps.XLS;
                case AutoProceduresClass.InputFormatEnum.FLK:
                    return DataSourceApps.FLK;
                case AutoProceduresClass.InputFormatEnum.Syletra:
                    return DataSourceApps.EP_OBSALIX;
            }
            return null;
        }
    }
}
