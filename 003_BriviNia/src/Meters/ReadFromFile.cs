/*
 * Loads a meter's memory from a folder of .bin dump files. A path to any .bin file selects its
 * folder, which must hold more than two files, including BAGEL.bin, IMG0.bin and IMG1.bin. On
 * success it creates a MIC10k1 Meter, hands the two image files to MIC10k1FromFile, and relays
 * that reader's structure event through StructureFromFile. Failures are reported only through
 * ErrorEnum, chosen from the exception message.
 */
using System;
using System.IO;

namespace BriviNia.Meters
{
  public class ReadFromFile
  {
    public delegate void Error(OperationErrorEventArgs.OperationErrorType error);

    public delegate void StructureFrom(StructureReadEventArgs structure);

    public event StructureFrom StructureFromFile;

    public event Error ErrorEnum;

    /// <summary>
    /// Null until a Read call gets past the file checks.
    /// </summary>
    private Meter meter;

    public Meter Meter { get { return meter; } }

    private enum FilesMIC
    {
      BAGEL,
      IMG0,
      IMG1
    }

    public ReadFromFile()
    {
    }

    public void Read(string path)
    {
      try
      {

        // The extension test ignores case, so "DUMP.BIN" is accepted; any other extension ends in
        // Unknown_Format.
        if (Path.GetExtension(path).ToLower() == ".bin")
        {
          path = Path.GetDirectoryName(path);

          if (Directory.GetFiles(path).Length > 2)
          {
            // Runs for enum values 0 to 2, so the required file names come from the FilesMIC
            // member names; renaming a member changes which file is required.
            for (int i = 0; i < (int)FilesMIC.IMG1 + 1; i++)
            {
              if (!File.Exists(path + "\\\\" + ((FilesMIC)i).ToString() + ".bin"))
                throw new Exception("missing files");
            }
            FileStream verFile = new FileStream(path + "\\\\" + FilesMIC.BAGEL.ToString() + ".bin", FileMode.Open);

            byte[] verMIC10k1 = new byte[7];

            verFile.Position = 8;

            verFile.Read(verMIC10k1, 0, 7);

            meter = new Meter();

            meter.Model = Meter.MeterModel.MIC10k1;

            meter.BasicInformation.MeterName = Meter.MeterModel.MIC10k1.ToString();

            verFile.Close();

            string path1 = path + "\\" + FilesMIC.IMG0.ToString() + ".bin";

            string path2 = path + "\\" + FilesMIC.IMG1.ToString() + ".bin";

            MIC10k1FromFile file = new MIC10k1FromFile(path1, path2,meter.Model);

            file.StructFromFile += new MIC10k1FromFile.StructureFrom(fromfile_StructFromFile);

            file.Read();
          }
          else
            throw new Exception("missing files");
        }
        else
          throw new Exception("Unknown Format");
      }
      catch (Exception exc)
      {
        // Case labels must match the thrown messages exactly. Any other exception, including one
        // from MIC10k1FromFile.Read, maps to TransferError. ErrorEnum is invoked without a null
        // check, so it needs a subscriber before Read is called.
        switch(exc.Message)
        {
          case "Unknown Format":
               ErrorEnum(OperationErrorEventArgs.OperationErrorType.Unknown_Format);
               break;
          case "missing files":
               ErrorEnum(OperationErrorEventArgs.OperationErrorType.FileNotFound);
               break;
          default:
               ErrorEnum(OperationErrorEventArgs.OperationErrorType.TransferError);
               break;
        }
      }
    }

    void fromfile_StructFromFile(StructureReadEventArgs structure)
    {
      StructureFromFile(structure);
    }
  }
}
