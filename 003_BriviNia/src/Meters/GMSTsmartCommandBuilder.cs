/*
 * Supplies the fixed GETXMLFILE command that GMSTsmart sends to start a read.
 */
using System.IO.Ports;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class GMSTsmartCommandBuilder
    {
        public string getData()
        {
            return "GETXMLFILE";
        }
    }
}
