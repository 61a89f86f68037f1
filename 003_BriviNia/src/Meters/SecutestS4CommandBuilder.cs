/*
 * Creates the fixed command frames sent to the meter. Each call returns a new DataFrame, and the
 * two text commands are Windows-1252 encoded and end with a carriage return, like the meter's
 * other text commands.
 */
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class SecutestS4CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(new byte[] { 0x49, 0x44, 0x4E, 0x3F, 0x0d });
        }

        public DataFrame ReadStructureFrame()
        {
            return new DataFrame(new byte[] {  0x44, 0x41, 0x54, 0x41, 0x42, 0x41, 0x53, 0x45, 0x3A, 0x47, 0x45, 0x54, 0x3A,
                0x44, 0x41, 0x54, 0x41, 0x0A });
        }

        public DataFrame HasStructureImportFrame()
        {
            return new DataFrame(System.Text.Encoding.GetEncoding(1252).GetBytes("IDN:HAS:STRUCTURE_IMPORT\r"));
        }

        public DataFrame PrepareForNewDataBaseFrame()
        {
            return new DataFrame(System.Text.Encoding.GetEncoding(1252).GetBytes("DATABASE:SET:DATA\r"));
        }
    }
}
