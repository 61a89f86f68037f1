using BriviNia.Structures.Base;
using System;
using System.Xml;
using SS = BriviNia.Structures.Base.MemoryStructure;

namespace BriviNia.Meters.Parsers.ETC
{
    class SeculifeSRETCParser : SecutestS4ETCParser
    {
        protected override MemoryNode ParseTestSequenceNode(XmlNode node)
        {
            MemoryNode parsedNode = new MemoryNode();
            parsedNode.NodeType = MemoryStructure.NodeType.TestSequence;
            // tester, measureid, testdate, passed and type are all required; this method has no
            // outer try, so a missing one throws to the caller.
            parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
            parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, node.Attributes["measureid"].Value);
            parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["testdate"].Value);
            bool passed = false;
            // The sequence gets an evaluation parameter only when passed parses as a bool;
            // otherwise that key is absent while the Test node below gets SKIP.
            if (Boolean.TryParse(node.Attributes["passed"].Value, out passed))
            {
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, passed ? MemoryStructure.Evaluate.PASS.ToString() : MemoryStructure.Evaluate.FAIL.ToString());
            }

            TestMemoryNode testNode = new TestMemoryNode();

            string typeValue = node.Attributes["type"].Value;

            testNode.NodeType = MemoryStructure.NodeType.Test;
            // Enum.IsDefined with a string needs an exact, case-sensitive member name, so "IT"
            // matches but "it" gives Unknown and the node is discarded.
            if (!Enum.IsDefined(typeof(MemoryStructure.TestType), typeValue))
            {
                testNode.TestType = MemoryStructure.TestType.Unknown;
            }
            else
            {
                testNode.TestType = (MemoryStructure.TestType)System.Enum.Parse(typeof(MemoryStructure.TestType), typeValue);
            }
            //wenn der type unknown ist, wird der knoten nicht hinzugefügt
            if (testNode.TestType == MemoryStructure.TestType.Unknown)
            {
                return null;
            }



            string passedNotPassed = (node.Attributes["passed"]).Value;

            SS.Evaluate eval = SS.Evaluate.SKIP;

            // "True" and "False" are matched directly; any other spelling that the TryParse above
            // accepts counts as well, and anything else gives SKIP.
            switch (passedNotPassed)
            {
                case "True":
                    eval = SS.Evaluate.PASS;
                    break;
                case "False":
                    eval = SS.Evaluate.FAIL;
                    break;
                default:
                    eval = Boolean.TryParse(passedNotPassed, out passed) ? (passed ? SS.Evaluate.PASS : SS.Evaluate.FAIL) : SS.Evaluate.SKIP;
                    break;
            }

            testNode.Evaluation = eval;

            // Each RESULT child is read on its own, as SecutestS4ETCParser.ParseMeasurement does.
            foreach (XmlNode resultNode in node.ChildNodes)
            {
                // Each child has its own try, so a RESULT lacking value or unit, or one whose
                // identifier is already present, is skipped without affecting the others.
                try
                {
                    SS.ResultIdentificator resId = ParseResult(resultNode, testNode.TestType);
                    if (resId != SS.ResultIdentificator.Unknown)
                    {
                        testNode.MeasurementResults.Add(resId, FormatResult(resultNode.Attributes["value"].Value, resultNode.Attributes["unit"].Value));
                    }
                }
                catch (Exception)
                {
                }
            }

            parsedNode.ChildNodes.Add(testNode);
            
            return parsedNode;
        }
        private SS.ResultIdentificator ParseResult(XmlNode node, SS.TestType type)
        {
            switch (node.Name)
            {
                case "PARAMETER":
                    break;
                case "RESULT":
                    // A RESULT without a variable attribute throws here; the per-child try in
                    // ParseTestSequenceNode catches it.
                    switch (node.Attributes["variable"].Value)
                    {
                        case "U":        
                            break;
                        case "IDC":                        
                            break;
                        case "R":
                            break;
                        case "P":      
                            break;
                        case "S":
                            break;
                        case "UDC":                        
                            break;
                        case "IAC":
                            switch(type)
                            {
                                case SS.TestType.IT:
                                    return SS.ResultIdentificator.IT_AC;
                                case SS.TestType.IP:
                                    return SS.ResultIdentificator.IP_AC;
                                case SS.TestType.IAP:
                                    return SS.ResultIdentificator.IAP_AC;
                                case SS.TestType.IE:
                                    return SS.ResultIdentificator.IE_AC;
                            }
                            break;
                        case "I":
                            switch (type)
                            {
                                case SS.TestType.IT:
                                    return SS.ResultIdentificator.IT_AC;
                                case SS.TestType.IP:
                                case SS.TestType.IAP:
                                    return SS.ResultIdentificator.IAP_AC;
                                case SS.TestType.IE:
                                    return SS.ResultIdentificator.IE_AC;
                            }
                            break;
                    }
                    break;
                default:
                    break;
            }
            return MemoryStructure.ResultIdentificator.Unknown;
        }
    }
}
