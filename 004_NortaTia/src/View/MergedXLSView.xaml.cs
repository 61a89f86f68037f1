/*
 * A WPF window in which spreadsheet column headers are mapped onto binding properties for clients,
 * devices, medical devices, installations, installation elements and machines, either by hand or
 * from the JSON file named by App.autoTaskToRun.JsonFilePath. The constructor builds the header
 * list and one collection of BindPairs per section. FillTextBoxes then copies the JSON mappings
 * into those pairs and validates them. AgregateAndValidateOfBinding collects the pairs into
 * resultOfBinding and sets the shared ErrorCode, and the Next button runs the same check before
 * closing. Whoever reads resultOfBinding after the window closes gets null on cancel or on a
 * failed check.
 */
using Helpers;
using NortaTia.Components;
using NortaTia.Dialogs;
using Newtonsoft.Json;
using BelvoVan;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;


namespace NortaTia.View
{
    /// <summary>
    /// Interaction logic for MergedXLSView.xaml
    /// </summary>
    public partial class MergedXLSView : System.Windows.Window
    {

        /// <summary>
        /// The background image path is the application's base directory joined with a fixed
        /// relative image path.
        /// </summary>
        public string BackgroundPath { get; private set; } = System.AppDomain.CurrentDomain.BaseDirectory + "//Images//MyScreenBackground.png";
        /// <summary>
        /// These labels are read from LanguageManager once, when the window is constructed, and can
        /// only be set inside the class.
        /// </summary>
        public string TitleWindows { get; private set; } = LanguageManager.Lang.ReadString("DATA_FROM_FILE");
        public string NextButtonText { get; private set; } = LanguageManager.Lang.ReadString("NEXT_BUTTON_TEXT");
        public string CancelButtonText { get; private set; } = LanguageManager.Lang.ReadString("CANCEL");
        public string ClientTitleLabel { get; private set; } = LanguageManager.Lang.ReadString("ClientText");
        public string DeviceTitleLabel { get; private set; } = LanguageManager.Lang.ReadString("DeviceText");
        public string InstallationTitleLabel { get; private set; } = LanguageManager.Lang.ReadString("InstallationText");
        public string MachinesTitleLabel { get; private set; } = LanguageManager.Lang.ReadString("MachinesText");
        public string MedicalDeviceTitleLabel { get; private set; } = LanguageManager.Lang.ReadString("MedicalDeviceText");
        /// <summary>
        /// Each BindPair holds a BindProperty, its display label and a ColumnMaped header; Fill or
        /// the window sets the header, and validation reads it.
        /// </summary>
        public ObservableCollection<NortaTia.View.XLSImport.BindPair> ClientsElement { get; set; } = new ObservableCollection<XLSImport.BindPair>();
        public ObservableCollection<NortaTia.View.XLSImport.BindPair> DeviceElement { get; set; } = new ObservableCollection<XLSImport.BindPair>();
        public ObservableCollection<NortaTia.View.XLSImport.BindPair> MedicalDeviceElement { get; set; } = new ObservableCollection<XLSImport.BindPair>();
        public string InstallationText { get; private set; } = LanguageManager.Lang.ReadString("Installation_LabelTitle");
        public string InstallationElementsText { get; private set; } = LanguageManager.Lang.ReadString("InstallationElementsText_LabelTitle");
        public string MachineText { get; private set; } = LanguageManager.Lang.ReadString("Machines_LabelTitle");
        public string MachineElementsText { get; private set; } = LanguageManager.Lang.ReadString("MachinesElementsText_LabelTitle");
        /// <summary>
        /// The installation pairs are used by both the installation-elements path and the machines
        /// path, so both paths share one set of installation mappings.
        /// </summary>
        public ObservableCollection<XLSImport.BindPair> InstallationProperty { get; set; } = new ObservableCollection<XLSImport.BindPair>();
        public ObservableCollection<XLSImport.BindPair> InstallationElementsProperty { get; set; } = new ObservableCollection<XLSImport.BindPair>();
        /// <summary>
        /// Machines reuse the installation-element properties but keep them in their own
        /// collection, so their mappings stay apart from InstallationElementsProperty.
        /// </summary>
        public ObservableCollection<XLSImport.BindPair> MachinesElement { get; set; } = new ObservableCollection<XLSImport.BindPair>();

        /// <summary>
        /// This field is static, so every instance of the window shares it; validation resets it to
        /// 0 and sets it to 302 on any failed check.
        /// </summary>
        private static int ErrorCode = 0;
        /// <summary>
        /// This stays null until a validation passes, and it is set back to null on a failure or on
        /// Cancel.
        /// </summary>
        public XLSImport.ResultBindins resultOfBinding;

        /// <summary>
        /// Constructor where the element of class where created
        /// </summary>
        /// <param name="_XLSColumnList"></param>
        public MergedXLSView(string[] _XLSColumnList)
        {

            InitializeComponent();

            // The array is copied into an observable collection, so inserting into it leaves the
            // caller's array unchanged.
            XLSColumnList = new ObservableCollection<string>(_XLSColumnList);



            // An empty header goes first, ahead of the spreadsheet's own headers, e.g. ["A","B"]
            // becomes ["","A","B"].
            XLSColumnList.Insert(0, "");
            // The collections must be built before FillTextBoxes runs, because Fill only updates
            // pairs that already exist; a JSON key with no matching pair is ignored.
            CreateClientProperty();
            CreateDeviceProperty();
            CreateInstallationProperty();
            CreateMachinesProperty();
            CreateMedicalDeviceProperty();

            // The window is its own binding source, so XAML bindings resolve against the
            // properties above.
            this.DataContext = this;

            // The window is capped 50 pixels short of the screen bounds in each direction; a
            // 1920x1080 screen gives MaxWidth 1870 and MaxHeight 1030.
            Screen s = Screen.FromHandle(new WindowInteropHelper(this).Handle);
            this.MaxHeight = s.Bounds.Height - 50;
            this.MaxWidth = s.Bounds.Width - 50;
        }

        /// <summary>
        /// The whole file is read and deserialized into BindingClients. Null is returned when the
        /// path is null or empty, and also when reading or parsing throws; a throw writes a message
        /// to standard error instead of passing the exception on.
        /// </summary>
        private BindingClients OpenJsonFile()
        {
            try
            {
                if (!String.IsNullOrEmpty(App.autoTaskToRun.JsonFilePath))
                {
                    using (StreamReader r = new StreamReader(App.autoTaskToRun.JsonFilePath))
                    {
                        string json = r.ReadToEnd();
                        return JsonConvert.DeserializeObject<BindingClients>(json);
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine("Can't open Json file!");
            }
            return null;
        }


        /// <summary>
        /// Sets errorCode to 0 when the mappings from the file pass validation and to 302 when they
        /// fail. With no usable file, nothing is filled and validation runs on whatever the
        /// collections already hold.
        /// </summary>
        public void FillTextBoxes(out int errorCode)
        {
            BindingClients jsonData = OpenJsonFile();
            errorCode = 0;
            // A missing or unreadable file leaves every field unmapped, so validation reports the
            // error code.
            if (jsonData == null)
            {
                AgregateAndValidateOfBinding();
                errorCode = ErrorCode;
                return;
            }
            // Client mappings are always applied; the other sections depend on which keys the JSON
            // contains.
            Fill(jsonData.Client, ClientsElement);
            // InstallationElements and Machine are each filled when present; Device is filled only
            // without a Machine section, and MedicalDevice only when neither is present.
            if (jsonData.InstallationElements != null)
            {
                Fill(jsonData.Installation, InstallationProperty);
                Fill(jsonData.InstallationElements, InstallationElementsProperty);
            }
            if (jsonData.Machine != null)
            {
                Fill(jsonData.Machine, MachinesElement);
                Fill(jsonData.Installation, InstallationProperty);
            }
            else if (jsonData.Device != null)
            {
                Fill(jsonData.Device, DeviceElement);
            }
            else if (jsonData.MedicalDevice != null)
            {
                Fill(jsonData.MedicalDevice, MedicalDeviceElement);
            }
            // Passing jsonData makes validation also check every section present in the file,
            // whatever tab is selected.
            AgregateAndValidateOfBinding(jsonData);
            errorCode = ErrorCode;
        }

        /// <summary>
        /// For each pair, the dictionary is scanned for a key equal to the enum name, using
        /// ordinal, case-sensitive string equality, and the first match's value becomes
        /// ColumnMaped. Pairs with no matching key keep their current header, and extra keys are
        /// ignored. Example: {"City":"Town"} sets the City pair's ColumnMaped to "Town".
        /// </summary>
        private void Fill(Dictionary<string,string> dataToBind, ObservableCollection<XLSImport.BindPair> element)
        {
            for (int i = 0; i < element.Count; i++)
            {
                foreach (KeyValuePair<string, string> pair in dataToBind)
                {
                    if (pair.Key == element[i].Property.ToString())
                    {
                        element[i].ColumnMaped = pair.Value;
                        break;
                    }
                   
                }
            }
        }

        private XLSImport.BindPair PrepareBindingItem(XLSImport.BindProperty _property)
        {
            // The display label is looked up under "BindProperty_" plus the enum name, e.g.
            // "BindProperty_City" for City.
            return new XLSImport.BindPair(_property, LanguageManager.Lang.ReadString("BindProperty_" + _property.ToString()));
        }

        /// <summary>
        /// The Add order fixes the order of the pairs that Fill walks and that ToArray passes to
        /// validation.
        /// </summary>
        private void CreateClientProperty()
        {
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.CustomerID));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.CustomerDesignatio));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.PostOfficeBox));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Street));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.PostalCode));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.City));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Country));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Phone));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Fax));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Emai));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Url));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.VATID));
            ClientsElement.Add(PrepareBindingItem(XLSImport.BindProperty.Comment));
        }

        private void CreateDeviceProperty()
        {
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceID));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceDesignation));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceSerialNumber));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceManufacturer));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceStatus));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceType));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceDepartment));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceCostCenter));
            DeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceComment));
        }

        /// <summary>
        /// These are the same nine properties as the device list, held in a separate collection so
        /// device and medical-device mappings are independent.
        /// </summary>
        private void CreateMedicalDeviceProperty()
        {
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceID));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceDesignation));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceSerialNumber));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceManufacturer));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceStatus));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceType));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceDepartment));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceCostCenter));
            MedicalDeviceElement.Add(PrepareBindingItem(XLSImport.BindProperty.DeviceComment));
        }

        /// <summary>
        /// Fills two collections: the three installation fields and the three installation-element
        /// fields.
        /// </summary>
        private void CreateInstallationProperty()
        {
            InstallationProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationID));
            InstallationProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationName));
            InstallationProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationDescription));
            InstallationElementsProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationsElementsID));
            InstallationElementsProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationsElementsType));
            InstallationElementsProperty.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationElementsName));
         }

        private void CreateMachinesProperty()
        {
            MachinesElement.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationsElementsID));
            MachinesElement.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationsElementsType));
            MachinesElement.Add(PrepareBindingItem(XLSImport.BindProperty.InstallationElementsName));
        }


        /// <summary>
        /// Assigned in the constructor, with the empty entry at index 0.
        /// </summary>
        public ObservableCollection<string> XLSColumnList { get; set; }

        /// <summary>
        /// Agregate all the data and check if all the required data are Mapped to some XLS column
        /// </summary>
        /// <returns bool value>Return true if all the required data where mapped</returns>
        private bool AgregateAndValidateOfBinding(BindingClients jsonData = null)
        {      
            // The reset keeps a failure from an earlier call, on this or any other window, from
            // being reported after a passing check.
            ErrorCode = 0;

            // A fresh result is built on each call, so arrays from an earlier attempt never carry
            // over.
            resultOfBinding = new XLSImport.ResultBindins();

            resultOfBinding.ClientBinding = ClientsElement.ToArray();
            resultOfBinding.Optimise();
            // The client needs at least one of CustomerID or CustomerDesignatio mapped; the other client
            // fields are optional.
            if (resultOfBinding.ClientBinding == null || resultOfBinding.ClientBinding.Length == 0 || (resultOfBinding.getClientBinding(XLSImport.BindProperty.CustomerID) == null
                && resultOfBinding.getClientBinding(XLSImport.BindProperty.CustomerDesignatio) == null))
            {
                ErrorCode = 302;
                resultOfBinding = null;
                return false;
            }

            // This is the same condition FillTextBoxes uses for installation elements, so a file
            // with that section is validated here even if another tab is selected.
            if (tabControl2.SelectedItem == TabInstallation || jsonData?.InstallationElements != null)
            {
                resultOfBinding.InstallationBindings = InstallationProperty.ToArray();
                resultOfBinding.Optimise();
                // InstallationName is required only when installation bindings remain after Optimise;
                // an empty result skips this check.
                if (resultOfBinding.InstallationBindings != null && resultOfBinding.InstallationBindings.Length != 0 && resultOfBinding.getInstallationBinding_CloumnMapped(XLSImport.BindProperty.InstallationName) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }

                resultOfBinding.InstallationElementsBinding = InstallationElementsProperty.ToArray();
                resultOfBinding.Optimise();
                // Installation elements need both the element type and its name; the element ID is
                // optional.
                if (resultOfBinding.InstallationElementsBinding == null || resultOfBinding.InstallationElementsBinding.Length == 0 || resultOfBinding.getInstallationElementsBinding_CloumnMapped(XLSImport.BindProperty.InstallationsElementsType) == null
                    || resultOfBinding.getInstallationElementsBinding_CloumnMapped(XLSImport.BindProperty.InstallationElementsName) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }
            }

            // The machines path assigns and checks the installation mappings again, so it
            // validates them even when the installation path did not run.
            if (tabControl2.SelectedItem == TabMachines || jsonData?.Machine != null)
            {
                resultOfBinding.InstallationBindings = InstallationProperty.ToArray();
                resultOfBinding.Optimise();
                // The same InstallationName rule as the installation path applies here.
                if (resultOfBinding.InstallationBindings != null && resultOfBinding.InstallationBindings.Length != 0 && resultOfBinding.getInstallationBinding_CloumnMapped(XLSImport.BindProperty.InstallationName) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }


                resultOfBinding.MachinesBinding = MachinesElement.ToArray();
                resultOfBinding.Optimise();
                // Machines use the same required pair as installation elements: the element type
                // and its name.
                if (resultOfBinding.MachinesBinding == null || resultOfBinding.MachinesBinding.Length == 0 || resultOfBinding.getMachinesBinding_CloumnMapped(XLSImport.BindProperty.InstallationsElementsType) == null
                    || resultOfBinding.getMachinesBinding_CloumnMapped(XLSImport.BindProperty.InstallationElementsName) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }
            }



            // Unlike FillTextBoxes, this test does not depend on Machine being absent; it only
            // asks whether the file has a Device section.
            if (tabControl2.SelectedItem == TabDevice || jsonData?.Device != null)
            {
                resultOfBinding.DeviceBinding = DeviceElement.ToArray();
                resultOfBinding.Optimise();
                // For devices and medical devices only DeviceDesignation is required.
                if (resultOfBinding.DeviceBinding == null || resultOfBinding.DeviceBinding.Length == 0 || resultOfBinding.getDeviceBinding_CloumnMapped(XLSImport.BindProperty.DeviceDesignation) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }
            }

            // MedicalDevice gets the same single required field as Device.
            if (tabControl2.SelectedItem == TabMedicalDevice || jsonData?.MedicalDevice != null)
            {
                resultOfBinding.MedicalDeviceBinding = MedicalDeviceElement.ToArray();
                resultOfBinding.Optimise();
                if (resultOfBinding.MedicalDeviceBinding == null || resultOfBinding.MedicalDeviceBinding.Length == 0 || resultOfBinding.getMedicalDeviceBinding_CloumnMapped(XLSImport.BindProperty.DeviceDesignation) == null)
                {
                    ErrorCode = 302;
                    resultOfBinding = null;
                    return false;
                }
            }

            // Reached only when the client check and every enabled section check have passed,
            // leaving resultOfBinding with all the assigned arrays.
            return true;
        }

        /// <summary>
        /// Open Dialog window window with error code if the data where not mapped
        /// Otherwise it close the window that ask the user to mapped the data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {

            // No jsonData is passed here, so only the selected tab decides which sections beyond
            // the client are checked.
            if (AgregateAndValidateOfBinding())
            {
                this.Close();
            }
            else
            {
                // The dialog is created and shown on the UI thread. ShowDialog blocks until it
                // closes, and the mapping window then stays open so the user can correct the
                // mappings.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    DialogWindow dialog = new DialogWindow();
                    // The view model's callback closes the dialog, which ends the ShowDialog call
                    // below.
                    DialogWindowViewModel viewModel = new InformationDialogViewModel(x => dialog?.Close(), LanguageManager.Lang.ReadString("XLSErrors_FillData"), VectorIcon.Info);
                    dialog.DataContext = viewModel;
                    dialog?.ShowDialog();
                });
            }

        }


        /// <summary>
        /// Clears the binding result and closes the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the result tells whoever reads resultOfBinding after close that no mapping
            // was accepted, even if an earlier validation had passed.
            resultOfBinding = null;
            this.Close();
        }

    }
}
