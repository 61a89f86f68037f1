using System.Collections.Generic;

namespace NortaTia.View
{
    /// <summary>
    /// Deserialized from the config JSON (config=), read both by the XLS column mapping and by the
    /// customer binding. In the mapping dictionaries keys are BindProperty names and values are
    /// spreadsheet column headers.
    /// </summary>
    class BindingClients
    {
        /// <summary>
        /// Customer binding: key = a customer's Customer_Id (or "Unknown"), value = the text written to
        /// its Customer_Id.
        /// </summary>
        public Dictionary<string, string> ClientBinding { get; set; }
        public Dictionary<string, string> Client { get; set; }
        public Dictionary<string, string> Installation { get; set; }
        public Dictionary<string, string> Machine { get; set; }
        public Dictionary<string, string> Device { get; set; }
        public Dictionary<string, string> MedicalDevice { get; set; }
        public Dictionary<string, string> InstallationElements { get; set; }       
    }
}
