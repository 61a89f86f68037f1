using Helpers;
using System.Windows.Forms;

namespace BriviNia.Meters
{
    /// <summary>
    /// Информация о диапазоне в тестере
    /// </summary>
    internal struct NumericResultRangeFormat
    {
        /// <summary>
        /// Минимальное значение диапазона
        /// </summary>
        public float MinValue;
        /// <summary>
        /// Максимальное значение диапазона
        /// </summary>
        public float MaxValue;
        /// <summary>
        /// Единица измерения
        /// </summary>
        public string Unit;
        /// <summary>
        /// Кратность
        /// </summary>
        public float Multiplicity;
        /// <summary>
        /// Разрешение в десятичных знаках
        /// </summary>
        public int Resolution;

        /// <summary>
        /// Конструктор структуры информации о диапазоне
        /// </summary>
        /// <param name="MinValue">Минимальное значение диапазона</param>
        /// <param name="MaxValue">Максимальное значение диапазона</param>
        /// <param name="Unit">Единица измерения</param>
        /// <param name="Multiplicity">Кратность</param>
        /// <param name="Resolution">Разрешение в десятичных знаках</param>
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            // In a struct constructor every field must be assigned before it returns, so dropping
            // any of these five lines fails to compile. The "this." prefix is required because the
            // parameters share the field names; without it each line would assign the parameter to
            // itself.
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            // Unit is not checked, so a null or empty value is stored as given.
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            // Nothing checks that MinValue is below MaxValue or that Resolution is non-negative;
            // all values are kept exactly as passed.
            this.Resolution = Resolution;
        }
    }

    /// <summary>
    /// Формат результата измерения
    /// </summary>
    public class NumericResultFormat
    {
        /// <summary>
        /// Значение
        /// </summary>
        public string Value;
        /// <summary>
        /// Единица измерения
        /// </summary>
        public string Unit;
        /// <summary>
        /// Кратность
        /// </summary>
        public float Multiplicity;
        /// <summary>
        /// Конструктор строки с результатом измерения
        /// </summary>
        /// <param name="Value">Значение</param>
        /// <param name="Unit">Единица измерения</param>
        /// <param name="Multiplicity">Кратность</param>
        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            // The reading stays as text and is neither parsed nor scaled by Multiplicity here. The
            // parameters share the field names, so "this." is what makes these lines set the
            // fields.
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }
}
