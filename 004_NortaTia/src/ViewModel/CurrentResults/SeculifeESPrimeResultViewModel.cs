/*
 * Fits the SeculifeESxtra meter into the shared results view model and adjusts its data on both
 * sides of parsing. Before parsing, each direct TestMemoryNode child of a test sequence gets its
 * unit appended to its values. After loading from the meter, results whose value is "??" or starts
 * with "Firmware" are removed. The configurator and grid parser overrides supply
 * SeculifeESxtraConfigurator and DataGridSeculifeESParser.
 */
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTia.Components;
using BriviNia.Structures.Base;

namespace NortaTia.ViewModel.CurrentResults
{
    class SeculifeESPrimeResultViewModel : CurrentResultsViewModel
    {

        public SeculifeESPrimeResultViewModel(Meter meter, VectorIcon icon) : base(meter, icon)
        {

        }

        protected override MeterConfiguratorBase GetConfigurator(Meter meter)
        {
            return new SeculifeESxtraConfigurator(meter);
        }

        protected override void CallForCurrentResultFromMeter()
        {
            if (_meterConfigutator is SeculifeESxtraConfigurator != true) { return; }

            (_meterConfigutator as SeculifeESxtraConfigurator).RetrieveCurrentValues();
        }

        protected override void CorrectTestMemoryNodeAfterLoadedFromMeter(TestMemoryNode testNode)
        {
            RemoveEmptyResults(testNode);
        }

        protected override void CorrectTestSequenceBeforeParsing(MemoryNode testSequence)
        {
            //Add units to parameters that includes them
            //physically there values are without units in the memory

            if (MemoryStructure.NodeType.TestSequence != testSequence.NodeType)
            {
                return;
            }
            // Only direct children are visited; nodes nested deeper stay unchanged.
            foreach (var childNode in testSequence.ChildNodes)
            {
                if (childNode is TestMemoryNode)
                {
                    var childNodeAsTestMemoryNode = (childNode as TestMemoryNode);
                    this.AddUnitsToMeasurementResults(childNodeAsTestMemoryNode);
                }
            }
        }

        private void RemoveEmptyResults(TestMemoryNode testNode)
        {

            // Keys are collected into a list first, because removing entries from
            // MeasurementResults while the query enumerates it would break the enumeration. For
            // example, {A:"??", B:"12", C:"Firmware x"} loses A and C and keeps B.
            var resultIndexNotVauleForRemovals = testNode.MeasurementResults.Where(index => { 
                
                return index.Value.Equals("??") ||
                index.Value.StartsWith("Firmware");

            }).Select(index => index.Key).ToList();
            foreach (var indexToRemove in resultIndexNotVauleForRemovals)
            {
                testNode.MeasurementResults.Remove(indexToRemove);
            }
        }

        private void AddUnitsToMeasurementResults(TestMemoryNode testMemoryNode)
        {
            if (testMemoryNode == null) { return; }
            // ToList takes a snapshot, so writing the new values back into the dictionary does not
            // disturb the loop.
            foreach (var resultValuePair in testMemoryNode.MeasurementResults.ToList())
            {
                var unit = _measurementResultParser.GetResultUnit(resultValuePair.Key, resultValuePair.Value);
                // Results for which the parser returns an empty string have no unit and are left
                // as they are.
                if (unit == string.Empty)
                {
                    continue;
                }
                // Appends a space and the unit, so "230" with unit "V" becomes "230 V". Running
                // this twice on the same node appends the unit a second time.
                testMemoryNode.MeasurementResults[resultValuePair.Key] += $" {unit}";
            }
        }

        protected override DataGridTestMemoryNodeParser GetDataGridNodeParser()
        {
            return new DataGridSeculifeESParser();
        }
    }
}
