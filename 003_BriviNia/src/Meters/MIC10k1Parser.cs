/*
 * Reads a MIC-10K1 meter's version frame and its measurement records, and turns them into a
 * ResultSet. ParseData accepts exactly four pages, each tagged with a marker word at byte 1052. It
 * joins their first 1052 bytes into one 4208-byte record and cuts that record into the eleven
 * blocks listed in ClientOffset and ClientSize. Each filled block is turned into results by this
 * class's Generate_ methods. The logger block gives page numbers that are read through the raw
 * handler as oscillograms, and every result is then named from the header XML. ParseData stores
 * its raw handler in a field before any page is read.
 */
using BriviNia.CommunicationHandlers.SDS;
using BriviNia.Meters.MIC.MIC10k1;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BriviNia.Structures;

namespace BriviNia.Meters
{
    partial class MIC10k1Parser : ParserBase
    {
        /// <summary>
        /// Backing field of the Structure property; nothing else in this code reads or writes it.
        /// </summary>
        private MemoryStructure _structure;
        /// <summary>
        /// Overwritten from the argument at the start of every ParseData call.
        /// </summary>
        List<List<uint>> LoggerStruct;
        /// <summary>
        /// Set at the start of every ParseData call and used there to find the first page of the
        /// raw data and read oscillogram pages, so ParseData must run before it is needed.
        /// </summary>
        SDSver2Raw raw;

        /// <summary>
        /// Byte offsets of the eleven blocks of a measurement record (4208 bytes joined from four
        /// pages): description, logger registration, RISO, RCONT, DD, SV1 to SV5 and BURN.
        /// </summary>
        int[] ClientOffset = { 0, 160, 208, 312, 424, 536, 648, 760, 872, 984, 1096 };

        /// <summary>
        /// Sizes in bytes of the blocks at ClientOffset.
        /// </summary>
        int[] ClientSize = { 160, 48, 104, 112, 112, 112, 112, 112, 112, 112, 112 };

        /// <summary>
        /// Formats value by the ranges with the rule of MRU200Parser.Format.
        /// </summary>
        private NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // A fresh MRU200Parser is made on every call only to borrow its formatting, so this
            // parser's result for a given range table and value matches MRU200's.
            return new MRU200Parser().Format(ranges, value);
        }

        /// <summary>
        /// An SV block has the layout of the RISO block. Its results are generated as for RISO
        /// (two-wire) or AUTOISO (automatic) and then moved to the section's own identificators,
        /// e.g. RISO_RISO_t1 to SV2RISO_Rt1ISO or AUTOISO_RL1N_UISO to SV2AUTOISO_RL1N_UISO.
        /// Results without an SV counterpart are dropped.
        /// </summary>
        private ResultSet Generate_SVnISO(RISO data, ResultSet resultset, SV sv)
        {
            // The block is generated into an empty ResultSet rather than into resultset, so the
            // renaming loop below touches only this block's results and never those already
            // collected.
            ResultSet plain = data.Typ_riso == TYPE_RISO.Wire_2 ? Generate_RISO(data, new ResultSet()) : Generate_AUTOISO(data, new ResultSet());
            foreach (Result res in plain.Results)
            {
                // Only a "_RISO_t1" to "_RISO_t3" suffix at the very end is rewritten:
                // "RISO_RISO_t2" becomes "RISO_Rt2ISO", while "AUTOISO_RL1N_UISO" passes
                // unchanged.
                string name = Regex.Replace(res.Identificator.ToString(), "_RISO_t([1-3])$", "_Rt$1ISO");
                MemoryStructure.ResultIdentificator identificator;
                // The SV name is prefixed, e.g. "SV3" + "RISO_Rt2ISO" gives "SV3RISO_Rt2ISO". A
                // result is kept only if that string parses, case-sensitively, to an existing
                // identificator; any other result is left out.
                if ((name.StartsWith("RISO") || name.StartsWith("AUTOISO")) &&
                    Enum.TryParse(sv.ToString() + name, out identificator))
                {
                    // The same Result object is relabelled and added, so its value and format
                    // carry over unchanged.
                    res.Identificator = identificator;
                    resultset.Results.Add(res);
                }
            }
            return resultset;
        }

        /// <summary>
        /// Leaves basicInformation untouched for this model.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            
        }

        /// <summary>
        /// Plain get and set of the stored memory structure, with no checks.
        /// </summary>
        public override MemoryStructure Structure
        {
            get
            {
                return _structure;
            }
            set
            {
                _structure = value;
            }
        }

        /// <summary>
        /// Fixed, whatever data has been parsed.
        /// </summary>
        public override Meter.MeterModel MeterModel
        {
            get
            {
                return Meter.MeterModel.MIC10k1;
            }
        }
        

        /// <summary>
        /// Returns null for frames shorter than 14 bytes or whose first eight ASCII characters are
        /// not "mic-10k1" in any letter case. Otherwise it returns a MeterBasicInformation with the
        /// name and software version filled in.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {

            //f4 36 36 33 34 37 2d 4d 49 43 2d 31 30 4b 31 2d 56 4a 30 37 2d 31 2e 36 30 2d 30 2d 30 39 30 30 30 33 34 31 39 c0 bc 5b 34 00 00 34 01 
            if (data.Length < 14)
            {
                // The length check also guarantees that Substring(9, 4) below, which needs 13
                // characters, cannot throw.
                return null;
            }
            MeterBasicInformation basicInf = new MeterBasicInformation();
            string s = Encoding.ASCII.GetString(data);

            // Logged through LogError for every frame tried, whether it matches or not.
            ProgramLog.LogError("Search: " + s.ToString() + ": MIC-10K1");

            if (s.Substring(0, 8).ToLower() != "mic-10k1")
                return null;

            // The disc value is fixed for this model and is not read from the frame.
            basicInf.Disc = "AB";
            basicInf.MeterName = s.Substring(0, 8);
            // Four characters from index 9, skipping the single character after the
            // eight-character name.
            basicInf.SoftwareVersion = s.Substring(9, 4);

            return basicInf;
        }

        /// <summary>
        /// Builds the results of one measurement record from its four pages. Any other page count
        /// gives no block results and no oscillograms. A page with the wrong marker returns at
        /// once, with only the results of pages already joined (none, because blocks are parsed
        /// only after all four pages pass).
        /// </summary>
        public ResultSet ParseData(List<byte[]> data, string path, List<List<uint>> _LoggerStruct, SDSver2Raw _raw)
        {
            // Both are stored in fields before anything is parsed; raw is later used for
            // oscillogram pages.
            LoggerStruct = _LoggerStruct;
            raw = _raw;

            // These hold parsed blocks so the oscillogram steps after the loop can tell whether a
            // block was present and read its type; they stay null for skipped blocks.
            DD_RISO DD = null;
            RISO RISO = null;
            RISO SV1 = null;
            RISO SV2 = null;
            BURN_RISO BURN = null;

            ProgramLog.LogError("Read Data: Lenght -" + data.Count.ToString());

            ResultSet result = new ResultSet();
               
            // Replaced when the logger block is read; the oscillogram steps also require their
            // block object to be non-null, so they run only when both conditions hold.
            Registration resultsList = new Registration();
            StringConventer str = new StringConventer();

            if (data.Count == 4)
            {
                // Four pages of 1052 payload bytes each: 4 × 1052 = 4208.
                byte[] SourceBytes = new byte[4208];

                for (int i = 0; i < data.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // The marker is the UInt16 at byte 1052, read in the machine's byte
                            // order, so each page must be at least 1054 bytes long. Page 0 must
                            // carry 0xA000, page 1 0xA001 and so on, which rejects pages given out
                            // of order.
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA000)
                            {
                                Array.Copy(data[i], 0, SourceBytes, 0, 1052);
                            }
                            else
                            {
                                // Returning here also skips the oscillogram and naming steps, so
                                // the caller gets an empty ResultSet.
                                return result;
                            }
                            break;
                        case 1:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA001)
                            {
                                // Page i is placed at i × 1052, giving offsets 0, 1052, 2104 and
                                // 3156.
                                Array.Copy(data[i], 0, SourceBytes, 1052, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                        case 2:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA002)
                            {
                                Array.Copy(data[i], 0, SourceBytes, 2104, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                        case 3:
                            if (BitConverter.ToUInt16(data[i], 1052) == 0xA003)
                            {
                                Array.Copy(data[i], 0, SourceBytes, 3156, 1052);
                            }
                            else
                            {
                                return result;
                            }
                            break;
                    }
                } //z 4 MIC10KPAGE zrobiony 4208
                List<byte[]> ListToRead = new List<byte[]>();
                // Copies each block into its own array, e.g. SV1 takes bytes 536 to 647. The last
                // block ends at byte 1208, so only the first pages' bytes are used here.
                for (int i = 0; i < ClientOffset.Length; i++)
                {
                    byte[] tmp = new byte[ClientSize[i]];
                    Array.Copy(SourceBytes, ClientOffset[i], tmp, 0, ClientSize[i]);
                    ListToRead.Add(tmp);
                }

                // The index matches the order of ClientOffset, so case n handles block n. A
                // continue inside the switch moves on to the next block.
                for (int i = 0; i < ListToRead.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            //Opis
                            // 0-160            character[160]
                            ProgramLog.LogError("Read Data: Description");
                            Result res = new Result();
                            res.Identificator = MemoryStructure.ResultIdentificator.DESCRIPTION;
                            // All 160 bytes are converted, so the description holds whatever
                            // characters StringConventer makes of unused trailing bytes.
                            res.Value = new string(str.GetChars(ListToRead[0]));
                            result.Results.Add(res);
                            break;
                        case 1:
                            //Logger -> Pobierane poza petla;
                            // 160-208          character[48]
                            ProgramLog.LogError("Read Data: Logger");
                            resultsList = new Registration();

                            // Four UInt16 page numbers at bytes 0, 2, 4 and 6. A value of 0xFFFF
                            // means no oscillogram is stored for that measurement.
                            resultsList.RISO = BitConverter.ToUInt16(ListToRead[i], 0);
                            resultsList.DD = BitConverter.ToUInt16(ListToRead[i], 2);
                            resultsList.SV = BitConverter.ToUInt16(ListToRead[i], 4);
                            resultsList.BURN = BitConverter.ToUInt16(ListToRead[i], 6);

                            break;
                        case 2:
                            //RISO 
                            // 208-312          character[104]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                // If any of the first four bytes is 0xFF, the block is treated as
                                // empty. No object is made, so its results and its oscillogram are
                                // both skipped.
                                continue;
                            }

                            ProgramLog.LogError("Read Data: RISO");
                            RISO = new RISO(ListToRead[i]);
                            // The type field in the block picks two-wire RISO results or automatic
                            // AUTOISO results.
                            if (RISO.Typ_riso == TYPE_RISO.Wire_2)
                            {
                                result = Generate_RISO(RISO, result);
                            }
                            else
                            {
                                result = Generate_AUTOISO(RISO, result);
                            }
                            break;
                        case 3:
                            //RCONT 
                            // 312-424          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                // Same empty-block rule; RCONT has no oscillogram step, so nothing
                                // else depends on it.
                                continue;
                            }

                            ProgramLog.LogError("Read Data: RCONT");
                            MIC.MIC10k1.RCONT RCONT = new MIC.MIC10k1.RCONT(ListToRead[i]);
                            result = Generate_RCONT(RCONT, result);
                            break;
                        case 4:
                            //DD 

                            // 424-536          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: DD");
                            // Kept in DD so the DD oscillogram below can use its type.
                            DD = new DD_RISO(ListToRead[i]);
                            result = Generate_DDISO(DD, result);
                            break;
                        case 5:
                            //SV1 
                            // 536-648          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: SV1");
                            // Only SV1 is kept in a variable read later, because the SV
                            // oscillogram takes its type from this block.
                            SV1 = new RISO(ListToRead[i]);
                            result = Generate_SVnISO(SV1, result, SV.SV1);
                            break;
                        case 6:
                            // 648-760          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: SV2");
                            RISO SV2DD = new RISO(ListToRead[i]);
                            // Stored only in a local variable, so it does not affect the SV
                            // oscillogram.
                            result = Generate_SVnISO(SV2DD, result, SV.SV2);
                            break;
                        case 7:
                            // 760-872          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: SV3");
                            RISO SV3 = new RISO(ListToRead[i]);
                            result = Generate_SVnISO(SV3, result, SV.SV3);
                            break;

                        case 8:
                            // 872-984          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: SV4");
                            RISO SV4DD = new RISO(ListToRead[i]);
                            result = Generate_SVnISO(SV4DD, result, SV.SV4);
                            break;
                        case 9:
                            //984-1096          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            ProgramLog.LogError("Read Data: SV5");
                            // Holds the SV5 block; it is not read after this point.
                            SV2 = new RISO(ListToRead[i]);
                            result = Generate_SVnISO(SV2, result, SV.SV5);
                            break;
                        case 10:
                            //1096-1208          character[112]
                            if (ListToRead[i][0] == 0xFF ||
                                ListToRead[i][1] == 0xFF ||
                                ListToRead[i][2] == 0xFF ||
                                ListToRead[i][3] == 0xFF)
                            {
                                continue;
                            }

                            BURN = new BURN_RISO(ListToRead[i]);
                            // The same two-wire or automatic choice as for RISO, with
                            // BURN-specific generators.
                            if (BURN.Typ_riso == TYPE_RISO.Wire_2)
                            {
                                ProgramLog.LogError("Read Data: BURN");
                                result = Generate_Burn(BURN, result);
                            }
                            else
                            {
                                ProgramLog.LogError("Read Data: BURN AUTOISO");
                                result = Generate_Burn_AutoIso(BURN, result);
                            }
                            break;
                    }
                }
            }
            // The logger gives a page number relative to the raw data, and the page read is first
            // page + number − 3. For example, first page 100 and RISO 5 read page 102. The two
            // identificators label the oscillogram results.
            if (resultsList.RISO != 0xFFFF && RISO != null)
            {
                UInt32 Ft = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, Ft + resultsList.RISO - 3),
                    resultsList.RISO,
                    Ft,
                    path,
                    result,
                    RISO.Typ_riso,
                    MemoryStructure.ResultIdentificator.OSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.OSCYLO_IL);
            }
            // Same steps for the BURN oscillogram, using the BURN block's type.
            if (resultsList.BURN != 0xFFFF && BURN != null)
            {
                UInt32 Ft = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, Ft + resultsList.BURN - 3),
                    resultsList.BURN,
                    Ft,
                    path,
                    result,
                    BURN.Typ_riso,
                    MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.BURNOSCYLO_IL);
            }
            // Same steps for the DD oscillogram, using the DD block's type.
            if (resultsList.DD != 0xFFFF && DD != null)
            {
                UInt32 Ft = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, Ft + resultsList.DD - 3),
                    resultsList.DD,
                    Ft,
                    path,
                    result,
                    DD.Typ_riso,
                    MemoryStructure.ResultIdentificator.DDOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.DDOSCYLO_IL);
            }
            // Uses the single SV page number from the logger and SV1's type. It runs only when SV1
            // was present, even if other SV blocks were filled.
            if (resultsList.SV != 0xFFFF && SV1 != null)
            {
                UInt32 Ft = raw.GetFirstPageNumberOfRaw(path);
                result = GenerateOscylo(raw.ReadPage(path, Ft + resultsList.SV - 3),
                    resultsList.SV,
                    Ft,
                    path,
                    result,
                    SV1.Typ_riso,
                    MemoryStructure.ResultIdentificator.SVOSCYLO_RISO,
                    MemoryStructure.ResultIdentificator.SVOSCYLO_IL);
            }

            // Each result's display name is looked up by its identificator's name in the "header"
            // XML, after all blocks and oscillograms have been added.
            MetersXmlHandler headerHandler = new MetersXmlHandler("header");
            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = headerHandler.GetHeaderName(result.Results[i].Identificator.ToString());
            }

            // The ResultSet that collected every generated result, each now carrying its header
            // name.
            return result;
        }
    }
}
