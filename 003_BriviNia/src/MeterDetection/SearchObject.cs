/*
 * Describes where to look for meters: an interface type fixed at construction, a free-text
 * Description, and a CommunicationManager that subclasses create in Initialize. Here Initialize
 * does nothing, so DataManager stays null unless a subclass sets _dataManager.
 * IsSingleMeterInterface defaults to false, which lets a detection thread keep searching after the
 * first hit.
 */
using System;

using BriviNia.Meters;


namespace BriviNia.MeterDetection
{
    internal class SearchObject
    {
        #region Variables

        private Meter.InterfaceType _type;
        protected string _description;
        protected CommunicationHandlers.CommunicationManager _dataManager;

        #endregion

        #region Properties

        public Meter.InterfaceType Type
        {
            get { return _type; }
            protected set { _type = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public virtual bool IsSingleMeterInterface
        {
            get { return false; }
        }

        #endregion

        public SearchObject(Meter.InterfaceType type)
        {
            this._type = type;
        }

        public virtual void Initialize(Meter.MeterModel model)
        { }

        public virtual CommunicationHandlers.CommunicationManager DataManager
        {
            get { return this._dataManager; }
        }

    }
}
