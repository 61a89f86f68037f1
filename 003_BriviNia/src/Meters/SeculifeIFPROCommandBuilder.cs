using BriviNia.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace BriviNia.Meters
{
    /// <summary>
    /// Builds commands for SeculifeIFPRO.
    /// </summary>
    internal class SeculifeIFPROCommandBuilder
    {
        /// <summary>
        /// Gets command frame.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns>Returns command frame.</returns>
        internal DataFrame GenerateCommandFrame(string command)
        {
            // Every command is the text followed by a single carriage return, encoded with code
            // page 1252, so each character outside ASCII becomes one byte and any character the
            // page lacks is replaced rather than rejected. An empty command yields a frame of just
            // the carriage return.
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command + "\r"));
        }

        /// <summary>
        /// Gets version.
        /// </summary>
        public DataFrame VersionFrame()
        {
            // The version query is the single letter V with no channel prefix.
            return GenerateCommandFrame("V");
        }

        #region Channel
        /// <summary>
        /// Channel.
        /// </summary>
        internal enum Channel
        {
            /// <summary>
            /// CH1.
            /// </summary>
            CH1 = 0,
            /// <summary>
            /// Ch2.
            /// </summary>
            CH2,
            /// <summary>
            /// Ch3.
            /// </summary>
            CH3,
            /// <summary>
            /// Ch4.
            /// </summary>
            CH4
        }
        #endregion 

        /// <summary>
        /// Generates seconds.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame Seconds(Channel channel)
        {
            // The channel prefix is the enum member name, so CH2 produces "CH2:READ:SEC?".
            // Renaming a Channel member changes the text sent to the device.
            return GenerateCommandFrame("%CHANNEL%:READ:SEC?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for pressure.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame Pressure(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:PRESS?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for volume.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame Volume(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:VOL?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for AVG flow.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame AVGFlow(Channel channel)
        {
            // The query text is AVG while the method name says flow; the device answers with
            // whatever AVG returns.
            return GenerateCommandFrame("%CHANNEL%:READ:AVG?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for inst flow.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame INSTFlow(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:INST?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for PER center error.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame PERcenterror(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:PER?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for PEAK seconds.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame PEAKSeconds(Channel channel)
        {
            // PEAKS and PEAKP differ only in their last letter, which selects seconds or pressure.
            return GenerateCommandFrame("%CHANNEL%:READ:PEAKS?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for PEAK pressure.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame PEAKPressure(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:PEAKP?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for ALARM seconds.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame ALARMseconds(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:ALARM?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for maximum flow of inst.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame MAXInst(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:MAXI?".Replace("%CHANNEL%", channel.ToString()));
        }
        /// <summary>
        /// Builds command for minimum flow of inst.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame MINInst(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:MINI?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for AVG flow of bolus.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame BOLUS_AVGFlow(Channel channel)
        {
            // The bolus queries add a BOLUS level, giving for example "CH1:READ:BOLUS:AVGF?".
            return GenerateCommandFrame("%CHANNEL%:READ:BOLUS:AVGF?".Replace("%CHANNEL%", channel.ToString()));
        }
        /// <summary>
        /// Builds command for AVG volume of bolus.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame BOLUS_AVGVolume(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:BOLUS:AVGV?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for AVG duration of bolus.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame BOLUS_AVGDuration(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:BOLUS:AVGD?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for AVG interval of bolus.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame BOLUS_AVGInternal(Channel channel)
        {
            // AVGI is sent here even though the method name says Internal.
            return GenerateCommandFrame("%CHANNEL%:READ:BOLUS:AVGI?".Replace("%CHANNEL%", channel.ToString()));
        }

        /// <summary>
        /// Builds command for BOLUS count.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public DataFrame BOLUS_COUnt(Channel channel)
        {
            return GenerateCommandFrame("%CHANNEL%:READ:BOLUS:COU?".Replace("%CHANNEL%", channel.ToString()));
        }
    }
}
