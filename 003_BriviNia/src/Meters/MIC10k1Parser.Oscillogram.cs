/*
 * Decodes one raw logger page into two float series. It can first merge in earlier pages that are
 * linked to it, then adds the series to a result set as text values. After a 32-byte offset, each
 * page holds 8-byte records, each a pair of floats; decoding a page stops at a NaN record. When
 * SearchIndex finds an entry for the preceding page number, the pages listed in that LoggerStruct
 * row are read through raw.ReadPage and placed before the current page's samples. For the
 * multi-line types the merged series is cut into equal contiguous blocks, and each block is
 * preceded by a header result that names its line. The first-float results go straight into the
 * caller's set; the second-float results are gathered separately and appended after them at the
 * end.
 */
#region

using System;
using System.Collections.Generic;
using BriviNia.Meters.MIC;
using Result = BriviNia.Structures.Base.Result;

#endregion

namespace BriviNia.Meters
{
    internal partial class MIC10k1Parser : Parsers.ParserBase
    {
        #region OSCYLO

        /// <summary>
        /// Decodes the page in data, may merge earlier pages into it, and appends the results to
        /// resultset, which is changed in place and also returned. pageNR is used only to look up
        /// linked pages. FirstPage is the base from which each stored page entry becomes a page
        /// number, and pathLogger is passed through to raw.ReadPage. type selects how the merged
        /// series is split. RISO_IDN tags every first-float sample and selects the header family.
        /// IL_IDN tags every second-float sample. A type that matches no case yields only the two
        /// leading marker results.
        /// </summary>
        private Structures.Base.ResultSet GenerateOscylo(byte[] data, uint pageNR, uint FirstPage, string pathLogger,
            Structures.Base.ResultSet resultset, MIC.MIC10k1.TYPE_RISO type,
            Structures.Base.MemoryStructure.ResultIdentificator RISO_IDN,
            Structures.Base.MemoryStructure.ResultIdentificator IL_IDN)
        {
            
            // Receives the result of SearchIndex for the preceding page. Every case treats -1 as
            // having no linked pages and otherwise uses the value as a row index into
            // LoggerStruct. Each case assigns it before reading it, so it needs no initial value.
            int Index;
            // 链接多页数据
            Structures.Base.ResultSet tempResultSet = new Structures.Base.ResultSet();
            // Holds the first float of each record, filled in page order. This list and
            // IL_VALUE_LIST always grow together, one Add each per stored record, so index k in
            // one pairs with index k in the other. The block split later depends on both lists
            // having the same Count.
            var RISO_VALUE_LIST = new List<float>();
            // Holds the second float of each record, paired by index with RISO_VALUE_LIST. These
            // values end up tagged with IL_IDN in tempResultSet.
            var IL_VALUE_LIST = new List<float>();
            // Number of samples per block for the split types, computed as the merged count
            // divided by the number of blocks. The Wire_2 case does not split the series, so there
            // it stays 0.
            var logSize = 0;
            // Holds one float array per block of the first series, in block order. Element i is
            // the slice that follows the header written for block i.
            var riso_lines = new List<float[]>();
            // IL counterparts of riso_lines, cut at the same offsets, so riso_lines[i][j] and
            // il_lines[i][j] come from the same 8-byte record.
            var il_lines = new List<float[]>();
            // This is the first entry this call adds to resultset, whatever the type. It carries
            // RISO_IDN, and its value is the name of the ResultIdentificator member function
            // rather than a number. The same marker value is reused later for every block header,
            // so a consumer can tell headers from samples by this text.
            var resultRIso = new Result {Identificator = RISO_IDN, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()};
            resultset.Results.Add(resultRIso);
            // The matching IL marker goes into tempResultSet, not resultset. After the final merge
            // it therefore sits directly in front of the IL samples instead of next to the first
            // marker.
            var resultUIso = new Result {Identificator = IL_IDN, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()};
            tempResultSet.Results.Add(resultUIso);

            // 计算各接线类型的波形
            switch (type)
            {
                // Single-trace type: the merged series is written as one run, with no block split
                // and no header results. Output order is marker, all first-float samples, then,
                // after the merge, marker and all second-float samples.
                case MIC.MIC10k1.TYPE_RISO.Wire_2: // 2线
                    RISO_VALUE_LIST = new List<float>();
                    IL_VALUE_LIST = new List<float>();
                    // Records begin 32 bytes into the page and are 8 bytes long: one float at i
                    // and one at i + 4. A 64-byte page, for example, is read at i = 32, 40, 48 and
                    // 56, giving at most four records. The bytes after the offset are expected to
                    // form whole records; a trailing partial record makes BitConverter throw.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        // BitConverter.ToSingle reads the four bytes in the running machine's byte
                        // order, so the page bytes are interpreted with that platform's
                        // endianness.
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // In this case the current page ends at the first record where either
                        // float is NaN. That record is not stored, and no later records are read
                        // even if they hold numbers.
                        if (float.IsNaN(Riso) || float.IsNaN(Uiso))
                            break;
                        // Both floats of a record are stored together, so the two lists never
                        // differ in length.
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Looks up the page before this one. pageNR is unsigned, so for pageNR 0 the
                    // subtraction wraps to uint.MaxValue rather than giving -1.
                    Index = SearchIndex(pageNR - 1);
                    // Without a match, the lists keep only the current page's samples. With a
                    // match, the linked pages are decoded and placed ahead of them.
                    if (Index != -1)
                    {
                        // These fresh lists receive the linked pages first. The merged order is
                        // therefore the linked pages in LoggerStruct order, followed by the
                        // current page.
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Visits the page entries of the matched LoggerStruct row in their stored
                        // order; that order becomes the order of the merged series.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // Each row entry is turned into a page number relative to FirstPage
                            // and read from pathLogger. The data parameter is reused as the
                            // buffer. This does no harm because the current page was fully decoded
                            // above, before this loop starts.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // Linked pages are scanned only up to 32 bytes before their end,
                            // unlike the current page. For a 512-byte page, j takes the values 32,
                            // 40, … 472 while j < 480, so at most 56 records are read.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                // Reads the same two-float record from the linked page, at offset
                                // j.
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // Here a record stops the page only when both floats are NaN; a
                                // record with a single NaN is stored, NaN included. Stopping ends
                                // only the page being scanned, and the outer loop goes on with the
                                // next linked page.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // Appends the current page's samples after all the linked-page samples,
                        // keeping the pairs aligned through the shared index i.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // The merged lists replace the originals, so all the output code below
                        // works on the combined series.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // Writes one first-float result and one second-float result per sample, in
                    // series order. float.ToString() formats with the current culture, so the
                    // decimal separator in Value depends on the culture the program runs under.
                    for (var k = 0; k < RISO_VALUE_LIST.Count; k++)
                    {
                        // A new Result is built for every sample. If the same object were reused,
                        // the list would hold one reference many times, and all of those entries
                        // would show the last value.
                        resultRIso = new Result()
                        {
                            Identificator = RISO_IDN,
                            Value = RISO_VALUE_LIST[k].ToString()
                        };
                        resultset.Results.Add(resultRIso);
                        resultUIso = new Result()
                        {
                            Identificator = IL_IDN,
                            Value = IL_VALUE_LIST[k].ToString()
                        };
                        // IL results wait in tempResultSet. Here the count of IL entries grows by
                        // exactly as much as the count of resultset entries, which the final merge
                        // depends on.
                        tempResultSet.Results.Add(resultUIso);
                    }

                    break;
                // Three-block type: the merged series is treated as three equal contiguous blocks,
                // headed by the L1G, L2G and L3G identificators of the family that RISO_IDN
                // selects.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Cable: // 3线
                    // Same record layout as the single-trace case, starting at byte 32 with an
                    // 8-byte stride over the whole page.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // In this case the current page stops only at a record whose two floats
                        // are both NaN; a single NaN is stored as a value.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // The lookup and merge repeat the single-trace steps: pages from the matched
                    // LoggerStruct row first, then this page.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        // New lists collect the linked pages, so they come before the current
                        // page's samples in the merged series.
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Reads each page named in the LoggerStruct row in row order. A row with
                        // no entries leaves only the current page's samples.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // data now holds the linked page. The current page's records were
                            // already copied into the lists, so they are not lost.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // Linked pages stop 32 bytes short of their end. The current page,
                            // scanned above, runs to its full length.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // A record with both floats NaN ends this linked page; the scan
                                // then moves to the next page in the row.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // Puts the current page's samples last, after every linked page, still
                        // paired by index.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // From here on, RISO_VALUE_LIST and IL_VALUE_LIST hold the merged series
                        // that gets split into blocks.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // Integer division. With 301 merged samples, logSize is 100, the blocks cover
                    // indices 0–99, 100–199 and 200–299, and sample 300 is never written. With
                    // fewer than three samples, logSize is 0 and every block is empty, yet all
                    // three headers are still written below.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 3);
                    // Fresh lists hold this call's blocks in order, so riso_lines.Count equals the
                    // number of blocks, three here.
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // Block j copies logSize values starting at j * logSize. The blocks never
                    // overlap and keep the stored order.
                    for (var j = 0; j < 3; j++)
                    {
                        // A new array per block means each element of riso_lines is its own buffer
                        // and is not shared with the next block.
                        float[] values = new float[logSize];
                        // ToArray makes a full copy of the list, and Array.Copy then takes the
                        // slice from it. The list holds at least 3 × logSize elements, so the
                        // slice is always in range.
                        Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                        // Blocks are added in index order, so riso_lines[0] is the first third of
                        // the series.
                        riso_lines.Add(values);
                        // A second array is needed for the IL slice; reusing the one just added
                        // would overwrite the resistance block stored in riso_lines.
                        values = new float[logSize];
                        // The IL slice uses the same start and length, which keeps the two series
                        // paired inside each block.
                        Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                        il_lines.Add(values);
                    }

                    // For each block, first a header pair naming the line is written, then that
                    // block's samples. Both sets receive entries in the same order, so after the
                    // merge the IL block repeats the header layout of the first block.
                    for (var i = 0; i < riso_lines.Count; i++)
                    {
                        // The block index chooses the line: 0 maps to the L1G identificators, 1 to
                        // L2G and 2 to L3G.
                        switch (i)
                        {
                            // First block, indices 0 to logSize − 1.
                            case 0:
                                // RISO_IDN chooses one of four identificator families: OSCYLO,
                                // BURNOSCYLO, SVOSCYLO or DDOSCYLO. Any other value matches no
                                // case, so this block gets no header, while its samples are still
                                // written by the loop below.
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: the L1G header goes to resultset, and its IL
                                    // counterpart goes to tempResultSet.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:

                                        // Headers carry the function marker value instead of a
                                        // number. That is how they differ from the sample results
                                        // that follow them.
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        // resultRIso is reassigned here, but the results already
                                        // added are separate objects, so changing the variable
                                        // does not alter them.
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        // The IL header is queued in tempResultSet at the same
                                        // position as the resistance header, which keeps the two
                                        // blocks aligned after the merge.
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L1G header pair for the first block.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L1G header pair for the first block.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L1G header pair for the first block.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                // Leaves only the block-index switch; control falls to the sample
                                // loop for this block.
                                break;
                            // Second block, indices logSize to 2 × logSize − 1, which is 100–199
                            // for 301 samples.
                            case 1:
                                // Same family choice as for the first block; only the line part of
                                // the identificator changes, to L2G.
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Third and last block of this type, ending at index 3 × logSize − 1.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                        }

                        // Samples inside a block carry the generic RISO_IDN and IL_IDN, not the
                        // line identificator. Which line a sample belongs to can be told only from
                        // the most recent header written before it.
                        for (var j = 0; j < riso_lines[i].Length; j++)
                        {
                            // One new Result per value, as in the single-trace case.
                            resultRIso  = new Result();
                            resultRIso.Identificator= RISO_IDN;
                            resultRIso.Value = riso_lines[i][j].ToString();
                            // The sample goes right after its block header in resultset.
                            resultset.Results.Add(resultRIso );

                            resultUIso = new Result();
                            resultUIso.Identificator = IL_IDN;
                            resultUIso.Value = il_lines[i][j].ToString();
                            // Its IL partner goes to tempResultSet at the matching position.
                            tempResultSet.Results.Add(resultUIso);
                        }
                    }

                    // The IL entries are still in tempResultSet; they are merged after the switch.
                    break;
                // Four-block type: the same three line headers as the three-block type, plus an NG
                // header for the fourth block.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Cable: // 4线
                    // Decodes the current page into the two lists before any linked page is read.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // Both floats NaN ends the current page; a record with one NaN is kept.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Finds the linked-page row for the preceding page; -1 leaves the current page
                    // alone.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Linked pages are decoded in their row order, ahead of the current page.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // The page number comes from FirstPage and the row entry. The buffer
                            // is reused, since the current page is already decoded.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // The last 32 bytes of each linked page are not scanned.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // Stops only this linked page; any later pages in the row are
                                // still read.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // Adds the current page's samples after the linked ones.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // The merged lists take the place of the single-page ones.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // With 400 samples, logSize is 100 and the blocks are 0–99, 100–199, 200–299
                    // and 300–399. With 403 samples, the last three are never written.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 4);
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // Four slices at offsets 0, logSize, 2 × logSize and 3 × logSize.
                    for (var j = 0; j < 4; j++)
                    {
                        float[] values = new float[logSize];
                        // Copies the resistance slice for block j from a fresh array copy of the
                        // list.
                        Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                        riso_lines.Add(values);
                        values = new float[logSize];
                        // IL slice at the same offset and length, so the pairs stay together.
                        Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                        il_lines.Add(values);
                    }

                    // Header pair then samples, once for each of the four blocks.
                    for (var i = 0; i < riso_lines.Count; i++)
                    {
                        // Block index to line: 0 → L1G, 1 → L2G, 2 → L3G, 3 → NG.
                        switch (i)
                        {
                            // First block, indices 0 to logSize − 1.
                            case 0:
                                // Family chosen by RISO_IDN. Any value outside the four handled
                                // ones writes no header but still writes the samples.
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Second block, 100–199 when there are 400 samples.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Third block, 200–299 when there are 400 samples.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Fourth block (300–399 when there are 400 samples) gets the NG
                            // headers, which the three-block type never writes.
                            case 3:
                                // Same four families; only the line part changes, to NG.
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: NG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: NG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: NG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: NG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                        }

                        // Writes block i's values under the generic identificators, directly after
                        // that block's header.
                        for (var j = 0; j < riso_lines[i].Length; j++)
                        {
                            resultRIso  = new Result();
                            resultRIso.Identificator = RISO_IDN;
                            resultRIso.Value = riso_lines[i][j].ToString();
                            resultset.Results.Add(resultRIso );

                            resultUIso = new Result();
                            resultUIso.Identificator = IL_IDN;
                            resultUIso.Value = il_lines[i][j].ToString();
                            tempResultSet.Results.Add(resultUIso);
                        }
                    }

                    // End of the four-block type; IL results are still waiting for the merge.
                    break;
                // Five-block type: headers L1G, L2G, L3G, NG and PEG for five equal blocks, in
                // that order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Cable: // 5线
                    // The same current-page decoding as the other split types, starting at byte
                    // 32.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // Both floats NaN stop the current page.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Linked-page lookup for the preceding page; with no match the series is this
                    // page alone.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Each page in the matched row is decoded in row order.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // Reads the linked page into data; the current page's values are
                            // already in the lists.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // Scanning stops 32 bytes before the end of each linked page.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // A NaN pair ends the linked page; the row loop continues.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // The current page's samples go after the linked pages.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // The merged series replaces the single-page one.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // With 503 samples, logSize is 100 and the fifth block covers 400–499; samples
                    // 500–502 are not written. With four or fewer samples, the five headers are
                    // written with empty blocks.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 5);
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // Five slices, one per header in the switch below.
                    for (var j = 0; j < 5; j++)
                    {
                        float[] values = new float[logSize];
                        // Resistance slice j from a copy of the merged list.
                        Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                        riso_lines.Add(values);
                        values = new float[logSize];
                        // Matching IL slice.
                        Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                        il_lines.Add(values);
                    }

                    // Header pair then samples for each of the five blocks.
                    for (var i = 0; i < riso_lines.Count; i++)
                    {
                        switch (i)
                        {
                            // First block: L1G headers for whichever family RISO_IDN names.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L1G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Second block: L2G headers.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L2G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Third block: L3G headers.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L3G header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3G,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3GISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3G, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Fourth block: NG headers.
                            case 3:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: NG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NG,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_NGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Fifth block, from 4 × logSize to 5 × logSize − 1, gets the PEG
                            // headers that only this type writes.
                            case 4:
                                // Family choice for the PEG header; an unmatched RISO_IDN leaves
                                // the fifth block without a header.
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: PEG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_PEGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_PEG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: PEG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_PEGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_PEG,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: PEG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_PEGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_PEG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: PEG header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_PEGISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_PEG, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                        }

                        // Values of block i follow its header, tagged with RISO_IDN and IL_IDN.
                        for (var j = 0; j < riso_lines[i].Length; j++)
                        {
                            resultRIso  = new Result();
                            resultRIso.Identificator = RISO_IDN;
                            resultRIso.Value = riso_lines[i][j].ToString();
                            resultset.Results.Add(resultRIso );

                            resultUIso = new Result();
                            resultUIso.Identificator = IL_IDN;
                            resultUIso.Value = il_lines[i][j].ToString();
                            tempResultSet.Results.Add(resultUIso);
                        }
                    }

                    // End of the five-block type.
                    break;
                // Three-block type with a different line set: blocks 0, 1 and 2 are headed NPE,
                // L1N and L1PE.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Wire: // 3Wire
                    // Decodes the current page from byte 32 in 8-byte records.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // Both-NaN records end the current page.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Same linked-page lookup as the other types.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Linked pages are read in row order and placed before the current page.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // Reads the page into the data buffer; the current page is already
                            // decoded.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // Linked pages skip their final 32 bytes.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // Both floats NaN ends this linked page only.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // The current page is appended after the linked pages.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // Switches to the merged series.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // Three equal blocks, as in the other three-block type. For 150 samples,
                    // logSize is 50 and the blocks are 0–49, 50–99 and 100–149.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 3);
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // One slice per header: NPE, L1N, L1PE.
                    for (var j = 0; j < 3; j++)
                    {
                        float[] values = new float[logSize];
                        // Resistance slice j of length logSize.
                        Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                        riso_lines.Add(values);
                        values = new float[logSize];
                        // IL slice at the same position.
                        Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                        il_lines.Add(values);
                    }

                    // Header pair then samples for each block.
                    for (var i = 0; i < riso_lines.Count; i++)
                    {
                        switch (i)
                        {
                            // First block uses the NPE identificators, not L1G as in the other
                            // three-block type.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: NPE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: NPE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: NPE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: NPE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Second block uses L1N.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L1N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L1N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L1N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Third block uses L1PE.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1PE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // BURNOSCYLO family: L1PE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // SVOSCYLO family: L1PE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    // DDOSCYLO family: L1PE header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                        }

                        // The block's samples come after its header.
                        for (var j = 0; j < riso_lines[i].Length; j++)
                        {
                            resultRIso  = new Result();
                            resultRIso.Identificator = RISO_IDN;
                            resultRIso.Value = riso_lines[i][j].ToString();
                            resultset.Results.Add(resultRIso );

                            resultUIso = new Result();
                            resultUIso.Identificator = IL_IDN;
                            resultUIso.Value = il_lines[i][j].ToString();
                            tempResultSet.Results.Add(resultUIso);
                        }
                    }

                    // End of this three-block type.
                    break;
                // Splits into six blocks, with headers L1N, L1L2, L2N, L1L3, L2L3 and L3N in that
                // order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Wire: // 4Wire
                    // Current-page decoding, as in the other types.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // Both floats NaN ends the current page.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Linked-page lookup for pageNR − 1.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Linked pages come first, in row order.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // The buffer is reused for each linked page.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // Linked pages leave out their last 32 bytes.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // Both-NaN ends the linked page.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // The current page goes last.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // The merged series replaces the single-page lists.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // The divisor 6 matches the six headers below. For 600 samples each block
                    // holds 100. For 5 samples logSize is 0, and six headers are written with no
                    // samples between them.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 6);
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // Six slices, block j starting at j × logSize.
                    for (var j = 0; j < 6; j++)
                    {
                        float[] values = new float[logSize];
                        // Resistance slice j.
                        Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                        riso_lines.Add(values);
                        values = new float[logSize];
                        // IL slice j.
                        Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                        il_lines.Add(values);
                    }

                    // Header pair then samples for each of the six blocks.
                    for (var i = 0; i < riso_lines.Count; i++)
                    {
                        switch (i)
                        {
                            // Block 0: L1N.
                            case 0:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1N header pair. The other three families
                                    // follow the same pattern with their own L1N identificators.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Block 1: L1L2.
                            case 1:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1L2 header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Block 2: L2N.
                            case 2:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L2N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Block 3: L1L3.
                            case 3:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L1L3 header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Block 4: L2L3.
                            case 4:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L2L3 header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3,
                                            Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                            // Block 5, the last one, from 5 × logSize to 6 × logSize − 1: L3N.
                            case 5:
                                switch (RISO_IDN)
                                {
                                    // OSCYLO family: L3N header pair.
                                    case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                    case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                        resultRIso  = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        resultset.Results.Add(resultRIso );

                                        resultUIso = new Result
                                        {
                                            Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                        };
                                        tempResultSet.Results.Add(resultUIso);

                                        break;
                                }

                                break;
                        }

                        // Samples of block i follow its header.
                        for (var j = 0; j < riso_lines[i].Length; j++)
                        {
                            resultRIso  = new Result();
                            resultRIso.Identificator = RISO_IDN;
                            resultRIso.Value = riso_lines[i][j].ToString();
                            resultset.Results.Add(resultRIso );

                            resultUIso = new Result();
                            resultUIso.Identificator = IL_IDN;
                            resultUIso.Value = il_lines[i][j].ToString();
                            tempResultSet.Results.Add(resultUIso);
                        }
                    }

                    // End of the six-block type.
                    break;
                // Ten-block type, with headers NPE, L1N, L1PE, L1L2, L2N, L2PE, L1L3, L2L3, L3N
                // and L3PE in block order.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Wire: // 5Wire
                    // Current-page decoding from byte 32.
                    for (var i = 32; i < data.Length; i += 8)
                    {
                        var Riso = BitConverter.ToSingle(data, i);
                        var Uiso = BitConverter.ToSingle(data, i + 4);
                        // Both floats NaN ends the current page.
                        if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                            break;
                        RISO_VALUE_LIST.Add(Riso);
                        IL_VALUE_LIST.Add(Uiso);
                    }

                    // Linked-page lookup.
                    Index = SearchIndex(pageNR - 1);
                    if (Index != -1)
                    {
                        var VALUE = new List<float>();
                        var UISO_VALUE = new List<float>();

                        // Linked pages are decoded first, in row order.
                        for (var i = 0; i < LoggerStruct[Index].Count; i++)
                        {
                            // Each linked page replaces the data buffer in turn.
                            data = raw.ReadPage(pathLogger, (FirstPage + LoggerStruct[Index][i] - 3));
                            // The final 32 bytes of each linked page are not scanned.
                            for (var j = 32; j < data.Length - 32; j += 8)
                            {
                                var Riso = BitConverter.ToSingle(data, j);
                                var Uiso = BitConverter.ToSingle(data, j + 4);
                                // A both-NaN record ends this linked page.
                                if (float.IsNaN(Riso) && float.IsNaN(Uiso))
                                    break;
                                VALUE.Add(Riso);
                                UISO_VALUE.Add(Uiso);
                            }
                        }

                        // The current page follows the linked pages.
                        for (var i = 0; i < RISO_VALUE_LIST.Count; i++)
                        {
                            VALUE.Add(RISO_VALUE_LIST[i]);
                            UISO_VALUE.Add(IL_VALUE_LIST[i]);
                        }

                        // The merged series is used from here on.
                        RISO_VALUE_LIST = VALUE;
                        IL_VALUE_LIST = UISO_VALUE;
                    }

                    // For 1000 samples, logSize is 100 and block j covers 100 × j to 100 × j + 99.
                    // For 1009 samples, the last nine are dropped.
                    logSize = Convert.ToInt32(RISO_VALUE_LIST.Count / 10);
                    // These fresh lists stay empty if logSize is zero.
                    riso_lines = new List<float[]>();
                    il_lines = new List<float[]>();
                    // Only this type checks for zero. With fewer than ten merged samples, nothing
                    // is written here at all, neither headers nor samples, so the output holds
                    // just the two leading markers. The other split types still write their
                    // headers with empty blocks.
                    if (logSize != 0)
                    {
                        // Ten slices, one per header.
                        for (var j = 0; j < 10; j++)
                        {
                            float[] values = new float[logSize];
                            // Resistance slice j from a copy of the merged list.
                            Array.Copy(RISO_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);

                            riso_lines.Add(values);
                            values = new float[logSize];
                            // IL slice j at the same offset.
                            Array.Copy(IL_VALUE_LIST.ToArray(), j * logSize, values, 0, logSize);
                            il_lines.Add(values);
                        }

                        // Header pair then samples for each of the ten blocks.
                        for (var i = 0; i < riso_lines.Count; i++)
                        {
                            // Block index 0 to 9 picks the line in the order given at the case
                            // label.
                            switch (i)
                            {
                                // Block 0: NPE.
                                case 0:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: NPE header pair. BURNOSCYLO, SVOSCYLO and
                                        // DDOSCYLO follow with their own NPE identificators.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_NPEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_NPE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 1: L1N.
                                case 1:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L1N header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 2: L1PE.
                                case 2:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L1PE header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1PE,
                                                Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 3: L1L2.
                                case 3:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L1L2 header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1L2ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L2, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 4: L2N.
                                case 4:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L2N header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2N,
                                                Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 5: L2PE, a line that only this type writes.
                                case 5:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L2PE header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2PE,
                                                Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 6: L1L3.
                                case 6:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L1L3 header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L1L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L1L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 7: L2L3.
                                case 7:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L2L3 header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L2L3,
                                                Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L2L3ISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L2L3, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 8: L3N.
                                case 8:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L3N header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3NISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3N, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                                // Block 9, the last one, from 9 × logSize to 10 × logSize − 1:
                                // L3PE, also written only by this type.
                                case 9:
                                    switch (RISO_IDN)
                                    {
                                        // OSCYLO family: L3PE header pair.
                                        case Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_L3PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.OSCYLO_IL_L3PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_L3PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.BURNOSCYLO_IL_L3PE,
                                                Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_L3PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.SVOSCYLO_IL_L3PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                        case Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_RISO:
                                            resultRIso  = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_L3PEISO, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            resultset.Results.Add(resultRIso );

                                            resultUIso = new Result
                                            {
                                                Identificator = Structures.Base.MemoryStructure.ResultIdentificator.DDOSCYLO_IL_L3PE, Value = Structures.Base.MemoryStructure.ResultIdentificator.function.ToString()
                                            };
                                            tempResultSet.Results.Add(resultUIso);

                                            break;
                                    }

                                    break;
                            }

                            // Samples of block i follow its header, under the generic
                            // identificators.
                            for (var j = 0; j < riso_lines[i].Length; j++)
                            {
                                resultRIso  = new Result();
                                resultRIso.Identificator = RISO_IDN;
                                resultRIso.Value = riso_lines[i][j].ToString();
                                resultset.Results.Add(resultRIso );

                                resultUIso = new Result();
                                resultUIso.Identificator = IL_IDN;
                                resultUIso.Value = il_lines[i][j].ToString();
                                tempResultSet.Results.Add(resultUIso);
                            }
                        }
                    }

                    // End of the ten-block type.
                    break;
            }
            // Appends the whole IL block after all first-series results. Every add to resultset in
            // this call was paired with an add to tempResultSet, so the IL block has exactly as
            // many entries as this call added to resultset, and the k-th entry of each
            // corresponds.
            for (var i = 0; i < tempResultSet.Results.Count; i++)
            {
                // The Result objects themselves are added, not copies, so the same instances now
                // sit in resultset.
                resultset.Results.Add(tempResultSet.Results[i]);
            }
            // Returns the same ResultSet instance that was passed in, now extended; the caller's
            // reference sees all the new entries.
            return resultset;
        }

        #endregion
    }
}
