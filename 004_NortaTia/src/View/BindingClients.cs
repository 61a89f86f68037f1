using System.Collections.Generic;

namespace NortaTia.View
{
    /// <summary>
    /// Deserialized from the saved mapping file; keys are BindProperty names and values are
    /// spreadsheet column headers.
    /// </summary>
    class BindingClients
    {
        public Dictionary<string, string> Client { get; set; }
        public Dictionary<string, string> Installation { get; set; }
        public Dictionary<string, string> Machine { get; set; }
        public Dictionary<string, string> Device { get; set; }
        public Dictionary<string, string> MedicalDevice { get; set; }
        public Dictionary<string, string> InstallationElements { get; set; }       
    }
}
