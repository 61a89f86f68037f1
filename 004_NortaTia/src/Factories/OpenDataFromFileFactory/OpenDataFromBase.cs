/*
 * Base for the file readers. The constructor creates a dialog caller and a save-dialog caller for
 * every instance. Subclasses must assign _parsingTask before calling StopParsing, which reads it
 * without a null check.
 */
using NortaTia.Components;
using NortaTia.Dialogs;
using System.Threading.Tasks;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    public abstract class OpenDataFromBase
    {
        protected DialogCaller _dailogManager;
        protected Task<int> _parsingTask;
        public XmlDocSaveDialogCaller _saveDialogCaller;
        public OpenDataFromBase()
        {
            _saveDialogCaller = new XmlDocSaveDialogCaller();
            _dailogManager = new DialogCaller();
        }
        protected void StopParsing()
        {
            if (_parsingTask.IsCompleted)
                _parsingTask.Dispose();
            _dailogManager.CloseParsingDataWaitDialog();
        }
        /// <summary>
        /// The arguments change order on the way through: silentMode is passed before isFullPath,
        /// with an empty string between them.
        /// </summary>
        protected bool SaveResultToFile(System.Xml.Linq.XDocument doc, string fileName, bool isFullPath = false, bool silentMode = false)
        {
            return _saveDialogCaller.CallSaveDialog(doc, fileName, "", silentMode, isFullPath);
        }


    }
}
