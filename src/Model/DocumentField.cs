/*
 * Holds one field of a DocumentForm together with its type name, required flag, display condition,
 * validation rule and group. LoadValue turns stored text into a Measure or DateOnly according to
 * TypeName, and Serialize turns the value back into text. IsValid applies a type check and then
 * the rule language in ExpressionIsMet. That rule language can read other fields through Form.
 * Missing combines the required check and validity, and gates them with the form's Condition.
 * UseValue marks a field as read through InUse.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using ACL.Sys;
using Waiver.Local;
using Waiver.UI;

namespace Waiver.Model
{
    public class DocumentField
    {
        public string ID;
        public string TypeName;

        public string[] Values;
        public bool Required;
        
        public string? Condition;
        public string? Rule;
        public string? Warn;
        public string? Group;

        /// <summary>
        /// Serialize handles string, Measure, DateOnly, DateTimeOffset and bool. A value of any
        /// other type makes it throw.
        /// </summary>
        public object? Value;

        public bool Transient;

        /// <summary>
        /// Form must be set before Missing, GetGroupValue, or a rule using sameas or minimumage is
        /// evaluated, because each of these dereferences it.
        /// </summary>
        public DocumentForm Form;

        /// <summary>
        /// Dates are written as yyyy-MM-dd in the invariant culture. A bool is written as "True" or
        /// "False". A DateTimeOffset uses its default ToString, which depends on the current
        /// culture.
        /// </summary>
        public string Serialize()
        {  
            switch (Value)
            {
                case null: return null;
                case string s: return s;
                case Measure measure: return measure.Serialize();
                case DateOnly dateOnly: return StringFromDate(dateOnly);
                case DateTimeOffset dateTimeOffset: return dateTimeOffset.ToString();
                case bool boolean: return boolean.ToString();
                default: throw new Exception($"unknown value type {Value} for field {ID}:{TypeName}");
            }
        }

        public static class FieldNames
        {
            public const string Created = "Created";
            public const string Template = "Template";
            public const string Location = "Location";
            public const string Language = "Language";
            public const string ReservationDate = "ReservationDate";
            public const string DateOfBirth = "DateOfBirth";
            public const string Now = "Now";
            public const string Height = "Height";
            public const string Weight = "Weight";
            public const string InputOther = "InputOther";
        }
        public static class TypeNames { 
            public const string Text = "text";
            public const string Date = "date";
            public const string EMail = "email";
            public const string Measure = "measure";
            public const string Tel = "tel";
            public const string Gender = "gender";
            public const string CheckBox = "checkbox";
            public const string Option = "option";
            public const string YesNo = "yesno";
            public const string Number = "number";
            public const string Initials = "initials";
            public const string Signature = "signature";
        }
        public override string ToString() => ID + " [" + TypeName + "]";

        /// <summary>
        /// Only measure and date get typed values. Every other type name, including number and
        /// checkbox, keeps its value as text in LoadValue.
        /// </summary>
        private Type FieldType
        {
            get
            {
                switch (TypeName)
                {
                    case DocumentField.TypeNames.Measure: return typeof(Measure);
                    case DocumentField.TypeNames.Date: return typeof(DateOnly);
                    default: return typeof(string);
                }
            }
        }

        public bool IsValid
        {
            get
            {
                // A null value passes the type check and the rule here; a required field that is
                // empty is caught by Missing instead. A measure must be above zero in its own unit.
                bool testOK = Value == null || TypeName switch
                {
                    TypeNames.EMail => ValidationUtils.IsValidEmail(Value as string),
                    TypeNames.Measure => ((Measure)Value).Value > 0,
                    _ => true
                };
                // Because && short-circuits, the rule is only evaluated when the type check
                // passes.
                return testOK && ExpressionIsMet(this.Rule);
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as ((Required &amp;&amp; HasNoValue) ||
        /// !IsValid) &amp;&amp; condition. An optional field holding a malformed email therefore
        /// counts as missing while its condition holds. Any field whose condition evaluates false
        /// is never missing.
        /// </summary>
        public bool Missing => (Required && HasNoValue || !IsValid) && Form.Evaluate(this.Condition);

        private bool HasNoValue
        {
            get { 
                // A whitespace-only string counts as empty. Any other value counts as empty only
                // when it is null.
                return Value is string str? string.IsNullOrWhiteSpace(str) : Value == null;
            }
        }

        /// <summary>
        /// Reading through this property sets InUse as a side effect. Reading Value directly does
        /// not.
        /// </summary>
        public object? UseValue { 
            get 
            { 
                InUse = true;
                return Value; 
            }
        }
        public bool InUse;

        /// <summary>
        /// The rule text is split on commas, spaces and semicolons. Separators that appear twice in
        /// a row produce empty parts, and those match no keyword. Any exception during evaluation,
        /// such as int.Parse failing on a malformed number, makes the rule fail.
        /// </summary>
        private bool ExpressionIsMet(string? expr)
        {
            if (expr == null) return true; // kein Ausdruck
            try
            {
                if (HasNoValue) return true; // an empty field is caught by Required, not by its rule
                var ands = expr.Split(',', ' ', ';');
                foreach (string part in ands)
                {
                    // For example "sameas=EMail" requires this value to Equal the value the form
                    // returns for EMail. For strings this comparison is ordinal and
                    // case-sensitive.
                    if (part.StartsWith("sameas="))
                    {
                        var fieldName = part.Substring("sameas=".Length);
                        var valueInOtherField = Form.GetValue(fieldName);
                        if (!Value.Equals(valueInOtherField)) return false;
                    }
                }

                // The first part that starts with "max" and carries a value decides the result
                // immediately, so any later parts are not checked. The last two characters are
                // taken as the unit. A unit other than kg or lb fails the rule.
                if (this.TypeName == DocumentField.TypeNames.Measure)
                {
                    foreach (var part in ands)
                    {
                        if (part.StartsWith("max"))
                        {
                            var nameValue = part.Split(':', '=');
                            if (nameValue.Length > 1)
                            {
                                var data = (Measure)Value;
                                var val = nameValue[1];
                                // Example: a stored 250 lb checked against "max=200kg" gives
                                // GetValue(kg) = LbToKg(250) = 113, which is at most 200, so the
                                // rule passes.
                                if (val.EndsWith(Measure.UnitLb)) return data.GetValue(Measure.UnitLb) <= int.Parse(val.Substring(0, val.Length - 2));
                                if (val.EndsWith(Measure.UnitKg)) return data.GetValue(Measure.UnitKg) <= int.Parse(val.Substring(0, val.Length - 2));
                                return false;
                            }
                        }
                    }
                }
                // "min=today" returns at once, so no part after it is checked.
                if (TypeName == TypeNames.Date && Value is DateOnly date)
                {
                    foreach (var part in ands)
                    {
                        if (part == "min=today") return date >= DateOnly.FromDateTime(Time.Now.Date);
                        var nameValue = part.Split(':', '=');
                        switch (nameValue[0])
                        {
                            case "minimumage":
                                // The reservation date may be a DateOnly or yyyy-MM-dd text. A
                                // null text gives a default DateOnly, and CalculateAge replaces
                                // that with today. Example: someone born on the 15th, checked
                                // against a reservation on the 14th of the same month 14 years
                                // later, is 13, so "minimumage=14" fails.
                                var refDate = Form.GetValue(DocumentField.FieldNames.ReservationDate);
                                DateOnly reservationDate;
                                if (refDate is DateOnly dateOnlyRef) reservationDate = dateOnlyRef;
                                else reservationDate = DateFromString(refDate as string);
                                var age = DateTools.CalculateAge(date, reservationDate);
                                var testValue = int.Parse(nameValue[1]);
                                if (age < testValue) return false;
                                // Parts other than minimumage are ignored here.
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception) { 
                // A malformed rule therefore makes the field invalid rather than raising an error.
                return false; 
            }
        }

        public const string DateOnlyFormat = "yyyy-MM-dd";
        /// <summary>
        /// A null string gives DateOnly's default value. Any text not in exactly yyyy-MM-dd form
        /// makes ParseExact throw.
        /// </summary>
        public static DateOnly DateFromString(string? s) => s == null ? default(DateOnly) : DateOnly.ParseExact(s, DateOnlyFormat, CultureInfo.InvariantCulture);
        public static string StringFromDate(DateOnly date) => date.ToString(DateOnlyFormat, CultureInfo.InvariantCulture);
        

        // special, otherwise unnecessary convert
        public static object? ConvertValue(object? val, Type type)
        {
            if (val == null) return null;
            // A non-string value is converted with ToString when the target type is string.
            if (type == typeof(string)) return val as string ?? val.ToString();
            else if (val is string text)
            {
                // Only text is parsed. A value that already has a non-string type is returned
                // unchanged, and text for any type other than Measure or DateOnly stays text.
                if (type == typeof(Measure)) return Measure.Deserialize(text);
                else if (type == typeof(DateOnly)) return DocumentField.DateFromString(text);
                return text;
            }
            return val;
        }

        public void LoadValue(object? val)
        {
            Value = ConvertValue(val, FieldType);
        }

        /// <summary>
        /// Returns the first non-null value among fields that share this Group, including this
        /// field. If that first value is not a string, the result is null. Fields with a null Group
        /// match each other.
        /// </summary>
        public string GetGroupValue() => Form.Fields.Where(f => f.Group == Group && f.Value != null).Select(f => f.Value).FirstOrDefault() as string;

        /// <summary>
        /// The raw input is stored without ConvertValue, so its type is whatever the caller passes.
        /// </summary>
        internal void SetValueFromInput(object value)
        {
            Value = value; // set value before all other processings
            Session.DebugState($"{ID}={value}");
        }
    }
}
