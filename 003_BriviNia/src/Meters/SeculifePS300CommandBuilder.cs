/*
 * Builds the byte frames sent to the device. Each method picks a fixed command string, and
 * GenerateCommandFrame adds a carriage return, encodes the text with code page 1252 and wraps the
 * bytes in a new DataFrame. Most settings come as a pair: a getter sends a colon-separated keyword
 * path ending in '?', and a setter sends the same path, one space and the caller's value. The
 * class holds no state, so its methods can be called in any order and each call returns its own
 * frame. It only builds frames; it does not send them or read replies.
 */
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    internal class SeculifePS300CommandBuilder
    {
        /// <summary>
        /// Every command in this class passes through here, so a change to the terminator or the
        /// encoding here changes every frame at once.
        /// </summary>
        internal DataFrame GenerateCommandFrame(string command)
        {
            // The carriage return is the only thing added, and the text is otherwise sent as
            // given, with no trimming or checking. Example: "V" becomes the two bytes 0x56 0x0D.
            // Characters that code page 1252 cannot represent are replaced by the encoder's
            // fallback rather than sent as they are.
            var cmdBytes = Encoding.GetEncoding(1252).GetBytes(command + "\r");
            // Only the encoded bytes are passed in; this method adds no length, checksum or
            // address.
            var result = new DataFrame(cmdBytes);
            return result;
        }
        /// <summary>
        /// This is a bare letter rather than a keyword path, so the whole frame is 2 bytes: 'V' and
        /// the carriage return.
        /// </summary>
        public DataFrame VersionFrame()
        {
            return GenerateCommandFrame("V");
        }
        /// <summary>
        /// Getters take no argument and end in '?'. Example: "CONF:NSR:RATE?" plus the carriage
        /// return gives a 15-byte frame.
        /// </summary>
        public DataFrame GetNSRRateBPM()
        {
            return GenerateCommandFrame("CONF:NSR:RATE?");
        }
        public DataFrame GetNSRAmplitude()
        {
            return GenerateCommandFrame("CONF:NSR:AMP?");
        }
        public DataFrame GetNSRPatientMode()
        {
            return GenerateCommandFrame("CONF:NSR:PAT?");
        }
        public DataFrame GetNSRECGArtifact()
        {
            return GenerateCommandFrame("CONF:NSR:ART?");
        }
        public DataFrame GetNSRSTElevation()
        {
            return GenerateCommandFrame("CONF:NSR:ST?");
        }
        /// <summary>
        /// The SpO2 and baseline commands sit under the SYST branch, not CONF:NSR, even though
        /// their method names carry NSR.
        /// </summary>
        public DataFrame GetNSRSpO2()
        {
            return GenerateCommandFrame("SYST:SPO2?");
        }
        public DataFrame GetNSRBaselineImpedance()
        {
            return GenerateCommandFrame("SYST:BASE?");
        }
        /// <summary>
        /// Setters append one space and the value exactly as passed, with no range or format check.
        /// Example: "80" gives "CONF:NSR:RATE 80" plus the carriage return, 17 bytes. An empty or
        /// null value leaves a trailing space after the keyword, because string concatenation
        /// treats null as empty.
        /// </summary>
        public DataFrame SetNSRRateBPM(string value)
        {
            return GenerateCommandFrame("CONF:NSR:RATE " + value);
        }
        public DataFrame SetNSRAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:NSR:AMP " + value);
        }
        public DataFrame SetNSRPatientMode(string value)
        {
            return GenerateCommandFrame("CONF:NSR:PAT " + value);
        }
        public DataFrame SetNSRECGArtifact(string value)
        {
            return GenerateCommandFrame("CONF:NSR:ART " + value);
        }
        public DataFrame SetNSRSTElevation(string value)
        {
            return GenerateCommandFrame("CONF:NSR:ST " + value);
        }
        public DataFrame SetNSRSpO2(string value)
        {
            return GenerateCommandFrame("SYST:SPO2 " + value);
        }
        public DataFrame SetNSRBaselineImpedance(string value)
        {
            return GenerateCommandFrame("SYST:BASE " + value);
        }
        /// <summary>
        /// The arrhythmia commands follow the NSR pattern under CONF:ARR, with SEL in place of RATE
        /// and no patient, SpO2 or baseline commands.
        /// </summary>
        public DataFrame GetArrhythmiaGroupWaveform()
        {
            return GenerateCommandFrame("CONF:ARR:SEL?");
        }
        public DataFrame GetArrhythmiaAmplitude()
        {
            return GenerateCommandFrame("CONF:ARR:AMP?");
        }
        public DataFrame GetArrhythmiaECGArtifact()
        {
            return GenerateCommandFrame("CONF:ARR:ART?");
        }
        public DataFrame GetArrhythmiaSTElevation()
        {
            return GenerateCommandFrame("CONF:ARR:ST?");
        }
        /// <summary>
        /// The value goes after SEL unchanged, so choosing a waveform depends entirely on the
        /// caller passing text the device accepts.
        /// </summary>
        public DataFrame SetArrhythmiaGroupWaveform(string value)
        {
            return GenerateCommandFrame("CONF:ARR:SEL " + value);
        }
        public DataFrame SetArrhythmiaAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:ARR:AMP " + value);
        }
        public DataFrame SetArrhythmiaECGArtifact(string value)
        {
            return GenerateCommandFrame("CONF:ARR:ART " + value);
        }
        public DataFrame SetArrhythmiaSTElevation(string value)
        {
            return GenerateCommandFrame("CONF:ARR:ST " + value);
        }
        /// <summary>
        /// The pacemaker group has six getter/setter pairs under CONF:PACE. AMP and PAMP are
        /// separate keywords, so GetPacemakerAmplitude and GetPacemakerPulseAmplitude query
        /// different settings.
        /// </summary>
        public DataFrame GetPacemakerSelectedOutput()
        {
            return GenerateCommandFrame("CONF:PACE:SEL?");
        }
        public DataFrame GetPacemakerAmplitude()
        {
            return GenerateCommandFrame("CONF:PACE:AMP?");
        }
        public DataFrame GetPacemakerECGArtifact()
        {
            return GenerateCommandFrame("CONF:PACE:ART?");
        }
        public DataFrame GetPacemakerSTElevation()
        {
            return GenerateCommandFrame("CONF:PACE:ST?");
        }
        public DataFrame GetPacemakerPulseAmplitude()
        {
            return GenerateCommandFrame("CONF:PACE:PAMP?");
        }
        /// <summary>
        /// PWID is the pulse-width keyword; a getter and its setter must use the same keyword, or a
        /// set would not be read back by the matching get.
        /// </summary>
        public DataFrame GetPacemakerPulseWidth()
        {
            return GenerateCommandFrame("CONF:PACE:PWID?");
        }
        public DataFrame SetPacemakerSelectedOutput(string value)
        {
            return GenerateCommandFrame("CONF:PACE:SEL " + value);
        }
        public DataFrame SetPacemakerAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:PACE:AMP " + value);
        }
        public DataFrame SetPacemakerECGArtifact(string value)
        {
            return GenerateCommandFrame("CONF:PACE:ART " + value);
        }
        public DataFrame SetPacemakerSTElevation(string value)
        {
            return GenerateCommandFrame("CONF:PACE:ST " + value);
        }
        public DataFrame SetPacemakerPulseAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:PACE:PAMP " + value);
        }
        public DataFrame SetPacemakerPulseWidth(string value)
        {
            return GenerateCommandFrame("CONF:PACE:PWID " + value);
        }
        /// <summary>
        /// The performance waveform commands live under CONF:PERF with three keywords: SEL, AMP and
        /// RWID.
        /// </summary>
        public DataFrame GetPerformanceWaveformOutput()
        {
            return GenerateCommandFrame("CONF:PERF:SEL?");
        }
        public DataFrame GetPerformanceWaveformAmplitude()
        {
            return GenerateCommandFrame("CONF:PERF:AMP?");
        }
        public DataFrame GetPerformanceWaveformRWaveWidth()
        {
            return GenerateCommandFrame("CONF:PERF:RWID?");
        }
        public DataFrame SetPerformanceWaveformOutput(string value)
        {
            return GenerateCommandFrame("CONF:PERF:SEL " + value);
        }
        public DataFrame SetPerformanceWaveformAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:PERF:AMP " + value);
        }
        public DataFrame SetPerformanceWaveformRWaveWidth(string value)
        {
            return GenerateCommandFrame("CONF:PERF:RWID " + value);
        }
        /// <summary>
        /// Rate and amplitude are under CONF:RESP, while the lead is under SYST:RESP. A new
        /// respiration command therefore has to pick its branch case by case.
        /// </summary>
        public DataFrame GetRespirationRateBrPM()
        {
            return GenerateCommandFrame("CONF:RESP:RATE?");
        }
        public DataFrame GetRespirationAmplitude()
        {
            return GenerateCommandFrame("CONF:RESP:AMP?");
        }
        public DataFrame GetRespirationLead()
        {
            return GenerateCommandFrame("SYST:RESP?");
        }
        public DataFrame SetRespirationRateBrPM(string value)
        {
            return GenerateCommandFrame("CONF:RESP:RATE " + value);
        }
        public DataFrame SetRespirationAmplitude(string value)
        {
            return GenerateCommandFrame("CONF:RESP:AMP " + value);
        }
        public DataFrame SetRespirationLead(string value)
        {
            return GenerateCommandFrame("SYST:RESP " + value);
        }
        /// <summary>
        /// The fetal commands use four keywords under CONF:FET: MHR, FHR, SEL and TRIG. Each has a
        /// getter and a setter built the same way.
        /// </summary>
        public DataFrame GetFetalMHR()
        {
            return GenerateCommandFrame("CONF:FET:MHR?");
        }
        public DataFrame GetFetalFHR()
        {
            return GenerateCommandFrame("CONF:FET:FHR?");
        }
        public DataFrame GetFetalSelect()
        {
            return GenerateCommandFrame("CONF:FET:SEL?");
        }
        public DataFrame GetFetalTrigger()
        {
            return GenerateCommandFrame("CONF:FET:TRIG?");
        }
        public DataFrame SetFetalMHR(string value)
        {
            return GenerateCommandFrame("CONF:FET:MHR " + value);
        }
        public DataFrame SetFetalFHR(string value)
        {
            return GenerateCommandFrame("CONF:FET:FHR " + value);
        }
        public DataFrame SetFetalSelect(string value)
        {
            return GenerateCommandFrame("CONF:FET:SEL " + value);
        }
        public DataFrame SetFetalTrigger(string value)
        {
            return GenerateCommandFrame("CONF:FET:TRIG " + value);
        }
        /// <summary>
        /// The cardiac-output temperature is CONF:CARD:TEMP. It is a different path from the
        /// CONF:TEMP used by GetTempreature and SetTempreature.
        /// </summary>
        public DataFrame GetCardiacOutputSelectOutput()
        {
            return GenerateCommandFrame("CONF:CARD:SEL?");
        }
        public DataFrame GetCardiacOutputInjectateTemperature()
        {
            return GenerateCommandFrame("CONF:CARD:TEMP?");
        }
        public DataFrame SetCardiacOutputSelectOutput(string value)
        {
            return GenerateCommandFrame("CONF:CARD:SEL " + value);
        }
        public DataFrame SetCardiacOutputInjectateTemperature(string value)
        {
            return GenerateCommandFrame("CONF:CARD:TEMP " + value);
        }
        /// <summary>
        /// The BP1 and BP2 groups differ only in the channel digit of the path. Both offer SEL and
        /// RART.
        /// </summary>
        public DataFrame GetBPC1SelectedOutput()
        {
            return GenerateCommandFrame("CONF:BP1:SEL?");
        }
        public DataFrame GetBPC1RespirationArtifact()
        {
            return GenerateCommandFrame("CONF:BP1:RART?");
        }
        public DataFrame SetBPC1SelectedOutput(string value)
        {
            return GenerateCommandFrame("CONF:BP1:SEL " + value);
        }
        public DataFrame SetBPC1RespirationArtifact(string value)
        {
            return GenerateCommandFrame("CONF:BP1:RART " + value);
        }
        /// <summary>
        /// This is the same pair of keywords as BP1, addressed to channel 2.
        /// </summary>
        public DataFrame GetBPC2SelectedOutput()
        {
            return GenerateCommandFrame("CONF:BP2:SEL?");
        }
        public DataFrame GetBPC2RespirationArtifact()
        {
            return GenerateCommandFrame("CONF:BP2:RART?");
        }
        public DataFrame SetBPC2SelectedOutput(string value)
        {
            return GenerateCommandFrame("CONF:BP2:SEL " + value);
        }
        public DataFrame SetBPC2RespirationArtifact(string value)
        {
            return GenerateCommandFrame("CONF:BP2:RART " + value);
        }
        /// <summary>
        /// The group-level blood pressure selection is a single SEL pair under CONF:BPG.
        /// </summary>
        public DataFrame GetBloodPressureGroupSelect()
        {
            return GenerateCommandFrame("CONF:BPG:SEL?");
        }
        public DataFrame SetBloodPressureGroupSelect(string value)
        {
            return GenerateCommandFrame("CONF:BPG:SEL " + value);
        }
        /// <summary>
        /// The training commands are four getter/setter pairs under CONF:TRAIN: TIM, RAND, GROUP
        /// and SUB.
        /// </summary>
        public DataFrame GetTrainingTimer()
        {
            return GenerateCommandFrame("CONF:TRAIN:TIM?");
        }
        public DataFrame SetTrainingTimer(string value)
        {
            return GenerateCommandFrame("CONF:TRAIN:TIM " + value);
        }
        public DataFrame GetTrainingRandom()
        {
            return GenerateCommandFrame("CONF:TRAIN:RAND?");
        }
        public DataFrame SetTrainingRandom(string value)
        {
            return GenerateCommandFrame("CONF:TRAIN:RAND " + value);
        }
        public DataFrame GetTrainingGrouping()
        {
            return GenerateCommandFrame("CONF:TRAIN:GROUP?");
        }
        public DataFrame SetTrainingGrouping(string value)
        {
            return GenerateCommandFrame("CONF:TRAIN:GROUP " + value);
        }
        public DataFrame GetTrainingSubset()
        {
            return GenerateCommandFrame("CONF:TRAIN:SUB?");
        }
        public DataFrame SetTrainingSubset(string value)
        {
            return GenerateCommandFrame("CONF:TRAIN:SUB " + value);
        }
        /// <summary>
        /// The SMAN branch has three pairs, CHAN, RART and STE. Note that the step keyword is STE,
        /// not a longer spelling.
        /// </summary>
        public DataFrame GetSmanualChannel()
        {
            return GenerateCommandFrame("CONF:SMAN:CHAN?");
        }
        public DataFrame SetSmanualChannel(string value)
        {
            return GenerateCommandFrame("CONF:SMAN:CHAN " + value);
        }
        public DataFrame GetSmanualRartifact()
        {
            return GenerateCommandFrame("CONF:SMAN:RART?");
        }
        public DataFrame SetSmanualRartifact(string value)
        {
            return GenerateCommandFrame("CONF:SMAN:RART " + value);
        }
        public DataFrame GetSmanualStep()
        {
            return GenerateCommandFrame("CONF:SMAN:STE?");
        }
        public DataFrame SetSmanualStep(string value)
        {
            return GenerateCommandFrame("CONF:SMAN:STE " + value);
        }
        /// <summary>
        /// The SAUT branch reuses the SMAN keywords CHAN, RART and STE under its own path.
        /// </summary>
        public DataFrame GetSautoChannel()
        {
            return GenerateCommandFrame("CONF:SAUT:CHAN?");
        }
        public DataFrame SetSautoChannel(string value)
        {
            return GenerateCommandFrame("CONF:SAUT:CHAN " + value);
        }
        public DataFrame GetSautoRartifact()
        {
            return GenerateCommandFrame("CONF:SAUT:RART?");
        }
        public DataFrame SetSautoRartifact(string value)
        {
            return GenerateCommandFrame("CONF:SAUT:RART " + value);
        }
        /// <summary>
        /// This sends "CONF:SAUT:STE?" with no argument, like the other getters.
        /// </summary>
        public DataFrame GetSautoStep()
        {
            return GenerateCommandFrame("CONF:SAUT:STE?");
        }
        /// <summary>
        /// Sensitivity is a system-level setting, so it sits under SYST:SENS rather than under one
        /// of the BP channel paths.
        /// </summary>
        public DataFrame GetInvasiveBloodPressureSensitivity()
        {
            return GenerateCommandFrame("SYST:SENS?");
        }
        public DataFrame SetInvasiveBloodPressureSensitivity(string value)
        {
            return GenerateCommandFrame("SYST:SENS " + value);
        }
        /// <summary>
        /// TEMP sits directly under CONF, one level higher than the cardiac-output temperature.
        /// </summary>
        public DataFrame GetTempreature()
        {
            return GenerateCommandFrame("CONF:TEMP?");
        }
        public DataFrame SetTempreature(string value)
        {
            return GenerateCommandFrame("CONF:TEMP " + value);
        }

        /// <summary>
        /// "ABOR" takes no '?' and no argument. It is sent as four letters plus the carriage
        /// return, a 5-byte frame.
        /// </summary>
        public DataFrame GetAbortFrame()
        {
            return GenerateCommandFrame("ABOR");
        }
    }
}
