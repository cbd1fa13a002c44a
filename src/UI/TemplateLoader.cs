/*
 * Turns an HTML template file, parsed with AngleSharp, into a DocumentForm. Head style elements
 * become the CSS, head link elements become HtmlHeadLinks, the body's languages attribute gives
 * the language list, and each section becomes a page. Each page is a tree of Func<VNode> closures
 * that are built once while loading and run at render time. Dynamic elements (field and text tags,
 * language tags, fragments, anything with a type attribute) bind to DocumentField objects in
 * Fields, shared by source id across pages, while FieldsOnCurrentPage collects each page's fields.
 * Other markup is emitted as raw HTML, with img sources prefixed by BaseUrl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AngleSharp.Css.Dom;
using AngleSharp.Css.Parser;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using ACL.Sys;
using ACL.UI.React;
using AngleSharp;
using AngleSharp.Html;
using ACL.UI;
using Waiver.Model;
using static ACL.UI.React.DOM;

namespace Waiver.UI
{
	internal class TemplateLoader
	{
		private readonly string TemplateFilePath;

		private readonly List<DocumentField> Fields = new List<DocumentField>();

		private readonly DocumentForm Form;

		private readonly string BaseUrl;

		/// <summary>
		/// Reset by LoadPages for each section and filled by VNodeFuncFromDynamicNode while that
		/// section's closures are built.
		/// </summary>
		private List<DocumentField> FieldsOnCurrentPage;

		public static string MandatoryLabelSuffix;

		public static bool DisableGenderDivers;

		public TemplateLoader(string path, DocumentForm form = null)
		{
			TemplateFilePath = path;
			// The trailing separator makes the directory a prefix, so ReplaceImageSources can
			// prepend BaseUrl straight to a relative src.
			BaseUrl = TemplateRepository.GetRootUrlForPath(Path.GetDirectoryName(path) + Path.DirectorySeparatorChar);
			Form = form;
		}

		public static DocumentForm Load(string file)
		{
			DocumentForm form = new DocumentForm();
			TemplateLoader loader = new TemplateLoader(file, form);
			form.CSS = loader.LoadCSS();
			form.HtmlHeadLinks = loader.LoadHeadLinks();
			form.LanguageList = loader.LoadLanguages();
			// ToArray forces the lazy LoadPages iterator; Fields is only complete after this, so
			// form.Fields must be read afterwards.
			DocumentPage[] pages = loader.LoadPages().ToArray();
			form.EntryPage = pages.FirstOrDefault((DocumentPage p) => p.IsEntryPage);
			form.ExitPage = pages.FirstOrDefault((DocumentPage p) => p.IsExitPage);
			form.Pages = pages.Where((DocumentPage p) => !p.IsEntryPage && !p.IsExitPage).ToArray();
			form.Fields = loader.Fields.ToArray();
			return form;
		}

		private VNode TextInput(string val, Action<string> setter, string label, Style style = null, bool missing = false)
		{
			// Styles.Missing is added only when the caller reports the field missing and the form
			// is set to show missing fields.
			return DOM.Input(val, setter, style & (missing && Form.ShowMissing ? Styles.Missing : null), label);
		}

		private static VNode ToggleBox<TT>(TT val, Action<TT> setter, TT boxValue, string label, Style style = null)
		{
			// Once one option holds a value, the other boxes return null and disappear. For
			// example, val "b" and boxValue "a" give isEmpty false and isChecked false, so nothing
			// is rendered. Unchecking writes default, which shows all boxes again.
			bool isEmpty = val == null || val.Equals(default(TT));
			bool isChecked = val != null && val.Equals(boxValue);
			if (!isEmpty && !isChecked) return null;

			return DOM.CheckBox(isChecked, x => setter(x ? boxValue : default), style, label)
				.WithKey(boxValue);
		}

		private static VNode GenderInput(Gender gender, Action<Gender> setter, string label, Style style)
		{
			// Same pattern as ToggleBox: after a gender is chosen, only its box stays visible
			// until it is cleared back to Gender.None.
			bool isEmpty = gender == Gender.None;
			VNode GenderBox(Gender cbGender, string text)
			{
				if (!isEmpty && gender != cbGender) return null;
				return DOM.CheckBox(gender == cbGender, (x) => { setter(x ? cbGender : default); }, null, text).WithKey(text);
			}
			return DOM.Row(Styles.WaiverGender & style, GenderBox(Gender.Male, T.Male), GenderBox(Gender.Female, T.Female), DisableGenderDivers == false ? GenderBox(Gender.Other, T.Other) : null);
		}

		private static VNode YesNoInput(bool? val, Action<bool?> setter, string label, Style style)
		{
			// A null value shows both boxes; true or false hides the other box. Unchecking sets
			// the value back to null.
			bool isEmpty = !val.HasValue;
			VNode YesNoBox(bool boolVal, string text)
			{
				if (!isEmpty && val != boolVal) return null;
				return DOM.CheckBox(val == boolVal, (x) => { setter(x ? boolVal : (bool?)null); }, null, text).WithKey(text);
			}

			return DOM.Row(Styles.WaiverYesNoCondition & style, DOM.Text(label), YesNoBox(true, T.Yes), YesNoBox(false, T.No));
		}

		private static string FormatValue(object val, string format)
		{
			if (val == null) return null;
			// The format string is applied only to the listed numeric, date and Guid types; any
			// other value falls back to plain ToString and ignores format.
			return format == null ? val.ToString() : val switch
			{
				byte u1 => u1.ToString(format),
				sbyte i1 => i1.ToString(format),
				int i32 => i32.ToString(format),
				uint u32 => u32.ToString(format),
				short i16 => i16.ToString(format),
				ushort u16 => u16.ToString(format),
				long i64 => i64.ToString(format),
				ulong u64 => u64.ToString(format),
				float f => f.ToString(format),
				double d => d.ToString(format),
				decimal m => m.ToString(format),
				DateTime dt => dt.ToString(format),
				DateTimeOffset dto => dto.ToString(format),
				Guid g => g.ToString(format),
				_ => val.ToString()
			};
		}

		private Func<VNode> VNodeFuncFromDynamicNode(INode node)
		{
			IElement element = node as IElement;
			if (element == null) return null;
			// The lower-cased tag name first selects a fragment, then a language wrapper (when the
			// tag parses as a language code), and otherwise a field.
			string pageType = element.TagName.ToLower();
			if (pageType == "fragment") return FuncForFragmentNode(node, element);
			LanguageInfo info = LanguageInfo.FromCode(pageType, skipUnknown: false);
			if (info != null) return FuncForLanguageNode(element, info);
			string type = element.GetAttribute("type")?.ToLower();
			if (type == null)
			{
				// Field and text tags without a type attribute default to a text field; other tags
				// without a type are not dynamic.
				if (pageType == "field" || pageType == "text") type = "text";
			}

			if (int.TryParse(type, out _)) return null; // ignore strings like '<input type="9"...  >'
			if (type == null) return null;
			string source = element.GetAttribute("source");
			string modifier = null;
			// Unnamed fields get a numbered id per type. For example, with two text fields already
			// collected, the next one becomes "text#3".
			if (source == null) source = $"{type}#{Fields.Count(f => f.TypeName == type) + 1}";
			else
			{
				// A dotted source such as "height.in" gives source "height" and modifier "in"; the
				// modifier selects the measure unit.
				string[] sourceParts = source.Split('.');
				source = sourceParts[0];
				if (sourceParts.Length > 1)
				{
					modifier = sourceParts[1];
				}
			}

			// Elements with the same source share one DocumentField, so its value appears wherever
			// it is referenced. Attributes accumulate across them, and required is only ever
			// switched on.
			DocumentField field = Fields.FirstOrDefault(f => f.ID == source);
			if (field == null)
			{
				field = new DocumentField { ID = source, TypeName = type };
				if (type == "measure") field.Value = default(Measure);
				Fields.Add(field);
			}

			if (!FieldsOnCurrentPage.Contains(field)) FieldsOnCurrentPage.Add(field);
			if (element.HasAttribute("required")) field.Required = true;
			if (element.HasAttribute("if")) field.Condition = element.GetAttribute("if");
			if (element.HasAttribute("rule")) field.Rule = element.GetAttribute("rule");
			if (element.HasAttribute("warn")) field.Warn = element.GetAttribute("warn");
			if (element.HasAttribute("group")) field.Group = element.GetAttribute("group");

			string optionValue = element.GetAttribute("value");
			// A text tag shows the field's current value read-only, while any other tag renders an
			// input for it.
			bool isTextType = pageType == "text";
			string format = element.GetAttribute("format");
			bool initial = false;
			switch (type)
			{
				case "initials":
				case "signature":
					initial = type == "initials";
					if (isTextType)
					{
						return () => SignatureSVG(field);
					}
					ACL.UI.React.Style padStyle = Styles.SignaturePad & (initial ? Styles.SignaturePadSmall : null);
					// Signature and initials inputs always make their field required, whatever the
					// template says.
					field.Required = true;

					return () =>
					{
						object val = field.UseValue;
						ACL.UI.React.Style style = padStyle & GetMissingStyle();
						// create a "Tap to initial" button, if this field is a group field and we're meant to initial and the field is currently empty
						if (field.Group != null && val == null)
						{
							// For a group field that is still empty, a group value from
							// GetGroupValue lets the user tap once to copy it instead of drawing.
							string groupVal = field.GetGroupValue();

							if (groupVal != null)
							{
								return DOM.Div(style, DOM.Div(Styles.SignaturePadTap, () => { field.Value = groupVal; Session.DebugState($"{field.ID}=[{groupVal?.Length}]"); }, DOM.Text("Tap to initial")));
							}
						}

						return SignaturePadComponent.SignaturePad(field, style, () => val?.ToString(), (a) => { field.Value = a; Session.DebugState($"{field.ID}=[{a?.Length}]"); }, withClear: true, createInitials: initial);
					};

				case "gender":
					if (isTextType) return () =>
					{
						Enum.TryParse(field.Value?.ToString(), ignoreCase: true, out Gender gender);
						InternationalString text = gender switch
						{
							Gender.Male => T.Male,
							Gender.Female => T.Female,
							Gender.Other => T.Other,
							_ => null
						};
						return (VNode)text;
					};
					return () =>
					{
						Enum.TryParse(field.UseValue?.ToString(), ignoreCase: true, out Gender gender);
						// Choosing no gender (default) clears the field to null rather than
						// storing "None".
						return GenderInput(gender, (v) => { field.SetValueFromInput(v == default ? null : v.ToString()); }, GetLabelText(), GetMissingStyle());
					};

				case "text":
					if (isTextType) return () => GetRawText();
					ACL.UI.React.VNode.AutoCapitalization autoCapitalize;
					Enum.TryParse(element.GetAttribute("autocapitalize"), ignoreCase: true, out autoCapitalize);
					return () => TextInput(field.UseValue?.ToString(), field.SetValueFromInput, GetLabelText(), null, field.Missing).WithAutoCapitalize(autoCapitalize);

				case "date":
					if (isTextType) return () =>
					{
						return field.Value is DateOnly d ? RawText(format != null ? d.ToString(format) : d.ToShortDateString()) : null;
					};
					// An empty date input returns default(DateOnly), which is stored as null so
					// the field counts as unset.
					return () => DateInputComponent.DateInput(field.UseValue != null ? (DateOnly)field.Value : default(DateOnly), (d) => field.SetValueFromInput(d == default(DateOnly) ? null : (object)d), GetLabelText(), GetMissingStyle(), Form.DateComponentOrder);

				case "email":
					if (isTextType) return () => GetRawText();
					return () => TextInput(field.UseValue?.ToString(), field.SetValueFromInput, GetLabelText(), null, field.Missing).WithInputEmail();

				case "number":
					if (isTextType) return () => GetRawText();
					return () => TextInput(field.UseValue?.ToString(), field.SetValueFromInput, GetLabelText(), null, field.Missing).WithInputNumber();

				case "tel":
					if (isTextType) return () => GetRawText();
					return () => TextInput(field.UseValue?.ToString(), field.SetValueFromInput, GetLabelText(), null, field.Missing).WithInputTel();

				case "measure":
					if (isTextType) return () => GetRawText();
					// Inch measures use the imperial length component; every other unit uses a
					// numeric text box.
					if (modifier == Measure.UnitIn) return () => ImperialLengthInputComponent.Render(((Measure)field.UseValue).GetValue(modifier), (v) => { field.SetValueFromInput(new Measure(v, modifier)); }, GetLabelText(), GetMissingStyle());

					// Only the first run of digits is parsed, so "12 cm" stores 12. Input without
					// digits leaves the value unchanged, and a zero value shows as an empty box.
					return () => TextInput(ToStringWithNullIfZero(((Measure)field.UseValue).GetValue(modifier)), (v) => { if (int.TryParse(GetDigits(v), out int val)) field.SetValueFromInput(new Measure(val, modifier)); }, GetLabelText(), null, field.Missing).WithInputNumber();

				case "checkbox":
					// Anything other than null, the string "False" or boolean false counts as
					// checked.
					return () => DOM.CheckBox(field.UseValue != null && !Equals(field.UseValue, "False") && !(field.UseValue is false), (v) => field.SetValueFromInput(v), GetMissingStyle(), GetLabelText());

				case "option":
					return () => ToggleBox(field.UseValue as string, (v) => field.SetValueFromInput(v), optionValue, GetLabelText(), GetMissingStyle());

				case "yesno":
					return () => YesNoInput(NullableBoolVal(field.UseValue), (v) => field.SetValueFromInput(v), GetLabelText(), GetMissingStyle());

				default:
					_ = element.SourceReference.Position;
					return null;
			}

			// These local helpers capture element, source, field and format, and run on each
			// render, so labels and missing styles follow current state.
			VNode GetRawText() => RawText(FormatValue(field.Value, format));
			string GetLabelText()
			{
				// Rebuilt on every call from the element's child tags; the suffix is added only to
				// required fields.
				string label = GetLabelForField(element, source).ToString();
				if (MandatoryLabelSuffix != null && label != null && field.Required) label += MandatoryLabelSuffix;
				return label;
			}
			Style GetMissingStyle() => Form.ShowMissing && field.Missing ? Styles.Missing : null;
		}

		/// <summary>
		/// Returns the first run of digits in s. For example, "ab42x7" gives "42", and a string
		/// with no digits gives "".
		/// </summary>
		private static string GetDigits(string s)
		{
			int start = 0;
			int length = s.Length;
			for (; start < length; start++) if (Char.IsDigit(s[start])) break;
			int end = start;
			for (; end < length; end++) if (Char.IsDigit(s[end]) == false) break;
			return s[start..end];
		}

		private static string ToStringWithNullIfZero(int v)
		{
			return v == 0 ? null : v.ToString();
		}

		private static bool? NullableBoolVal(object value)
		{
			// Quick path: already a bool
			if (value is bool b)
			{
				return b;
			}

			// Convert to string and compare
			string s = value?.ToString();
			// Null stays null (unanswered), an empty string counts as false, and any other text is
			// true only when it equals "true" ignoring case.
			if (s == null) return null;
			if (string.IsNullOrEmpty(s)) return false;

			return s.Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		private static VNode SignatureSVG(DocumentField field)
		{
			// A field without a signature string renders nothing; otherwise the stored signature
			// text is drawn as SVG markup.
			if ((string)field.Value is not string signatureText) return null;

			return HtmlNode(GetSVGForSignatureText(signatureText));
		}

		private static string GetSVGForSignatureText(string signatureText)
		{
			return new SignaturePadComponent.Painter().ToSVG(SignaturePadComponent.Signature.FromString(signatureText), null, null);
		}

		private Func<VNode> FuncForFragmentNode(INode node, IElement element)
		{
			var childFuncs = GetChildFuncs(node);
			// A fragment with no dynamic content is emitted as its raw inner HTML; otherwise each
			// child's closure renders in order.
			if (childFuncs == null) return () => DOM.RawCode(element.InnerHtml);
			return () => DOM.Fragment(childFuncs.Select(c => c()));
		}

		private Func<VNode> FuncForLanguageNode(IElement element, LanguageInfo languageTag)
		{
			var childFuncs = GetChildFuncs(element, includeWhiteSpace: true);
			var lang = languageTag.Language;
			// The language is compared at render time, so switching Form.Language shows or hides
			// this content without reloading the template.
			if (childFuncs != null) return () => Form?.Language != lang ? null : DOM.Fragment(childFuncs.Select(c => c()));
			string content = element.InnerHtml;
			return () => Form?.Language != lang ? null : DOM.RawCode(content);
		}

		private static InternationalString GetLabelForField(IElement element, string source)
		{
			// The source id is the fallback label. Each child whose upper-cased tag name matches a
			// non-public instance field of InternationalString sets that field to the child's text
			// by reflection; other children are ignored.
			InternationalString label = new InternationalString(source);
			foreach (IElement child in element.Children)
			{
				string tagName = child.TagName.ToUpper();
				var prop = typeof(InternationalString).GetField(tagName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				if (prop != null)
				{
					prop.SetValue(label, child.TextContent);
				}
			}
			return label;
		}

		/// <summary>
		/// Cached after first use, falling back to the template's file name without extension when
		/// the head has no title.
		/// </summary>
		public string Title => _Title ?? (_Title = Document.Head?.FindChild<IHtmlTitleElement>()?.TextContent
													?? Path.GetFileNameWithoutExtension(TemplateFilePath));
		private string _Title;

		/// <summary>
		/// The file is read and parsed once, on first access, and all loaders below share the same
		/// DOM.
		/// </summary>
		private IHtmlDocument Document => _Document ?? (_Document = LoadHtmlDoc(TemplateFilePath));
		private IHtmlDocument _Document;

		public string LoadHeadLinks()
		{
			IHtmlLinkElement[] headLinks = Document.Head?.Children
				.OfType<IHtmlLinkElement>()
				.ToArray();

			// Link elements are serialized whole and joined by newlines; no head or no links gives
			// an empty string.
			string headLinksString = headLinks == null ? null : string.Join(Environment.NewLine, headLinks.Select(f => f.OuterHtml))?.Trim();
			if (!string.IsNullOrEmpty(headLinksString)) return headLinksString;

			return string.Empty;
		}

		public string LoadCSS()
		{
			IHtmlStyleElement[] headStyles = Document.Head?.Children
				.OfType<IHtmlStyleElement>()
				.ToArray();

			string css = headStyles == null ? null : string.Join(Environment.NewLine, headStyles.Select(s => s.InnerHtml))?.Trim();
			if (!string.IsNullOrWhiteSpace(css)) return css;

			return string.Empty;
		}

		private static IEnumerable<string> GetPrintRules(ICssRuleList rules)
		{
			foreach (ICssRule rule in rules)
			{
				if (rule is ICssMediaRule mediaRule)
				{
					if (mediaRule.Media.Any(m => m.Type == "print")) {
						foreach (string l in GetPrintRules(mediaRule.Rules)) {
							yield return l;
						}
					}
				}
				else
				{
					yield return rule.CssText;
				}
			}
		}

		public static string GetPrintCSS(string css)
		{
			// The tolerant options keep unknown rules and declarations and invalid selectors, so
			// vendor-specific CSS survives the round trip.
			var pOption = new CssParserOptions { IsIncludingUnknownDeclarations = true, IsIncludingUnknownRules = true, IsToleratingInvalidSelectors = true };
			var parser = new CssParser(pOption);
			var stylesheet = parser.ParseStyleSheet(css);
			StringBuilder sb = new StringBuilder();

			foreach (string l in GetPrintRules(stylesheet.Rules))
			{
				sb.AppendLine(l);
			}

			return sb.ToString();
		}

		public Languages[] LoadLanguages()
		{
			 // Codes may be separated by comma, semicolon or space. Codes that produce no
			 // LanguageInfo (including empty tokens from ", ") are dropped, and an empty result
			 // falls back to English alone.
			 Languages[] languageList = Document.Body.GetAttribute("languages")
				?.Split(',', ';', ' ')
				.Select(l => LanguageInfo.FromCode(l, skipUnknown: false))
				.Where(l => l != null)
				.Select(l => l.Language)
				.ToArray();
			 if (languageList == null || languageList.Length == 0) languageList = new[] { Languages.English };
			 return languageList;
		}

		private IEnumerable<DocumentPage> LoadPages()
		{
			// Because this is an iterator, the check only runs when the pages are enumerated, not
			// when LoadPages is called.
			if (Form == null) throw new Exception("page loading needs form instance to bind");
			IHtmlHeadElement head = Document.Head;
			IHtmlElement body = Document.Body;
			IElement[] children = body.Children.ToArray();
			IElement[] sectionLevel(string name) => children.Where(n => n.NodeName == name).ToArray();
			if (sectionLevel("ARTICLE").Any())
			{
				// When the body has article children, the sections are looked for inside all
				// articles instead of directly under the body.
				children = sectionLevel("ARTICLE").SelectMany(a => a.Children).ToArray();
			}
			IElement[] sections = sectionLevel("SECTION");
			// A template without sections becomes a single page built from the whole body.
			if (sections.Length == 0) sections = new IElement[] { body };

			foreach (IElement section in sections)
			{
				// Must be reset before PageFromElement, because building the page's closures is
				// what records the fields it uses.
				FieldsOnCurrentPage = new List<DocumentField>();
				DocumentPage p = PageFromElement(section);
				p.Fields = FieldsOnCurrentPage.ToArray();
				yield return p;
			}
		}

		private static IHtmlDocument LoadHtmlDoc(string file)
		{
			string content = File.ReadAllText(file);
			// Source references are kept so elements carry their position in the template file.
			var options = new HtmlParserOptions() { IsKeepingSourceReferences = true };
			var parser = new HtmlParser(options);
			return parser.ParseDocument(content);
		}

		private DocumentPage PageFromElement(IElement section)
		{
			Func<VNode> GetPageFunc()
			{
				// The dynamic path is tried first; a purely static section is emitted as HTML, and
				// if even that yields nothing, the page renders null.
				if (GetVNodeFunc(section) is Func<VNode> f) return f;
				return VNodeFuncFromStatic(section, includeWhiteSpace: true) ?? (() => null);
			}

			DocumentPage page = new DocumentPage(GetPageFunc());

			string pageType = section.GetAttribute("type")?.ToLower();
			page.IsEntryPage = pageType == "entry";
			page.IsExitPage = pageType == "exit";
			return page;
		}

		private Func<VNode> VNodeFuncFromStatic(INode node, bool includeWhiteSpace = false)
		{
			if (node is IElement element)
			{
				// Rewrites img sources in the live DOM before serializing, so the captured
				// OuterHtml already holds the prefixed URLs.
				ReplaceImageSources(element);
				return () => DOM.HtmlNode(element.OuterHtml);
			}
			if (node is IComment) return null;
			string content = node.TextContent;
			// Comments are dropped, and whitespace-only text is kept only when it is the parent's
			// sole child.
			return !String.IsNullOrWhiteSpace(content) || node.Parent.ChildNodes.Length == 1 ? (Func<VNode>)(() => DOM.RawCode(content)) : null;
		}

		private void ReplaceImageSources(IElement element)
		{
			// Every img in the subtree, at any depth, gets BaseUrl prepended to its src attribute.
			if (string.Equals(element.TagName, "img", StringComparison.InvariantCultureIgnoreCase))
			{
				string orgSrc = element.GetAttribute("src");
				string replacementSrc = BaseUrl + orgSrc;
				element.SetAttribute("src", replacementSrc);
			}
			if (element.Children != null)
			{
				foreach (var child in element.Children)
				{
					ReplaceImageSources(child);
				}
			}
		}

		private Func<VNode> GetVNodeFunc(INode node)
		{
			var func = GetVNodeFuncWithoutCondition(node);

			string conditionAttr = (node as IElement)?.GetAttribute("if");

			// A static element with an if attribute still needs a closure so it can be hidden, so
			// it falls back to static HTML here.
			if (func == null & conditionAttr != null)
			{
				func = VNodeFuncFromStatic(node);
			}

			if (func == null) return null;

			if (conditionAttr == null) return func;

			return () =>
			{
				// The condition is evaluated against the form on each render, so content appears
				// or disappears as field values change.
				if (!Form.Evaluate(conditionAttr)) return null;

				return func();
			};
		}

		private Func<VNode> GetVNodeFuncWithoutCondition(INode node)
		{
			Func<VNode> dynFunc = VNodeFuncFromDynamicNode(node);
			if (dynFunc != null) return dynFunc;
			if (node is IComment) return null;

			// Null children means nothing below is dynamic, so the caller can emit this node as
			// static HTML instead.
			Func<VNode>[] childFuncs = GetChildFuncs(node, includeWhiteSpace: true);
			if (childFuncs == null) return null;
			if (!(node is IElement element)) return null;

			var name = element.TagName;
			var attributes = String.Join(" ", element.Attributes.Select(AttributeToHtml));
			if (String.IsNullOrWhiteSpace(attributes)) attributes = null;

			// An element with dynamic descendants is rebuilt as a custom VNode carrying its tag
			// name, serialized attributes and child closures, so only the dynamic parts are live.
			return () => new VNode(VNodeType.Node) { CustomTag = name, CustomAttributes = attributes, Children = childFuncs.Select(f => f()).ToArray() };
		}

		private Func<VNode>[] GetChildFuncs(INode node, bool includeWhiteSpace = false)
		{
			var nodes = node.ChildNodes?.ToArray();
			if (nodes == null)
			{
				return null;
			}

			int count = nodes.Length;
			if (count == 0)
			{
				return null;
			}

			Func<VNode>[] funcs = nodes.Select(GetVNodeFunc).ToArray();
			// Null when no child is dynamic, which tells callers to keep the whole subtree static.
			// Otherwise gaps are filled with static closures and entries that still have none are
			// dropped.
			if (funcs.All(c => c == null)) return null;
			for (int i = 0; i < count; i++)
			{
				ref Func<VNode> r = ref funcs[i];
				r ??= VNodeFuncFromStatic(nodes[i], includeWhiteSpace);
			}

			return funcs.Where(c => c != null).ToArray();
		}

		private static void EncodeAttributeValue(StringBuilder temp, string value)
		{
			// Only &, non-breaking space and double quote are escaped, which is enough because
			// AttributeToHtml wraps values in double quotes.
			for (int i = 0; i < value.Length; i++)
				switch (value[i])
				{
					case '&':
						temp.Append("&amp;");
						break;
					case '\xA0':
						temp.Append("&nbsp;");
						break;
					case '"':
						temp.Append("&quot;");
						break;
					default:
						temp.Append(value[i]);
						break;
				}
		}

		private static string AttributeToHtml(IAttr attr)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(attr.Name);
			sb.Append("=\"");
			EncodeAttributeValue(sb, attr.Value);
			sb.Append("\"");
			return sb.ToString();
		}
	}
}
