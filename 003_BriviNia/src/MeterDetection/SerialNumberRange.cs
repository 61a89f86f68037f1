/*
 * Holds a two-character prefix and an inclusive numeric range, and tests whether a serial number
 * has that prefix followed by a number inside the range. A bound that int.TryParse cannot read
 * becomes 0.
 */
namespace BriviNia.MeterDetection
{
    public class SerialNumberRange
    {
        private string _identificator;
        private int _minValue;
        private int _maxValue;

        public SerialNumberRange(string identificator, string minValue, string maxValue)
        {
            this._identificator = identificator;
            int.TryParse(minValue, out this._minValue);
            int.TryParse(maxValue, out this._maxValue);
        }

        public string Identificator
        {
            get { return _identificator; }
            set { _identificator = value; }
        }

        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// For example, prefix "AB" with range 100 to 200 accepts "AB150" and rejects "AB250",
        /// "XY150", "ABx1" and "AB". A serial number shorter than two characters makes Substring
        /// throw ArgumentOutOfRangeException, and null throws NullReferenceException.
        /// </summary>
        public bool IsSerialInRange(string serialNumber)
        {
            if (serialNumber.Substring(0, 2) != this._identificator)
            {
                return false;
            }

            int number;

            if (int.TryParse(serialNumber.Substring(2), out number))
            {
                if (number >= this._minValue && number <= this._maxValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
               return false;
            }
        }
    }
}
