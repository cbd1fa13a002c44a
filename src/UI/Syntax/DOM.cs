/*
 * Adds waiver-specific helpers on top of ACL.UI.React.DOM for building styled nodes: action panels
 * and icons, upload panels, card details, read-only labelled fields, password and dropdown inputs,
 * and per-language inputs for LocalizableString. Most helpers combine entries from Styles with a
 * caller-supplied IconStyle through the & operator and return the node for further chaining. An
 * optional onContent callback is attached to the node only when one is given.
 */
using ACL.UI.React;
using System;
using System.Collections.Generic;
using System.Linq;
using ACL.Sys;
using Waiver.Local;

namespace Waiver.UI.Syntax
{
    /// <summary>
    /// Syntax extension of waiver for react node syntax.
    /// </summary>
    public class IconStyle : Style
    {
        public IconStyle()
        {
            
        }
    }

    public static class DOM
    {
        /// <summary>
        /// Sets the style on the node itself and returns the same instance so the call can be
        /// chained.
        /// </summary>
        public static VNode WithCustomStyle(this VNode node, string customstyle)
        {
            node.CustomStyle = customstyle;

            return node;
        }

        [Hidden]
        public static VNode ActionPanel(string text, IconStyle icon, System.Action onClick = null, System.Func<object> onContent = null)
        {
            // The click handler goes on the whole row, while the icon is drawn through the label's
            // own style.
            VNode node = ACL.UI.React.DOM.Row(Styles.ActionPanel, onClick,
                ACL.UI.React.DOM.Text(text, Styles.ActionLabel & Styles.WithIcon & icon));
            // Left untouched when no callback is given, so a null argument never overwrites the
            // node's value.
            if (onContent != null)
            {
                node.OnContent = onContent;
            }
            return node;
        }

        [Hidden]
        public static VNode ActionUploadPanel(string text, IconStyle icon, FileUploadManager fileUploadManager = null)
        {
            // Both the icon and the label are upload nodes sharing one manager, so either one
            // starts the same upload.
            return ACL.UI.React.DOM.Row(Styles.ActionPanel,
                    ACL.UI.React.DOM.Upload(fileUploadManager, Styles.ActionIcon & icon),
                    ACL.UI.React.DOM.Upload(fileUploadManager, Styles.ActionLabel, text));
        }

        public static VNode ActiveActionIcon(IconStyle icon, bool active, System.Action onClick, System.Func<object> onContent = null)
        {
            // The Active style is added only while active is true.
            return ACL.UI.React.DOM.Text(null, Styles.ActionIcon & (active ? Styles.Active : null) & icon, onClick);
        }

        [Permutation, Hidden]
        public static VNode ActionIcon(IconStyle icon, System.Action onClick = null, System.Func<object> onContent = null)
        {
            return Icon(Styles.ActionIcon, icon, onClick, onContent);
        }

        [Permutation, Hidden]
        public static VNode TransparentActionIcon(IconStyle icon, System.Action onClick = null, System.Func<object> onContent = null)
        {
            return Icon(Styles.ActionIcon, icon, onClick, onContent);
        }

        [Permutation, Hidden]
        public static VNode SmallActionIcon(IconStyle icon, System.Action onClick = null, System.Func<object> onContent = null)
        {
            return Icon(Styles.SmallActionIcon, icon, onClick, onContent);
        }

        /// <summary>
        /// Shared by the public icon variants, which differ only in the base style they pass in.
        /// </summary>
        static VNode Icon(Style style, IconStyle icon, System.Action onClick = null, System.Func<object> onContent = null)
        {
            VNode node = ACL.UI.React.DOM.Text(null, style & icon, onClick);
            if (onContent != null)
            {
                node.OnContent = onContent;
            }
            return node;
        }


        [Hidden]
        public static VNode CardDetail(string caption, IEnumerable<string> infos, IconStyle icon, System.Action onclick = null, params VNode[] children)
        {
            // A column holding a clickable header row (icon, bold caption, optional info texts)
            // above an inner card with the children. When infos is null the info row is left out.
            return ACL.UI.React.DOM.Col(Styles.CardBorder,
                ACL.UI.React.DOM.Row(Styles.MenuPanel, onclick,
                        ACL.UI.React.DOM.Text(null, Styles.MenuIcon & icon),
                        ACL.UI.React.DOM.Text(caption, Styles.MenuText & Styles.Bold),
                        infos != null ? ACL.UI.React.DOM.Row(infos.Select(info => ACL.UI.React.DOM.Text(info, Styles.MenuText & Styles.MarginLeft))) : null),
                ACL.UI.React.DOM.Col(Styles.Card, children)
           );
        }

        /// <summary>
        /// The inner input gets a no-op setter, so the field shows the value but drops any edits;
        /// the outer Input call adds the style and label.
        /// </summary>
        [Hidden]
        public static VNode TextWithLabel(string getter, Style style = null, string labelText = null)
            => ACL.UI.React.DOM.Input(ACL.UI.React.DOM.Input(getter, EmptyStringSetter), style, labelText);

        [Hidden]
        public static VNode TextWithLabel(decimal getter, Style style = null, string labelText = null)
            => ACL.UI.React.DOM.Input(ACL.UI.React.DOM.Input(getter, EmptyDecimalSetter), style, labelText);

        [Hidden]
        public static VNode TextWithLabel(DateTime getter, Style style = null, string labelText = null)
            => ACL.UI.React.DOM.Input(ACL.UI.React.DOM.Input(getter, EmptyDateTimeSetter), style, labelText);

        [Hidden]
        public static VNode Image(ACL.Imaging.Image image)
        {
            return ACL.UI.React.DOM.Text("TODO:Image");
        }
        [Hidden]
        public static VNode Password(string getter, System.Action<string> setter, Style style = null, string labelText = null, string errorText = null)
        {
            // The input is flagged as a password field and wrapped in a column.
            return ACL.UI.React.DOM.Col(
                ACL.UI.React.DOM.Input(getter, setter, style, labelText, errorText).WithPassword());
        }


        /// <summary>
        /// Shared no-op setters for read-only inputs; being static readonly, one instance of each
        /// is reused everywhere.
        /// </summary>
        public static readonly System.Action<string> EmptyStringSetter = v => { };
        public static readonly System.Action<int> EmptyIntSetter = v => { };
        public static readonly System.Action<decimal> EmptyDecimalSetter = v => { };
        public static readonly System.Action<DateTime> EmptyDateTimeSetter = v => { };
        public static readonly System.Action<double> EmptyDoubleSetter = v => { };

        [Hidden]
        public static VNode Dropdown(string getter, System.Action<string> setter, Style style, string labelText, string errorText = null)
        {
            // Renders as a plain input with the given value, setter, style, label and error text.
            return ACL.UI.React.DOM.Input(getter, setter, style, labelText, errorText);
        }

        /// <summary>
        /// Binds one language of a LocalizableString member, found by name through Latebound, so it
        /// can be read and written like a plain string.
        /// </summary>
        class LocalizableStringField
        {
            public LocalizableStringField(object obj, string fieldName, Languages language)
            {
                this.Object = obj;
                this.FieldName = fieldName;
                this.Language = language;
            }
            object Object;
            string FieldName;
            Languages Language;

            public string Value
            {
                get
                {
                    var localizedValues = (LocalizableString)Latebound.GetValue(Object, FieldName);
                    // A member that holds no LocalizableString reads as null rather than throwing.
                    if (localizedValues == null) return null;
                    return localizedValues.GetValue(Language);
                }
                set
                {
                    var localizedValues = (LocalizableString)Latebound.GetValue(Object, FieldName);

                    // An empty string is turned into null before storing, so clearing the field
                    // stores null for that language.
                    if (value == string.Empty) value = null;
                    localizedValues = localizedValues.SetValue(Language, value);

                    // SetValue returns the updated value, so it has to be written back to the
                    // member for the change to stick.
                    Latebound.SetValue(Object, FieldName, localizedValues);
                }
            }
        }

        [Permutation]
        public static VNode LocalizedInput(LocalizableString val, System.Action<LocalizableString> setter, Languages language, ACL.UI.React.Style style, string labelText, string errorText = null)
        {
            // Shows the text for one language. On each edit, the new value is built from the
            // captured val, not from anything the setter stored earlier, so the caller must
            // re-render with the stored value for edits to build on each other.
            return ACL.UI.React.DOM.Input(val.GetValue(language), (value) => setter(val.SetValue(language, value)), style, labelText, errorText);
        }
    }
}
