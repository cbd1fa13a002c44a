/*
 * Base class for a date entered as three separate text fields for day, month and year, shown in
 * the order given by FieldOrder with two separator texts between them. Writing Day, Month or Year
 * through their properties stores the text and then calls the subclass's UpdateValue, which turns
 * the fields into a T and passes it to Setter. Render binds each input's change callback to those
 * properties, so every edit goes through UpdateValue. Subclasses fill the fields, FieldOrder and
 * Setter before calling Render.
 */
using System;
using System.Globalization;
using ACL;
using ACL.Sys;
using ACL.UI.React;
using JetBrains.Annotations;

using PatternInfo = ACL.Sys.DateTimeParsePatterns;

namespace Waiver.UI
{
	public abstract class DateInputBaseComponent<T>
	{
		[UsedImplicitly] protected T _Val;
		[UsedImplicitly] protected Action<T> Setter;
		[UsedImplicitly] protected string _Day;
		[UsedImplicitly] protected string _Month;
		[UsedImplicitly] protected string _Year;
		[UsedImplicitly] protected string _LabelText;
		[UsedImplicitly] protected Style _Style;
		protected PatternInfo.DateComponentOrder FieldOrder;
		const int MaxLenYear = 4;
		const int MaxLenMonth = 2;
		const int MaxLenDay = 2;

		/// <summary>
		/// These default to the current culture's date separator; subclasses may replace them.
		/// </summary>
		protected string _Separator1 = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
		protected string _Separator2 = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;

		protected abstract void UpdateValue();

		public string? Day
		{
			get => this._Day;
			set
			{
				this._Day = value;
				// The field is stored first so that UpdateValue reads the new text.
				this.UpdateValue();
			}
		}

		public string? Month
		{
			get => this._Month;
			set
			{
				this._Month = value;
				this.UpdateValue();
			}
		}

		public string? Year
		{
			get => this._Year;
			set
			{
				this._Year = value;
				this.UpdateValue();
			}
		}

		bool AllEmpty => String.IsNullOrEmpty(this._Day) && string.IsNullOrEmpty(this._Month) && string.IsNullOrEmpty(this._Year);

		protected VNode Render()
		{
			// Styles.Empty is added only while all three fields are empty.
			return DOM.Row(this._Style & Styles.Container & (this.AllEmpty ? Styles.Empty : null)
				, this.FieldsInOrder(
					TelWithMaxLen(DOM.Input(this.Year, s =>
					{
						this.Year = s;
					}, Styles.Year), MaxLenYear),
					TelWithMaxLen(DOM.Input(this.Month, s =>
					{
						this.Month = s;
					}, Styles.Month), MaxLenMonth),
					TelWithMaxLen(DOM.Input(this.Day, s =>
					{
						this.Day = s;
					}, Styles.Day), MaxLenDay),
					DOM.Text(this._Separator1, Styles.Separator),
					DOM.Text(this._Separator2, Styles.Separator))
			);
		}

		VNode WithLabel(VNode input)
		{
			// This assumes the input node has at least two children; the second one's text becomes
			// the label.
			input.Children[1].Text = this._LabelText;
			return input;
		}

		/// <summary>
		/// Example: DMY gives day (labelled), sep1, month, sep2, year. Any other order yields null.
		/// </summary>
		VNode[] FieldsInOrder(VNode year, VNode month, VNode day, VNode sep1, VNode sep2)
		{
			return (this.FieldOrder switch
				{
					PatternInfo.DateComponentOrder.MDY => [WithLabel(month), sep1, day, sep2, year],
					PatternInfo.DateComponentOrder.DMY => [WithLabel(day), sep1, month, sep2, year],
					PatternInfo.DateComponentOrder.YMD => [WithLabel(year), sep1, month, sep2, day],
					_ => null
				})!;
		}

		public static VNode TelWithMaxLen(VNode input, int maxLen)
		{
			// For maxLen 4 the rule text is { "maxlen":4 }.
			return input.WithInputTel().WithRule($"{{ \"maxlen\":{maxLen} }}");
		}

		public sealed class Styles
		{
			public static Style Container;
			public static Style Empty;
			public static Style Day;
			public static Style Month;
			public static Style Year;
			public static Style Separator;

			static Styles()
			{
				ACL.CSS.DOM.RegisterStyles<Styles>(null);
			}
		}
	}
}
