/*
 * Stores a measurement as a whole number plus the unit it was entered in: kg, lb, cm or in. The
 * cm, inch, kg and lb properties convert on each read and truncate toward zero. Serialize writes
 * "value unit", or for inches a feet-and-inches text from ImperialLengthConverter. Deserialize
 * reads text containing an apostrophe back as inches.
 */
using Waiver.UI;

using Newtonsoft.Json;
using Waiver.Forms;

namespace Waiver.Model
{
    public struct Measure
    {
        private const double LbInKg = 0.45359237;

        public const string UnitKg = "kg";
        public const string UnitLb = "lb";
        public const string UnitCm = "cm";
        public const string UnitIn = "in";
        private const double InchInCm = 2.54;
        
        public string Unit;
        public int Value;

        /// <summary>
        /// A null or unknown unit returns null.
        /// </summary>
        public override string ToString()
        {
            switch (Unit)
            {
                case UnitIn: return this.Feet;
                case UnitCm: return cm.ToString() + " cm";
                case UnitKg: return kg.ToString() + " kg";
                case UnitLb: return lb.ToString() + " lb";
                default: return null;
            }
        }

        /// <summary>
        /// Casting truncates, so a round trip can lose a unit. For example LbToKg(100) gives 45,
        /// and KgToLb(45) gives 99.
        /// </summary>
        public static int LbToKg(int lb) => (int)(lb * LbInKg);
        public static int KgToLb(int kg) => (int)(kg / LbInKg);

        public static int InchToCm(int inch) => (int)(inch * InchInCm);
        public static int CmToInch(int cm) => (int)(cm / InchInCm);

        [JsonIgnore]
        public string Feet => ImperialLengthConverter.Format(this.inch);

        /// <summary>
        /// Any unit other than the four constants gives 0.
        /// </summary>
        public int GetValue(string unit)
        {
            return unit switch
            {
                UnitCm => cm,
                UnitIn => inch,
                UnitKg => kg,
                UnitLb => lb,
                _ => 0
            };
        }
        public Measure(int val, string unit)
        {
            this.Value = val;
            this.Unit = unit;
        }
        /// <summary>
        /// Only the other unit of the same pair is converted. Any other unit, including kg, returns
        /// Value unchanged.
        /// </summary>
        [JsonIgnore] public int cm
        {
            get => Unit == UnitIn ? InchToCm(Value) : Value;
        }
        [JsonIgnore] public int inch
        {
            get => Unit == UnitCm ? CmToInch(Value) : Value;
        }
        [JsonIgnore] public int kg
        {
            get => Unit == UnitLb ? LbToKg(Value) : Value;
        }
        [JsonIgnore] public int lb
        {
            get => Unit == UnitKg ? KgToLb(Value) : Value;
        }

        public string Serialize()
        {
            if (Unit ==UnitIn)
            {
                return ImperialLengthConverter.Format(Value);
            }
            else 
            {
                return Value.ToString() + " " + Unit;
            }
        }


        public static Measure Deserialize(string text)
        {
            if(text== null)
            {
                return default;
            }


            string unit = null;
            int val;
            // An apostrophe marks the feet-and-inches text that Serialize writes for inches.
            if(text.Contains("'"))
            {
                unit = UnitIn;
                val = ImperialLengthConverter.ParseFeetAndInches(text);
            }
            else
            {
                // For example "180 cm" gives 180 and cm. If parsing fails, val stays 0, and text
                // without a space leaves the unit null.
                string[] parts = text.Split(' ');
                Int32.TryParse(parts[0], out val);
                unit = parts.Length > 1 ? parts[1] : null;
            }
            return new Measure { Unit = unit, Value = val };
        }
    }
}
