/*
 * Data holders for a main measurement and its side measurements; both keep a description, Max, Min
 * and Value detail sets and a short result, while the main one also has a relevance flag and
 * verification text.
 */
using System.Collections.Generic;

namespace BelvoVan.JSONSerializators
{

    class MainMeasurement
    {
        public bool IsRelevantMeasurement;

        public string Description = "";
        public List<BesideMeasurement> BesideMeasurements;
        public TestDetailSet Max;
        public TestDetailSet Min;
        public TestDetailSet Value;
        public short Result;

        public string VerificationValue = "";
    }


    class BesideMeasurement
    {
        public string Description = "";
        public TestDetailSet Max;
        public TestDetailSet Min;
        public TestDetailSet Value;
        public short Result;

        public BesideMeasurement()
        {
        }


    }
}
