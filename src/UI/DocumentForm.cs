/*
 * Holds a form's fields, pages and display settings, loads field values from stored string
 * dictionaries, evaluates text conditions against field values, and renders all pages to one HTML
 * document. Fields are found by ID without regard to case. Transient fields hold runtime values
 * such as the print flags and are left out of SaveToDictionary and SerializeFields.
 * LoadFromWaiverEntry fills the stored values first and then adds the transient values and
 * language settings.
 */
using Waiver.Model;
using ACL;
using ACL.Sys;
using ACL.UI.React;
using Waiver.BC;
using VNode = ACL.UI.React.VNode;
using WaiverEntry = Waiver.BC.WaiverProjection.WaiverEntry;
using DateOnly = System.DateOnly;
using DOM = ACL.UI.React.DOM;
using DocumentField = Waiver.Model.DocumentField;
namespace Waiver.UI
{
	public class DocumentForm
	{
		public ACL.Sys.Languages Language;

		public ACL.Sys.DateTimeParsePatterns.DateComponentOrder DateComponentOrder;

		public ACL.Sys.Languages[] LanguageList;

		Waiver.Model.DocumentField[] _Fields;

		public DocumentPage? EntryPage;
		public DocumentPage? ExitPage;
		public DocumentPage[] Pages;

		public Waiver.Model.DocumentField[] Fields
		{
			get => this._Fields;
			set
			{
				this._Fields = value;
				// Every assigned field gets this form as its Form. Writing _Fields directly would
				// skip this link.
				foreach (var f in this._Fields)
				{
					f.Form = this;
				}
			}
		}

		public bool ShowMissing;

		public string? HtmlHeadLinks;

		public string? CSS;
		string? _PrintCSS;
		/// <summary>
		/// Computed once from CSS and cached, so later changes to CSS do not affect it unless the
		/// cached result is null.
		/// </summary>
		public string? PrintCSS => this._PrintCSS ??= TemplateLoader.GetPrintCSS(this.CSS);

		Waiver.Model.DocumentField? GetOrCreateField(string idField, bool transient = false)
		{
			var field = this.GetField(idField);
			// An existing field keeps its Transient flag, so SetInitialValue on a transient field
			// leaves it transient.
			if (field == null)
			{
				field = new Waiver.Model.DocumentField
				{ 
					ID = idField ,
					Transient = transient,
				};
				// The array is replaced through the Fields setter, so the new field is linked to
				// this form too.
				this.Fields = [..this.Fields, field];
			}
			return field;
		}

		public void SetTransientValue(string idField, object? val)
		{
			this.GetOrCreateField(idField, transient: true)!.Value = val;
		}


		public void SetInitialValue(string idField, object? val)
		{
			this.GetOrCreateField(idField, transient: false)!.Value = val;
		}

		public Waiver.Model.DocumentField? GetField(string name)
		{
			// If IDs repeat when case is ignored, the first match is used.
			return Fields.FirstOrDefault(f => string.Equals(name, f.ID, StringComparison.OrdinalIgnoreCase));
		}

		public object? GetValue(string name)
		{
			return this.GetField(name)?.Value;
		}

		public string Print()
		{
			// Every page's output goes into one fragment, styled by the default HTML CSS followed
			// by PrintCSS.
			VNode vnRoot = DOM.Fragment(Pages.Select(p =>p.RenderFunc()));

			var cssIncludes = new ACL.CSS.Rule[] 
			{
				new ACL.CSS.IncludeCode(ACL.UI.Web.HTMLAdapter.html_defaultcss
				+ this.PrintCSS)
			};

			ACL.UI.React.PageBuilder builder = new(vnRoot, cssIncludes, null, this.HtmlHeadLinks);
			return builder.Build();
		}

		public void LoadFromWaiverEntry(WaiverEntry entry, bool print = false, bool autoPrint = false)
		{
			// Keys in entry.Info that match no field become transient fields here.
			this.LoadFromDictionary(entry.Info, true);

			this.SetTransientValue(nameof(entry.Created), entry.Created);
			this.SetTransientValue("Now", Time.Now);
			this.SetTransientValue("@screen", print == false);
			this.SetTransientValue("@print", print);
			this.SetTransientValue("AutoPrint", autoPrint);
			// An unrecognised language code falls back to "en".
			var lang =  LanguageInfo.FromCode(entry.Language, false) ?? LanguageInfo.FromCode("en")!;
			this.Language = (ACL.Sys.Languages)lang;
			this.DateComponentOrder = ACL.Sys.DateTimeParsePatterns.GetOrderForCulture(lang.Culture);
		}

		public void LoadFromDictionary(Dictionary<string, string> dict, bool addTransientFields = false)
		{
			foreach (var f in this.Fields)
			{
				// A stored value wins. Only fields missing from dict are tried as computed fields.
				if (dict.TryGetValue(f.ID, out var val))
				{
					f.LoadValue(val);
				}
				else
				{
					if (CalcFieldValue(dict, f.ID, out var val2))
					{
						f.LoadValue(val2);
					}
				}
			}

			if (addTransientFields)
			{
				// This runs after the field loop, so only keys with no field of that ID (ignoring
				// case) are added, each as a transient field.
				foreach (var (id, val) in dict)
				{
                    var field = GetField(id);
					if (field == null)
					{
						this.SetTransientValue(id, val);
					}
				}
			}
		}

		public static T? GetTypedValue<T>(Dictionary<string, string> dict, string id)
		{
			if (!dict.TryGetValue(id, out var val))
			{
				return default(T);
			}

			// A missing key or a null conversion gives default(T); for DateOnly that is
			// DateOnly.MinValue.
			var rv = DocumentField.ConvertValue(val, typeof(T));
			return (T?)(rv ?? default(T));
		}

		static bool CalcFieldValue(Dictionary<string, string> dict, string id, out object? val)
		{
			// IDs are lowered, so "Age" also matches. Both cases return true even when the dates
			// are missing, so these fields always receive a computed value. "agenow" passes
			// DateOnly.MinValue as the second date.
			switch (id.ToLower())
			{
				case "age":
				{
					var dob = GetTypedValue<DateOnly>(dict, "DateOfBirth");
					var rDate = GetTypedValue<DateOnly>(dict, "ReservationDate");
					val = DateTools.CalculateAge(dob, rDate);
					return true;
				}

				case "agenow":
				{
					var dob = GetTypedValue<DateOnly>(dict, "DateOfBirth");
					val = DateTools.CalculateAge(dob, DateOnly.MinValue);
					return true;
				}
			}
			val = null;
			return false;
		}

		public Dictionary<string, object> SaveToDictionary()
		{
            // IDs must be unique among non-transient fields, or ToDictionary throws. The resulting
            // dictionary compares keys with case.
            return this.Fields.Where(f=>!f.Transient).ToDictionary(f => f.ID, f => f.Value)!;
		}

		public IEnumerable<(string id, string val)> SerializeFields()
		{
			return this.Fields.Where(f => !f.Transient).Select(f=>(f.ID, f.Serialize()));
		}

        public static bool DebugEvaluate = false;

        /// <summary>
        /// Recognised forms are checked in this order: the literals "True" and "False"; null or
        /// empty (true); a leading "!" that negates the rest, so "!!x" equals "x"; "name=value";
        /// "age&lt;N"; and otherwise a field looked up by the whole text.
        /// </summary>
        public bool Evaluate(string? condition)
		{
            if (condition == "True")
			{
				return true;
			}
			else if (condition == "False")
			{
				return false;
			}
			else if (string.IsNullOrEmpty(condition))
			{
				return true;
			}
			else if (condition.StartsWith('!'))
			{
				return !(Evaluate(condition[1..]));
			}
			else if (EvaluateEquals(condition))
			{
				return true;
			}
			else if (condition.StartsWith("age<"))
			{
				var rightPart = condition["age<".Length..];
				if (!int.TryParse(rightPart, out var expectedAge))
				{
					return false;
				}

                // The condition holds only when DateOfBirth holds a DateOnly; a missing value or a
                // non-number after "age<" gives false.
                if (GetValue("DateOfBirth") is DateOnly dob)
                {
                    var age = DateTools.CalculateAge(dob, DateOnly.MinValue);
                    return age < expectedAge;
                }
                return false;
            }
			else
			{
                var val = this.GetValue(condition);
				if (val is bool b)
				{
					return b;
				}
			    // A non-bool value counts as true only if its text is "true" in any case.
			    return "true".Equals(val?.ToString() , StringComparison.OrdinalIgnoreCase);
			}
		}

		bool EvaluateEquals(string condition)
		{
			// The text is split at the first "=" only, dropping empty parts. "Color=Red" gives
			// ["Color", "Red"], while "Color=" gives ["Color"] and evaluates false.
			var parts = condition.Split(['='], 2, StringSplitOptions.RemoveEmptyEntries);
			if ((this.GetValue(parts[0]) == null) && parts.Length == 2)
			{
				// "name=null" is true when the field is missing or its value is null.
				if (parts[1] == "null")
				{
					return true;
				}
				return false;
			}
			else if (parts.Length == 2)
			{
				// Only string values are compared, with case. Values of other types give false.
				if (this.GetValue(parts[0]) is string s)
				{
					return s.Equals(parts[1]);
				}
			}
			return false;

		}

		public void ResetFieldUse()
		{
			foreach (var f in this.Fields)
			{
				f.InUse = false;
			}
		}
	}
}
