/*
 * Describes one form field read from JSON: its name, required flag, localizable label, format and
 * yes/no texts, list items, current value, validation rule and input hints. The TypeName text
 * becomes a CLR type in two steps: a case-insensitive Type.GetType lookup that does not throw,
 * then a table of short aliases. Any name that neither step knows becomes string. GetBoolean reads
 * a field's Value by checking the field's own TrueString and FalseString before a fixed list of
 * yes/no words in several languages.
 */
using ACL.UI.React;
using Newtonsoft.Json;
using System;

using ACL.Sys;

using Waiver.Local;

namespace Waiver.Forms
{
    public class Field
    {
        [JsonProperty("name")] public string Name;

        [JsonProperty("required")] public bool Required;

        [JsonProperty("label"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString Label;


        [JsonIgnore] public bool IsInput;
        [JsonIgnore] public bool IsWordCheckbox;

        [JsonProperty("type")] 
        public string TypeName;

        /// <summary>
        /// The type is resolved again from TypeName every time this property is read. Nothing is
        /// cached.
        /// </summary>
        [JsonIgnore]
        public Type Type { get => GetType(TypeName); }

        /// <summary>
        /// A null name skips Type.GetType and, through the null-conditional ToLower, reaches the
        /// default branch. A namespace-less name such as "Int32" is not found by Type.GetType, so
        /// the alias table maps it to int. "System.Int32" resolves in the first step.
        /// </summary>
        private static Type GetType(string typename)
        {
            var t = typename == null ? null : Type.GetType(typename, false, true);
            if (t != null) return t;
            
            switch (typename?.ToLower())
            {
                case "byte" : case "uint8"  : return typeof(byte);
                case "sbyte": case "int8"   : return typeof(sbyte);
                case "short": case "int16"  : return typeof(short);
                case "ushort":case "uint16" : return typeof(ushort);
                case "int32": case "int"    : return typeof(int);
                case "uint": case "uint32"  : return typeof(uint);
                case "long" : case "int64"  : return typeof(long);
                case "ulong": case "uint64" : return typeof(ulong);
                case "float": case "single" : return typeof(float);
                case "double":              return typeof(double);
                case "decimal"              :return typeof(decimal);
                case "char"                 :return typeof(char);
                case "bool" : case "boolean":return typeof(bool);
                case "object"               : return typeof(object);
                case "date" : case "datetime": return typeof(DateTime);
                case "time" :case "timespan": return typeof(DateTime);
                // Unknown names become string, and so does "string" itself.
                default: return typeof(string);
            }
        }

        [JsonProperty("format"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString Format;

        [JsonProperty("truestring"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString TrueString;

        [JsonProperty("falsestring"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString FalseString;

        [JsonProperty("inputformats"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString[] InputFormats { get; set; }

        [JsonProperty("items"), JsonConverter(typeof(LocalizableStringConverter))]
        public LocalizableString[] Items { get; internal set; }

        [JsonProperty("value")]
        public string Value;

        [JsonProperty("rule")] 
        public string Rule;

        [JsonProperty("inputvariant")]
        public VNode.InputVariants InputVariant;

        [JsonProperty("autocapitalize")]
        public VNode.AutoCapitalization AutoCapitalize;

        /* Constructors */

        public Field(string name)
        {
            Name = name; 
            // "string" is not found by Type.GetType without a namespace, so a new field's Type is
            // string through the default branch.
            TypeName = "string";
        }
        public override string ToString()
        {
            // A required field named "Email" with no TypeName change prints as "Email* String".
            return Name + (Required ? "* " : " ") + Type?.Name;
        }

        public static VNode? CheckBox(Field field, Style style, string labelText, string? errorText = null)
        {
            if (field == null) return null;
            throw new Exception("style handling muss angepasst werden");
        }

        /// <summary>
        /// A field's own texts win over the word list. True is tested first, so if both texts are
        /// equal, true wins. The IsNullOrWhiteSpace guards stop an empty Value from matching an
        /// empty TrueString or FalseString.
        /// </summary>
        public static bool GetBoolean(Field? field)
        {
            if (field == null) return false; // no field
            if (field.Value == (string)field.TrueString && !string.IsNullOrWhiteSpace(field.TrueString)) return true;
            if (field.Value == (string)field.FalseString && !string.IsNullOrWhiteSpace(field.FalseString)) return false;
            return GetBoolean(field.Value);
        }

        public static bool GetBoolean(string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return false; // no value = false
            // ToLower uses the current culture. Each case label is lower-case, so "YES" and "Ja"
            // both match.
            switch (value.ToLower()) 
            { // truestring in cultures
                case "true":
                case "wahr":
                case "ja":
                case "yes":
                case "oui":
                case "sí":
                case "verdadero":
                case "1":
                case "t":
                case "w":
                case "j":
                case "y":
                case "o":
                    return true;
                case "false":
                case "falsch":
                case "nein":
                case "non":
                case "no":
                case "falso":
                case "wrong":
                case "0":
                case "f":
                case "n":
                    return false;
                // Unknown text gives false, the same as the explicit false words. For example
                // "maybe" returns false.
                default:
                    return false;
            }
        }
    }
}
