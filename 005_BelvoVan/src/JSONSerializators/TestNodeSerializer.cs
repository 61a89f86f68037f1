/*
 * Turns a test memory node into JSON by building a MeasurementData from it and serializing that
 * with Json.NET; an exception while building or serializing is logged and an empty string is
 * returned.
 */
using System;
using BriviNia.Structures;
using BriviNia.Structures.Base;
using BelvoVan.TreeNodeManagers;
using Newtonsoft.Json;


namespace BelvoVan.JSONSerializators
{
    class TestNodeSerializer
    {
        public static string GetJSONMeasurementData(TestMemoryNode testNode)
        {
            // A node of another type is only logged; serialization is still attempted.
            if ((MemoryStructure.NodeType.Test != testNode.NodeType))
            {
                Helpers.Logger.LogError(new Exception("JSON serialization failed!" +
                    "TestMemoryNode is not type of NodeType.Test!"));
            }

            try
            {
                return JsonConvert.SerializeObject(new MeasurementData(testNode));
            }
            catch (Exception e)
            {
                Helpers.Logger.LogError(e);
            }
            return string.Empty;
        }
    }
}
