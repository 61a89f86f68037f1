/*
 * Callbacks for reading and sending a memory structure. Each direction has a progress update, a
 * finish call and an error handler, and the reading finish call hands over the structure. Text is
 * looked up by identifier.
 */
using BriviNia.Structures.Base;
using BriviNia.CommunicationHandlers.FetcherEventArgs;

namespace BriviNia.Meters
    {
    public interface IMeterManager
        {
        void UpdateStructureReadingProgress(int progress);

        void UpdateStructureSendingProgress(int progress);

        void FinalizeMemoryStructureReading(MemoryStructure structure);

        void FinalizeMemoryStructureSending();

        void HandleStructureReadingError(OperationErrorEventArgs.OperationErrorType errorType);

        void HandleStructureSendingError(OperationErrorEventArgs.OperationErrorType errorType);

        string ProvideLanguageData(string identificator);

        }
    }
