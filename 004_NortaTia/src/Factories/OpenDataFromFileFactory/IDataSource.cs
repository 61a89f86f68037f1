/*
 * Contract for opening data from a file, optionally silently with an output file.
 */
namespace NortaTia.Factories.OpenDataFromFileFactory
{
    public interface IDataSource
    {
        int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null);
    }
}
