// Stand-in for DevExpress.XtraEditors.Controls and DevExpress.XtraEditors.Mask (DevExpress
// WinForms, not available here): editor items, item collections and editor event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(object value, int imageIndex)
        {
            Value = value;
            ImageIndex = imageIndex;
        }

        public object Value { get; set; }
        public int ImageIndex { get; set; }

        public override string ToString()
        {
            return Value == null ? "" : Value.ToString();
        }
    }

    public class ComboBoxItemCollection : IEnumerable
    {
        internal readonly List<object> List = new List<object>();

        /// <summary>Raised after the items changed, so an editor shows the new list.</summary>
        internal event EventHandler Changed;

        public int Count { get { return List.Count; } }

        public void AddRange(ICollection items)
        {
            foreach (object item in items) List.Add(item);
            OnChanged();
        }

        public void Clear()
        {
            List.Clear();
            OnChanged();
        }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }

        internal void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public ImageComboBoxItem this[int index]
        {
            get { return (ImageComboBoxItem)List[index]; }
        }

        public int Add(ImageComboBoxItem item)
        {
            List.Add(item);
            OnChanged();
            return List.Count - 1;
        }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName)
        {
            FieldName = fieldName;
            Caption = fieldName;
            Visible = true;
        }

        public string FieldName { get; private set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
    }

    public class LookUpColumnInfoCollection : IEnumerable
    {
        readonly List<LookUpColumnInfo> list = new List<LookUpColumnInfo>();

        /// <summary>The column of the given field, or null.</summary>
        public LookUpColumnInfo this[string fieldName]
        {
            get { return list.Find(c => c.FieldName == fieldName); }
        }

        internal void Add(LookUpColumnInfo column)
        {
            list.Add(column);
        }

        internal void Clear()
        {
            list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx }

    public class MaskProperties
    {
        public MaskProperties()
        {
            EditMask = "";
        }

        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }

        /// <summary>
        /// Whether the text is acceptable: a regular-expression mask must match the whole text;
        /// while typing (partial) an empty text is also allowed.
        /// </summary>
        internal bool Accepts(string text, bool partial)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask)) return true;
            if (partial && text.Length == 0) return true;
            return System.Text.RegularExpressions.Regex.IsMatch(text, "^(?:" + EditMask + ")$");
        }
    }
}
