// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms, not available here): the
// editor settings ("repository items") that the property grid and the editors use. Each item knows
// how its value is shown and which editor edits it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The plain item: it shows nothing and edits nothing.</summary>
    public class RepositoryItem : Component
    {
        bool readOnly;

        public RepositoryItem()
        {
            Appearance = new AppearanceObject();
            DisplayFormat = new FormatInfo();
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; OnPropertiesChanged(); }
        }

        public string Name { get; set; }
        public AppearanceObject Appearance { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }

        public event ChangingEventHandler EditValueChanging;
        public event ConvertEditValueEventHandler ParseEditValue;
        public event CustomDisplayTextEventHandler CustomDisplayText;

        /// <summary>Raised when a setting an editor shows has changed.</summary>
        internal event EventHandler PropertiesChanged;

        internal void OnPropertiesChanged()
        {
            EventHandler handler = PropertiesChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>Asks EditValueChanging; false when a handler cancels the change.</summary>
        internal bool RaiseEditValueChanging(object editor, object oldValue, object newValue)
        {
            ChangingEventHandler handler = EditValueChanging;
            if (handler == null) return true;
            ChangingEventArgs e = new ChangingEventArgs(oldValue, newValue);
            handler(editor, e);
            return !e.Cancel;
        }

        /// <summary>Lets ParseEditValue convert the value typed into an editor.</summary>
        internal object RaiseParseEditValue(object editor, object value)
        {
            ConvertEditValueEventHandler handler = ParseEditValue;
            if (handler == null) return value;
            ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(value);
            handler(editor, e);
            return e.Value;
        }

        /// <summary>The text shown for a value outside editing; CustomDisplayText (sender: this item) may replace it.</summary>
        internal string GetDisplayText(object value)
        {
            string text = FormatValue(value);
            CustomDisplayTextEventHandler handler = CustomDisplayText;
            if (handler == null) return text;
            CustomDisplayTextEventArgs e = new CustomDisplayTextEventArgs(value, text);
            handler(this, e);
            return e.DisplayText;
        }

        internal virtual string FormatValue(object value)
        {
            return "";
        }

        /// <summary>An editor for a grid cell, or null when the item edits nothing.</summary>
        internal virtual TextEdit CreateInplaceEditor()
        {
            return null;
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        string nullText = "";

        public RepositoryItemTextEdit()
        {
            Mask = new MaskProperties();
        }

        public MaskProperties Mask { get; private set; }

        /// <summary>Shown while the value is null.</summary>
        public string NullText
        {
            get { return nullText; }
            set { nullText = value ?? ""; OnPropertiesChanged(); }
        }

        internal override string FormatValue(object value)
        {
            return DisplayFormat.GetDisplayText(value);
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new TextEdit(this);
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemTextEdit
    {
        public RepositoryItemSpinEdit()
        {
            Increment = 1;
            EditMask = "";
        }

        /// <summary>MaxValue and MinValue both 0 mean no range.</summary>
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public decimal Increment { get; set; }
        public string EditMask { get; set; }

        /// <summary>The decimal places the edit mask asks for ("n", "n3", "f1", "0.00" ...).</summary>
        internal int DecimalPlaces
        {
            get
            {
                string mask = EditMask ?? "";
                if (mask.Length > 0 && "nNfF".IndexOf(mask[0]) >= 0)
                {
                    int places;
                    return mask.Length > 1 && int.TryParse(mask.Substring(1), out places) ? places : 2;
                }
                int dot = mask.IndexOf('.');
                if (dot < 0) return 0;
                int count = 0;
                for (int i = dot + 1; i < mask.Length && (mask[i] == '0' || mask[i] == '#'); i++) count++;
                return count;
            }
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new SpinEdit(this);
        }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        readonly ComboBoxItemCollection items;

        public RepositoryItemComboBox()
        {
            items = CreateItems();
        }

        public ComboBoxItemCollection Items { get { return items; } }

        internal virtual ComboBoxItemCollection CreateItems()
        {
            return new ComboBoxItemCollection();
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new ComboBoxInplaceEdit(this);
        }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        object smallImages;

        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }

        /// <summary>The images of the items (an ImageList), by ImageComboBoxItem.ImageIndex.</summary>
        public object SmallImages
        {
            get { return smallImages; }
            set { smallImages = value; OnPropertiesChanged(); }
        }

        internal override ComboBoxItemCollection CreateItems()
        {
            return new ImageComboBoxItemCollection();
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new ImageComboBoxEdit(this);
        }
    }

    public class RepositoryItemDateEdit : RepositoryItemTextEdit
    {
        public RepositoryItemDateEdit()
        {
            VistaEditTime = DefaultBoolean.Default;
        }

        /// <summary>True: the time is shown and edited along with the date.</summary>
        public DefaultBoolean VistaEditTime { get; set; }

        internal string DateFormat
        {
            get { return VistaEditTime == DefaultBoolean.True ? "G" : "d"; }
        }

        internal override string FormatValue(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat);
            return base.FormatValue(value);
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new DateInplaceEdit(this);
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public RepositoryItemCheckEdit()
        {
            Caption = "";
            ValueChecked = true;
            ValueUnchecked = false;
        }

        public string Caption { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public object ValueChecked { get; set; }
        public object ValueUnchecked { get; set; }

        internal bool IsChecked(object value)
        {
            return SameValue(value, ValueChecked);
        }

        internal static bool SameValue(object a, object b)
        {
            if (Equals(a, b)) return true;
            return a != null && b != null && a.ToString() == b.ToString();
        }
    }

    /// <summary>Picks one element of DataSource, showing its DisplayMember and storing its ValueMember.</summary>
    public class RepositoryItemLookUpEdit : RepositoryItemTextEdit
    {
        public RepositoryItemLookUpEdit()
        {
            Columns = new LookUpColumnInfoCollection();
            AllowNullInput = DefaultBoolean.Default;
        }

        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public LookUpColumnInfoCollection Columns { get; private set; }

        /// <summary>One column per public property of the data source's elements.</summary>
        public void PopulateColumns()
        {
            Columns.Clear();
            foreach (object element in Elements())
            {
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(element))
                    Columns.Add(new LookUpColumnInfo(p.Name));
                break;
            }
        }

        internal IEnumerable Elements()
        {
            // Only a data source that is itself IEnumerable is read here, so a DataTable or
            // another IListSource gives no elements in this stub, unlike DevExpress, whose lookup
            // editor binds to the list such a source supplies.
            IEnumerable list = DataSource as IEnumerable;
            return list ?? new object[0];
        }

        internal static object Member(object element, string member)
        {
            if (element == null || string.IsNullOrEmpty(member)) return element;
            PropertyDescriptor p = TypeDescriptor.GetProperties(element)[member];
            return p == null ? null : p.GetValue(element);
        }

        internal override string FormatValue(object value)
        {
            foreach (object element in Elements())
            {
                if (RepositoryItemCheckEdit.SameValue(Member(element, ValueMember), value))
                {
                    object text = Member(element, DisplayMember);
                    return text == null ? "" : text.ToString();
                }
            }
            return value == null ? "" : value.ToString();
        }

        internal override TextEdit CreateInplaceEditor()
        {
            return new LookUpInplaceEdit(this);
        }
    }
}
