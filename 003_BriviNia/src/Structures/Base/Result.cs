/*
 * One named measured value: its identificator, a subtitle, and the value both as text and as a
 * float.
 */
namespace BriviNia.Structures.Base
{
    public class Result
    {
        /// <summary>
        /// Starts as the zero value of ResultIdentificator until set.
        /// </summary>
        private MemoryStructure.ResultIdentificator _identificator;
        private BriviNia.Structures.TextHandlers.SubscriptSubtitle _subtitle;
        private string _value;
        /// <summary>
        /// Kept separately from _value: setting either one leaves the other unchanged, so a caller
        /// must fill both if both are read.
        /// </summary>
        private float _valueReal;
        private string _Name;

        public MemoryStructure.ResultIdentificator Identificator
        {
            get
            {
                return _identificator;
            }

            set
            {
                _identificator = value;
            }
        }


        

        public BriviNia.Structures.TextHandlers.SubscriptSubtitle Subtitle
        {
            get
            {
                return _subtitle;
            }

            set
            {
                _subtitle = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        public float ValueReal
        {
            get
            {
                return _valueReal;
            }

            set
            {
                _valueReal = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Only the subtitle is created here. Value and Name start null, and Identificator and
        /// ValueReal start at zero.
        /// </summary>
        public Result()
        {
            //Initilize subtitle
            _subtitle = new TextHandlers.SubscriptSubtitle();
        }
    }
}
