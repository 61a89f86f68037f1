/*
 * Reads the configuration of a SeculifeNIBP meter by sending one query per setting in a fixed
 * order and gathering the parsed answers into a single configuration test record. The record is
 * handed out through the results event. The command builder makes each frame,
 * ExecuteCommandSynchronously sends it and waits, and the parser turns the reply into text.
 * Communication is started before the queries and stopped after all of them.
 */
using System;
using System.Threading;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.Extensions
{
    public class SeculifeNIBPConfigurator : MeterConfiguratorBase
    {
        private SeculifeNIBPParser _parser;
        private SeculifeNIBPCommandBuilder _commandBuilder;

        public SeculifeNIBPConfigurator(Meter meter)
            : base(meter)
        {
            // Any other model is refused at construction, so this frame builder and parser are
            // only paired with this meter.
            if (meter.Model != Meter.MeterModel.SeculifeNIBP)
            {
                throw new Exception("Meter must be SeculifeNIBP!");
            }

            _commandBuilder = new SeculifeNIBPCommandBuilder();
            _parser = new SeculifeNIBPParser();
        }

        /// <summary>
        /// Queries each configuration setting in turn and reports them together as one
        /// configuration test record marked PASS, or FAIL when a query never answers. Such a query
        /// is stored as an empty string rather than stopping the run.
        /// </summary>
        public void getConfiguration()
        {
            // If communication cannot start, only the error event is raised and no record is
            // produced.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            TestMemoryNode node = new TestMemoryNode();
            node.Evaluation = MemoryStructure.Evaluate.PASS;
            node.NodeType = MemoryStructure.NodeType.Test;
            node.TestType = MemoryStructure.TestType.Configuration;

            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ECG, RetrieveMeterRespond(_commandBuilder.ConfECG()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.NIBP, RetrieveMeterRespond(_commandBuilder.ConfNIBP()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.Temperature, RetrieveMeterRespond(_commandBuilder.ConfTemperature()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IBP_STATic, RetrieveMeterRespond(_commandBuilder.ConfIBPStatic()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IBP_SENSitivity, RetrieveMeterRespond(_commandBuilder.ConfIBPSensitivity()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SYSTolic, RetrieveMeterRespond(_commandBuilder.SystemSystolic()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DIAStolic, RetrieveMeterRespond(_commandBuilder.SystemDiastolic()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SPO2, RetrieveMeterRespond(_commandBuilder.SystemSPO2()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SENSe_PRESsure, RetrieveMeterRespond(_commandBuilder.SensePressure()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SENSe_PEAK, RetrieveMeterRespond(_commandBuilder.SensePeak()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SENSe_LDRop, RetrieveMeterRespond(_commandBuilder.SenseLDrop()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SENSe_LRATe, RetrieveMeterRespond(_commandBuilder.SenseLRate()));
            node.MeasurementResults.Add(MemoryStructure.ResultIdentificator.SENSe_LTiMe, RetrieveMeterRespond(_commandBuilder.SenseLTime()));

            // Communication is stopped before the record is judged, so it ends on both the PASS
            // and FAIL paths.
            _communicationManager.StopCommunication();

            // An empty string marks a setting that got no usable answer, so one silent query fails
            // the whole record.
            if (node.MeasurementResults.ContainsValue(string.Empty))
            {
                node.Evaluation = MemoryStructure.Evaluate.FAIL;
            }

            RaiseTestResultsRetrieved(node);
        }

        private string RetrieveMeterRespond(DataFrame frame)
        {
            int retryCounter = 0;
            string parsedMessage = string.Empty;
            // Up to ten attempts, stopping at the first non-empty parse. Example: a meter that
            // answers on the third try costs three sends and three 500 ms pauses, which is 1.5 s
            // on top of the wait inside each send.
            while (string.IsNullOrEmpty(parsedMessage) && retryCounter < 10)
            {
                try
                {
                    // A send or parse error is swallowed and counts as a failed attempt, so the
                    // loop tries again.
                    parsedMessage = _parser.ParseDataFrame(ExecuteCommandSynchronously(frame));
                }
                catch (Exception) { }
                retryCounter++;
                // The pause also runs after a successful attempt, so every query takes at least
                // 500 ms.
                Thread.Sleep(500);
            }
            return parsedMessage;
        }
    }
}
