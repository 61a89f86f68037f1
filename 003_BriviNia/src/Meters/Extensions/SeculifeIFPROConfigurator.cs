/*
 * Reads a fixed set of measurements from a SeculifeIFPRO meter and reports them as one
 * configuration test result. getConfiguration opens communication, then for each of the four
 * channels CH1 to CH4 asks the command builder for sixteen frames in a fixed order. Each frame
 * goes through RetrieveMeterRespond, and the parsed string is stored under the matching result
 * identifier. RetrieveMeterRespond retries each frame and sets the shared m_readingMissing flag
 * when a reading never arrives. getConfiguration resets that flag before the first reading and
 * checks it after communication stops to choose between PASS and FAIL. Results leave the class
 * only through RaiseTestResultsRetrieved, and a failure to open communication only through
 * RaiseOperationError.
 */
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;
using System;
using System.Threading;

namespace BriviNia.Meters.Extensions
{
    /// <summary>
    /// Configurator bound to a single SeculifeIFPRO meter. It relies on the base class for the
    /// communication manager, synchronous command execution and the result and error events, and
    /// adds the sequence of readings and the retry policy on top of them.
    /// </summary>
    public class SeculifeIFPROConfigurator : MeterConfiguratorBase
    {

        /// <summary>
        /// Parser of results into correct string
        /// </summary>
        private SeculifeIFPROParser m_parser;

        /// <summary>
        /// Command builder for SeculifeIFPRO
        /// </summary>
        private SeculifeIFPROCommandBuilder m_commandBuilder;

        /// <summary>
        /// Set when a reading got no answer after all attempts
        /// </summary>
        private bool m_readingMissing;

        /// <summary>
        /// The base constructor runs before the model check, so the base sees the meter even when
        /// the model is wrong. Only the builder and parser creation is skipped in that case.
        /// </summary>
        public SeculifeIFPROConfigurator(Meter meter)
            : base(meter)
        {
            // Any other meter model is rejected with a plain Exception. This means an instance
            // whose constructor returned always has a non-null builder and parser.
            if (meter.Model != Meter.MeterModel.SeculifeIFPRO)
            {
                throw new Exception("Meter must be SeculifeIFRPO!");
            }
            // The builder and parser are created once here and reused for all 64 readings of every
            // getConfiguration call.
            m_commandBuilder = new SeculifeIFPROCommandBuilder();
            m_parser = new SeculifeIFPROParser();
        }

        /// <summary>
        /// Runs synchronously and blocks the caller for the whole session. Each attempt is followed
        /// by a 500 ms sleep, so 64 readings that all succeed on the first try still take at least
        /// 64 × 0.5 = 32 seconds. If every reading uses all ten attempts, the sleeps alone come to
        /// 64 × 10 × 0.5 = 320 seconds.
        /// </summary>
        public void getConfiguration()
        {
            // If communication cannot be started, only the serial port error is raised. No test
            // result is produced, and StopCommunication is not called because nothing was opened.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            // The evaluation is set to PASS before any reading is taken. A reading that gets no
            // answer is stored as an empty string and turns the evaluation to FAIL.
            m_readingMissing = false;
            // The node is typed as a Configuration test. Every reading below is added to its
            // MeasurementResults under its own identifier.
            TestMemoryNode result = new TestMemoryNode();
            result.Evaluation = MemoryStructure.Evaluate.PASS;
            result.NodeType = MemoryStructure.NodeType.Test;
            result.TestType = MemoryStructure.TestType.Configuration;
            // Readings are taken strictly one after another, one command at a time, in the order
            // written. A reading that is never answered is still added, as the empty or null
            // string RetrieveMeterRespond returns, so every identifier gets an entry. Sixteen
            // readings per channel start here for CH1.
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.Seconds(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.Pressure(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.Volume(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_INST_FLOW, this.RetrieveMeterRespond(m_commandBuilder.INSTFlow(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_PERCENTERROR, this.RetrieveMeterRespond(m_commandBuilder.PERcenterror(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_PEAK_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.PEAKSeconds(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_PEAK_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.PEAKPressure(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_ALARM_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.ALARMseconds(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_MAX_INST, this.RetrieveMeterRespond(m_commandBuilder.MAXInst(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_MIN_INST, this.RetrieveMeterRespond(m_commandBuilder.MINInst(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_BOLUS_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_BOLUS_AVG_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGVolume(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_BOLUS_AVG_DURATION, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGDuration(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_BOLUS_AVG_INTERNAL, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGInternal(SeculifeIFPROCommandBuilder.Channel.CH1)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH1_BOLUS_COUNT, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_COUnt(SeculifeIFPROCommandBuilder.Channel.CH1)));
            // CH2 repeats the same sixteen readings in the same order as CH1, with only the
            // channel argument changed.
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.Seconds(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.Pressure(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.Volume(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_INST_FLOW, this.RetrieveMeterRespond(m_commandBuilder.INSTFlow(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_PERCENTERROR, this.RetrieveMeterRespond(m_commandBuilder.PERcenterror(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_PEAK_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.PEAKSeconds(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_PEAK_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.PEAKPressure(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_ALARM_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.ALARMseconds(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_MAX_INST, this.RetrieveMeterRespond(m_commandBuilder.MAXInst(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_MIN_INST, this.RetrieveMeterRespond(m_commandBuilder.MINInst(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_BOLUS_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_BOLUS_AVG_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGVolume(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_BOLUS_AVG_DURATION, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGDuration(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_BOLUS_AVG_INTERNAL, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGInternal(SeculifeIFPROCommandBuilder.Channel.CH2)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH2_BOLUS_COUNT, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_COUnt(SeculifeIFPROCommandBuilder.Channel.CH2)));
            // CH3 follows the same sixteen-reading pattern.
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.Seconds(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.Pressure(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.Volume(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_INST_FLOW, this.RetrieveMeterRespond(m_commandBuilder.INSTFlow(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_PERCENTERROR, this.RetrieveMeterRespond(m_commandBuilder.PERcenterror(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_PEAK_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.PEAKSeconds(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_PEAK_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.PEAKPressure(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_ALARM_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.ALARMseconds(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_MAX_INST, this.RetrieveMeterRespond(m_commandBuilder.MAXInst(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_MIN_INST, this.RetrieveMeterRespond(m_commandBuilder.MINInst(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_BOLUS_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_BOLUS_AVG_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGVolume(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_BOLUS_AVG_DURATION, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGDuration(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_BOLUS_AVG_INTERNAL, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGInternal(SeculifeIFPROCommandBuilder.Channel.CH3)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH3_BOLUS_COUNT, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_COUnt(SeculifeIFPROCommandBuilder.Channel.CH3)));
            // CH4 follows the same sixteen-reading pattern; it is the last channel before
            // communication is stopped.
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.Seconds(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.Pressure(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.Volume(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_INST_FLOW, this.RetrieveMeterRespond(m_commandBuilder.INSTFlow(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_PERCENTERROR, this.RetrieveMeterRespond(m_commandBuilder.PERcenterror(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_PEAK_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.PEAKSeconds(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_PEAK_PRESSURE, this.RetrieveMeterRespond(m_commandBuilder.PEAKPressure(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_ALARM_SECONDS, this.RetrieveMeterRespond(m_commandBuilder.ALARMseconds(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_MAX_INST, this.RetrieveMeterRespond(m_commandBuilder.MAXInst(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_MIN_INST, this.RetrieveMeterRespond(m_commandBuilder.MINInst(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_BOLUS_AVG_FLOW, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGFlow(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_BOLUS_AVG_VOLUME, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGVolume(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_BOLUS_AVG_DURATION, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGDuration(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_BOLUS_AVG_INTERNAL, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_AVGInternal(SeculifeIFPROCommandBuilder.Channel.CH4)));
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.CH4_BOLUS_COUNT, this.RetrieveMeterRespond(m_commandBuilder.BOLUS_COUnt(SeculifeIFPROCommandBuilder.Channel.CH4)));

            // Communication is stopped after the last reading and before the evaluation is decided
            // and the result is raised.
            _communicationManager.StopCommunication();

            // The flag can be set by any of the 64 readings, so a single reading that never
            // arrived fails the whole result. The other readings are kept as they are.
            if (m_readingMissing)
            {
                // Only the evaluation changes here. The measured values, including the ones that
                // were read successfully, are left as collected.
                result.Evaluation = MemoryStructure.Evaluate.FAIL;
            }

            // The result is raised in both the PASS and the FAIL case, so listeners receive the
            // partial readings even when the evaluation is FAIL.
            RaiseTestResultsRetrieved(result);
        }

        /// <summary>
        /// Sends one frame and returns its parsed answer, retrying until the parsed text is
        /// non-empty or ten attempts have been made. An exception and an empty parse are treated
        /// the same way. Example: the first attempt throws and the second parses to "12.5". The
        /// loop then ends with tryout = 2 after two sleeps, about 1 s, and returns "12.5".
        /// </summary>
        private String RetrieveMeterRespond(DataFrame frame)
        {
            // tryout counts attempts made, so the loop allows exactly ten of them (tryout 0
            // through 9).
            int tryout = 0;
            String result = String.Empty;
            // The result is re-checked before each attempt. A non-empty value from the previous
            // attempt ends the loop, and the tenth failed attempt ends it as well.
            while (String.IsNullOrEmpty(result) && tryout < 10)
            {
                try
                {
                    // The raw answer from the base class's synchronous execution goes straight to
                    // the parser. An exception from either one skips the assignment, so result
                    // keeps its previous empty or null value.
                    result = m_parser.ParseDataFrame(this.ExecuteCommandSynchronously(frame));
                }
                catch (Exception)
                {
                    // DataFrame fetching exception, result stays empty and the command is tried again
                }
                // The counter is incremented after every attempt, whether it succeeded or failed.
                tryout++;
                // The pause also follows a successful attempt, so every reading costs at least 500
                // ms. It also spaces retried commands half a second apart.
                Thread.Sleep(500);
            }
            // An empty string means all 10 attempts failed. The caller then marks the result
            // FAIL.
            if (String.IsNullOrEmpty(result))
            {
                // The flag is only ever set here. Clearing it is left to getConfiguration, which
                // resets it before each session so that one session's missing reading cannot fail
                // the next session.
                m_readingMissing = true;
            }
            // On success this is the parsed text. After ten failed attempts it is whatever the
            // last attempt left, which is empty, or null if the parser returned null.
            return result;
        }
    }
}
