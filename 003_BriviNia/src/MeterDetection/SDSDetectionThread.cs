/*
 * Finds meters on the SDS interface on a worker thread that StartThread starts. The thread reads
 * the meter count from SDSver2 and calls CloseDisc. It then reads each meter's description,
 * creates the matching Meter subclass by reflection, fills in its basic information, and keeps it
 * only if its model is among the meters to search. After the loop it raises DetectedMeters once
 * with every kept meter, if there are any, and then SearchFinished. A count of zero, or an
 * exception outside the per-meter handling, raises only SearchFinished.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using BriviNia.CommunicationHandlers.SDS;
using BriviNia.Meters;

namespace BriviNia.MeterDetection
{
    internal class SDSDetectionThread : IMeterDetectionThread
    {
        #region Variables

        /// <summary>
        /// The constructor creates this thread and StartThread starts it; a .NET Thread cannot be
        /// started a second time.
        /// </summary>
        private Thread _thread;
        private bool _isSearchFinished;
        /// <summary>
        /// Only the worker thread fills this list, and the whole list is handed to DetectedMeters.
        /// </summary>
        private List<Meter> _listOfDetectedMeters;
        /// <summary>
        /// This is the caller's list, kept by reference and used only to look up models.
        /// </summary>
        private List<Meter> _listOfMetersToSearch;

        /// <summary>
        /// The constructor casts the search object to SDSSearchObject, so a non-null search object
        /// of any other kind throws there.
        /// </summary>
        SDSSearchObject _searchObject;

        #endregion

        #region IMeterDetectionThread members

        #region Events

        public event EventHandler<DetectedMetersEventArgs> DetectedMeters;
        public event EventHandler SearchFinished;

        #endregion

        public SDSDetectionThread(SearchObject searchObject, List<Meter> listOfMetersToSearch)
        {
            _searchObject = (SDSSearchObject) searchObject;

            this._thread = new Thread(this.SDSSearchMeter);
            this._listOfDetectedMeters = new List<Meter>();

            this._listOfMetersToSearch = listOfMetersToSearch;
        }

        private void SDSSearchMeter()
        {
            try
            {
                UInt32 countMeter;

                countMeter = SDSver2.getMeterCount();

                ProgramLog.LogError("SDS: MeterCount = " + countMeter.ToString());

                if (countMeter > 0)
                {
                    SDSver2.CloseDisc();

                    // Indices run from 0 to countMeter - 1, and each index asks for one meter's
                    // description.
                    for (int i = 0; i < countMeter; i++)
                    {
                        StringBuilder sName = new StringBuilder();
                        StringBuilder sProductName = new StringBuilder();
                        StringBuilder sSoftVersion = new StringBuilder();
                        StringBuilder sSerialNumber = new StringBuilder();
                        UInt16 wMeterSerialDriverVersion = 0;
                        UInt16 wMeterSerialDriverRevision = 0;
                        Byte bDiscNr = 0;
                        StringBuilder sMeterReserveNumber = new StringBuilder();

                        // A result of 0 or less counts as failure; that meter is skipped and the
                        // loop goes on with the next index.
                        if (0 < SDSver2.getMeterDescription(i, sName, sProductName, sSoftVersion, sSerialNumber,
                            out wMeterSerialDriverVersion, out wMeterSerialDriverRevision, out bDiscNr, sMeterReserveNumber))
                        {
                            try
                            {
                                ProgramLog.LogError("SDS: ProductName = " + sProductName.ToString() + ", SoftVersion = " + sSoftVersion.ToString() + ", SerialNumber = " + sSerialNumber.ToString());

                                // The product name names a class in BriviNia.Meters with hyphens
                                // dropped, so a name with no matching class gives a null type and
                                // the Activator call throws.
                                Type meterType = Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + sProductName.ToString().Replace("-", null));
                                // GMC_MP10 is an exception to the name-to-class rule and maps to
                                // the MIC10k1 class.
                                if (sProductName.ToString() == "GMC_MP10")
                                {
                                    meterType = Assembly.GetExecutingAssembly().GetType("BriviNia.Meters.MIC10k1");
                                }
                                Meter foundMeter = (Meter)Activator.CreateInstance(meterType);

                                // At most four characters are kept. For example, "1.23.4" becomes
                                // "1.23", while a shorter string is taken whole.
                                if (sSoftVersion.Length < 4)
                                {
                                    foundMeter.BasicInformation.SoftwareVersion = sSoftVersion.ToString();
                                }
                                else
                                {
                                    foundMeter.BasicInformation.SoftwareVersion = sSoftVersion.ToString().Substring(0, 4);
                                }
                                
                                foundMeter.BasicInformation.Disc = sMeterReserveNumber.ToString();
                                // This takes six characters starting at index 6; for example,
                                // "ABCDEF123456" gives "123456". A serial number shorter than 12
                                // characters throws, and the catch below skips this meter.
                                foundMeter.BasicInformation.SerialNumber = sSerialNumber.ToString().Substring(6, 6);
                                foundMeter.BasicInformation.MeterName = sProductName.ToString();

                                // Every meter found shares this one search object, and its
                                // Description is cleared each time.
                                this._searchObject.Description = "";

                                foundMeter.SearchObject = this._searchObject;

                                // A meter that is found but is not among the models to search is
                                // dropped without any log entry.
                                if (this.ExistMeterInListOfMetersToSearch(foundMeter.Model))
                                {
                                    this._listOfDetectedMeters.Add(foundMeter);
                                }
                            }
                            catch (Exception ex)
                            {
                                ProgramLog.LogError("Error: " + ex.Message);
                            }
                            continue;
                        }
                    }

                    // The flag is set before the events are raised, so handlers already see
                    // IsSearchFinished as true.
                    this._isSearchFinished = true;

                    if (this._listOfDetectedMeters.Count != 0)
                    {
                        this.DetectedMeters(this, new DetectedMetersEventArgs(this._listOfDetectedMeters));
                    }

                    this.SearchFinished(this, EventArgs.Empty);
                }
                else
                {
                    this._isSearchFinished = true;
                    this.SearchFinished(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
                // Here, unlike the normal path, SearchFinished is checked for subscribers before
                // it is raised.
                this._isSearchFinished = true;

                if (this.SearchFinished != null)
                {
                    this.SearchFinished(this, EventArgs.Empty);
                }
            }
        }

        public void StartThread()
        {
            this._thread.Start();
        }

        /// <summary>
        /// AbortThread does not touch _thread. A running search can still raise its own
        /// SearchFinished later, so handlers may see that event twice.
        /// </summary>
        public void AbortThread()
        {
            this._isSearchFinished = true;

            if (this.SearchFinished != null)
            {
                this.SearchFinished(this, EventArgs.Empty);
            }
        }

        public bool IsSearchFinished
        {
            get { return _isSearchFinished; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A linear scan that compares Model values. An empty list means no meter is ever kept.
        /// </summary>
        private bool ExistMeterInListOfMetersToSearch(Meter.MeterModel model)
        {
            foreach (Meter tmp in this._listOfMetersToSearch)
            {
                if (tmp.Model == model)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
