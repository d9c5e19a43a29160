// Stand-in for DevExpress.XtraEditors (DevExpress WinForms, not available here): the form, message
// box, editors and containers the suite uses, each built on a System.Windows.Forms control so it
// really shows and edits its value.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// This adds nothing to Form, so no skin is painted, unlike DevExpress's XtraForm, which draws
    /// its title bar and border with the active skin.
    /// </summary>
    public class XtraForm : Form
    {
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            // This shows the standard Windows message box, not the skinned dialog that
            // DevExpress's XtraMessageBox draws.
            return MessageBox.Show(text, caption, buttons);
        }
    }

    /// <summary>
    /// An editor of one value (EditValue) whose settings are a repository item (Properties). The
    /// plain TextEdit edits text in a TextBox, keeping to a regular-expression mask if one is set.
    /// </summary>
    public class TextEdit : Control
    {
        readonly RepositoryItemTextEdit properties;
        internal readonly Control Inner;
        object editValue;
        string acceptedText = "";
        internal bool Updating;

        public TextEdit() : this(new RepositoryItemTextEdit()) { }

        internal TextEdit(RepositoryItemTextEdit properties) : this(properties, new TextBox()) { }

        internal TextEdit(RepositoryItemTextEdit properties, Control inner)
        {
            this.properties = properties;
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            Size = new Size(100, inner.Height);
            properties.PropertiesChanged += delegate { ShowValue(); };
            TextBox box = inner as TextBox;
            if (box != null) box.TextChanged += BoxTextChanged;
            ShowValue();
        }

        public RepositoryItemTextEdit Properties { get { return properties; } }

        /// <summary>True once the user changed the value in this editor.</summary>
        internal bool Modified { get; set; }

        /// <summary>Raised when the user has picked a value that should be taken at once.</summary>
        internal event EventHandler CommitRequested;

        internal void RequestCommit()
        {
            EventHandler handler = CommitRequested;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                Modified = false;
                ShowValue();
            }
        }

        /// <summary>Sets the value as the user's edit.</summary>
        internal void SetUserValue(object value)
        {
            editValue = value;
            Modified = true;
        }

        /// <summary>Shows EditValue (NullText while it is null) in the inner control.</summary>
        internal virtual void ShowValue()
        {
            TextBox box = Inner as TextBox;
            if (box == null) return;
            Updating = true;
            try
            {
                box.ReadOnly = properties.ReadOnly;
                box.Text = editValue == null ? properties.NullText : editValue.ToString();
                acceptedText = box.Text;
            }
            finally
            {
                Updating = false;
            }
        }

        void BoxTextChanged(object sender, EventArgs e)
        {
            if (Updating) return;
            TextBox box = (TextBox)Inner;
            if (!properties.Mask.Accepts(box.Text, true))
            {
                // Input the mask refuses is taken back.
                int caret = Math.Max(0, box.SelectionStart - (box.Text.Length - acceptedText.Length));
                Updating = true;
                box.Text = acceptedText;
                box.SelectionStart = Math.Min(caret, acceptedText.Length);
                Updating = false;
                return;
            }
            acceptedText = box.Text;
            SetUserValue(box.Text);
        }

        /// <summary>The value to store when editing ends; false when it may not be stored.</summary>
        internal virtual bool TryGetValue(out object value)
        {
            value = editValue;
            if (Modified && Inner is TextBox && !properties.Mask.Accepts(Inner.Text, false)) return false;
            return true;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Inner.Focus();
        }
    }

    /// <summary>A numeric editor; each change is offered to Properties.EditValueChanging (sender: this editor) first.</summary>
    public class SpinEdit : TextEdit
    {
        sealed class SpinBox : NumericUpDown
        {
            public void Commit()
            {
                ValidateEditText();
            }
        }

        readonly SpinBox box;
        decimal shown;

        public SpinEdit() : this(new RepositoryItemSpinEdit()) { }

        internal SpinEdit(RepositoryItemSpinEdit properties) : base(properties, new SpinBox())
        {
            box = (SpinBox)Inner;
            // This box accepts any decimal, unlike DevExpress's SpinEdit, which keeps its value
            // within Properties.MinValue and MaxValue when those are set.
            box.Minimum = decimal.MinValue;
            box.Maximum = decimal.MaxValue;
            box.TextAlign = HorizontalAlignment.Left;
            box.ValueChanged += BoxValueChanged;
            ShowValue();
        }

        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        internal override void ShowValue()
        {
            if (box == null) return;
            Updating = true;
            try
            {
                box.Increment = Properties.Increment > 0 ? Properties.Increment : 1;
                box.DecimalPlaces = Properties.DecimalPlaces;
                box.ReadOnly = Properties.ReadOnly;
                box.Value = shown = ToDecimal(EditValue);
            }
            finally
            {
                Updating = false;
            }
        }

        static decimal ToDecimal(object value)
        {
            try
            {
                return value == null ? 0 : Convert.ToDecimal(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        void BoxValueChanged(object sender, EventArgs e)
        {
            if (Updating) return;
            decimal newValue = box.Value;
            if (!Properties.RaiseEditValueChanging(this, shown, newValue))
            {
                Updating = true;
                box.Value = shown;
                Updating = false;
                return;
            }
            shown = newValue;
            SetUserValue(newValue);
        }

        internal override bool TryGetValue(out object value)
        {
            box.Commit();
            return base.TryGetValue(out value);
        }
    }

    /// <summary>A drop-down list of ImageComboBoxItem, each shown with its image from Properties.SmallImages.</summary>
    public class ImageComboBoxEdit : TextEdit
    {
        readonly ComboBox combo;
        bool syncing;

        public ImageComboBoxEdit() : this(new RepositoryItemImageComboBox()) { }

        internal ImageComboBoxEdit(RepositoryItemImageComboBox properties) : base(properties, new ComboBox())
        {
            combo = (ComboBox)Inner;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            combo.ItemHeight = Math.Max(16, Font.Height) + 2;
            combo.DrawItem += DrawComboItem;
            combo.SelectedIndexChanged += ComboSelectedIndexChanged;
            combo.SelectionChangeCommitted += delegate { RequestCommit(); };
            properties.Items.Changed += delegate { SyncItems(); };
            SyncItems();
        }

        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }

        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; combo.Invalidate(); }
        }

        /// <summary>The selected item's Value; setting it selects the item holding that value.</summary>
        public override object EditValue
        {
            get
            {
                ImageComboBoxItem item = combo.SelectedItem as ImageComboBoxItem;
                return item == null ? null : item.Value;
            }
            set
            {
                for (int i = 0; i < combo.Items.Count; i++)
                {
                    if (Equals(((ImageComboBoxItem)combo.Items[i]).Value, value))
                    {
                        combo.SelectedIndex = i;
                        return;
                    }
                }
                combo.SelectedIndex = -1;
            }
        }

        internal override bool TryGetValue(out object value)
        {
            value = EditValue;
            return true;
        }

        internal override void ShowValue()
        {
            if (combo != null) combo.Invalidate();
        }

        /// <summary>Copies Properties.Items into the list; the selection is cleared without an event.</summary>
        void SyncItems()
        {
            syncing = true;
            try
            {
                combo.BeginUpdate();
                combo.Items.Clear();
                foreach (object item in Properties.Items) combo.Items.Add(item);
                combo.EndUpdate();
                combo.Invalidate();
            }
            finally
            {
                syncing = false;
            }
        }

        void ComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (syncing) return;
            Modified = true;
            EventHandler handler = SelectedIndexChanged;
            if (handler != null) handler(this, e);
        }

        void DrawComboItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            Rectangle r = e.Bounds;
            if (e.Index < 0 || e.Index >= combo.Items.Count)
            {
                TextRenderer.DrawText(e.Graphics, Properties.NullText, e.Font, r, SystemColors.GrayText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                return;
            }
            ImageComboBoxItem item = (ImageComboBoxItem)combo.Items[e.Index];
            ImageList images = Properties.SmallImages as ImageList;
            int textX = r.X + 2;
            if (images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
            {
                // Here an image is drawn at most 16 pixels square, whatever the size of the image
                // list, unlike DevExpress, which draws it at the image list's size.
                int size = Math.Min(16, r.Height - 2);
                e.Graphics.DrawImage(images.Images[item.ImageIndex], r.X + 2, r.Y + (r.Height - size) / 2, size, size);
                textX += size + 4;
            }
            TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, new Rectangle(textX, r.Y, r.Right - textX, r.Height),
                e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            e.DrawFocusRectangle();
        }
    }

    /// <summary>The grid's editor for RepositoryItemComboBox: a ComboBox that takes typed text as well as its items.</summary>
    internal class ComboBoxInplaceEdit : TextEdit
    {
        readonly ComboBox combo;

        internal ComboBoxInplaceEdit(RepositoryItemComboBox properties) : base(properties, new ComboBox())
        {
            combo = (ComboBox)Inner;
            combo.DropDownStyle = properties.ReadOnly ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            foreach (object item in properties.Items) combo.Items.Add(item);
            combo.TextChanged += delegate { if (!Updating) SetUserValue(combo.Text); };
            combo.SelectionChangeCommitted += delegate
            {
                if (combo.SelectedItem != null) SetUserValue(combo.SelectedItem);
                RequestCommit();
            };
        }

        internal override void ShowValue()
        {
            if (combo == null) return;
            Updating = true;
            combo.Text = EditValue == null ? "" : EditValue.ToString();
            Updating = false;
        }
    }

    /// <summary>The grid's editor for RepositoryItemDateEdit: a DateTimePicker, with the time when VistaEditTime is True.</summary>
    internal class DateInplaceEdit : TextEdit
    {
        readonly DateTimePicker picker;

        internal DateInplaceEdit(RepositoryItemDateEdit properties) : base(properties, new DateTimePicker())
        {
            picker = (DateTimePicker)Inner;
            picker.Format = DateTimePickerFormat.Custom;
            // Only these two fixed formats are used here, unlike DevExpress's DateEdit, which
            // formats by the current culture or by the display format in its Properties.
            picker.CustomFormat = properties.VistaEditTime == Utils.DefaultBoolean.True ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd";
            picker.ValueChanged += delegate { if (!Updating) SetUserValue(picker.Value); };
        }

        internal override void ShowValue()
        {
            if (picker == null) return;
            Updating = true;
            DateTime value;
            // Here a null or unreadable value shows the current time, and a value outside the
            // picker's range leaves the old date showing, unlike DevExpress's DateEdit, which
            // shows empty text for null.
            if (EditValue is DateTime) value = (DateTime)EditValue;
            else if (EditValue == null || !DateTime.TryParse(EditValue.ToString(), out value)) value = DateTime.Now;
            if (value >= picker.MinDate && value <= picker.MaxDate) picker.Value = value;
            Updating = false;
        }
    }

    /// <summary>The grid's editor for RepositoryItemLookUpEdit: a drop-down list of DisplayMember texts storing ValueMember.</summary>
    internal class LookUpInplaceEdit : TextEdit
    {
        sealed class Entry
        {
            public object Value;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        readonly ComboBox combo;

        internal LookUpInplaceEdit(RepositoryItemLookUpEdit properties) : base(properties, new ComboBox())
        {
            combo = (ComboBox)Inner;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            // Each element becomes one text entry of its DisplayMember, unlike DevExpress's
            // LookUpEdit, which opens a popup grid of columns with headers.
            foreach (object element in properties.Elements())
            {
                object text = RepositoryItemLookUpEdit.Member(element, properties.DisplayMember);
                combo.Items.Add(new Entry
                {
                    Value = RepositoryItemLookUpEdit.Member(element, properties.ValueMember),
                    Text = text == null ? "" : text.ToString()
                });
            }
            combo.SelectedIndexChanged += delegate
            {
                Entry entry = combo.SelectedItem as Entry;
                if (!Updating && entry != null) SetUserValue(entry.Value);
            };
            combo.SelectionChangeCommitted += delegate { RequestCommit(); };
        }

        internal override void ShowValue()
        {
            if (combo == null) return;
            Updating = true;
            combo.SelectedIndex = -1;
            for (int i = 0; i < combo.Items.Count; i++)
            {
                if (RepositoryItemCheckEdit.SameValue(((Entry)combo.Items[i]).Value, EditValue)) combo.SelectedIndex = i;
            }
            Updating = false;
        }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class SimpleButton : Button
    {
    }

    /// <summary>A container with a caption bar showing CaptionImage and Text; children sit below the bar.</summary>
    public class GroupControl : Panel
    {
        Image captionImage;

        public GroupControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Image CaptionImage
        {
            get { return captionImage; }
            set { captionImage = value; Invalidate(); }
        }

        int CaptionHeight
        {
            get { return Math.Max(Font.Height, captionImage == null ? 0 : Math.Min(captionImage.Height, 24)) + 6; }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle r = base.DisplayRectangle;
                int h = CaptionHeight;
                return new Rectangle(r.X + 1, r.Y + h, Math.Max(0, r.Width - 2), Math.Max(0, r.Height - h - 1));
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int h = CaptionHeight;
            Rectangle bar = new Rectangle(0, 0, Width, h);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, bar);
            int x = 4;
            if (captionImage != null)
            {
                int size = Math.Min(captionImage.Height, h - 4);
                int width = captionImage.Height > 0 ? captionImage.Width * size / captionImage.Height : size;
                e.Graphics.DrawImage(captionImage, x, (h - size) / 2, width, size);
                x += width + 4;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x, 0, Width - x, h), ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    public class SplitGroupPanelCollapsedEventArgs : EventArgs
    {
        public SplitGroupPanelCollapsedEventArgs(bool collapsed)
        {
            Collapsed = collapsed;
        }

        public bool Collapsed { get; private set; }
    }

    public delegate void SplitGroupPanelCollapsedEventHandler(object sender, SplitGroupPanelCollapsedEventArgs e);

    /// <summary>
    /// Two panels with a splitter. Panel2 collapses (Collapsed) when the splitter is double-clicked
    /// or dragged to the edge, and opens again the same way; each change raises SplitGroupPanelCollapsed.
    /// </summary>
    public class SplitContainerControl : SplitContainer
    {
        bool collapsed;
        int openDistance;

        public SplitContainerControl()
        {
            // Only Panel2 can collapse here, unlike DevExpress's SplitContainerControl, which
            // picks the panel to collapse by its CollapsePanel property.
            Panel2MinSize = 0;
            SplitterMoved += delegate
            {
                int panel2 = (Orientation == Orientation.Vertical ? Width : Height) - SplitterDistance - SplitterWidth;
                SetCollapsed(panel2 <= 4);
            };
        }

        public event SplitGroupPanelCollapsedEventHandler SplitGroupPanelCollapsed;

        int FullDistance
        {
            get { return Math.Max(0, (Orientation == Orientation.Vertical ? Width : Height) - SplitterWidth); }
        }

        public bool Collapsed
        {
            get { return collapsed; }
            set
            {
                if (value == collapsed) return;
                if (value)
                {
                    openDistance = SplitterDistance;
                    SetDistance(FullDistance);
                }
                else
                {
                    SetDistance(openDistance > 0 && openDistance < FullDistance ? openDistance : FullDistance / 2);
                }
                SetCollapsed(value);
            }
        }

        void SetDistance(int distance)
        {
            try
            {
                SplitterDistance = Math.Max(Panel1MinSize, distance);
            }
            catch (ArgumentException) { }
        }

        void SetCollapsed(bool value)
        {
            if (value == collapsed) return;
            collapsed = value;
            SplitGroupPanelCollapsedEventHandler handler = SplitGroupPanelCollapsed;
            if (handler != null) handler(this, new SplitGroupPanelCollapsedEventArgs(value));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            Collapsed = !collapsed;
        }
    }
}
