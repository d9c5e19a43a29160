// Stand-in for DevExpress.XtraVerticalGrid.Rows and .Events (DevExpress WinForms, not available
// here): the rows of the property grid and the arguments of its events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public bool ReadOnly { get; set; }
    }

    /// <summary>A child-row list.</summary>
    public class VGridRows : IEnumerable
    {
        internal readonly List<BaseRow> List = new List<BaseRow>();

        /// <summary>The first row of the list, or null when it is empty.</summary>
        public BaseRow FirstVisible
        {
            get { return List.Count > 0 ? List[0] : null; }
        }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }

    /// <summary>
    /// A grid row: a category row (a caption over the rows of one category) or an editor row (a
    /// property of the selected objects, with its child properties as child rows).
    /// </summary>
    public class BaseRow
    {
        readonly PropertyGridControl grid;
        bool expanded;

        internal BaseRow(PropertyGridControl grid, string key)
        {
            this.grid = grid;
            Key = key;
            ChildRows = new VGridRows();
            Appearance = new AppearanceObject();
            Properties = new RowProperties();
        }

        /// <summary>Identifies the row across rebuilds (category name or property path).</summary>
        internal string Key { get; private set; }
        internal int Level { get; set; }
        internal int Top { get; set; }
        internal bool IsCategory { get; set; }
        internal string CategoryName { get; set; }

        /// <summary>The row's descriptor and, per selected object, the object's own descriptor and owner.</summary>
        internal PropertyDescriptor Descriptor { get; set; }
        internal PropertyDescriptor[] Parts { get; set; }
        internal object[] Components { get; set; }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value) return;
                expanded = value;
                grid.OnRowExpandedChanged();
            }
        }

        internal void SetExpanded(bool value)
        {
            expanded = value;
        }

        public VGridRows ChildRows { get; private set; }

        /// <summary>The row height in pixels; 0 (the default) takes the grid's row height.</summary>
        public int Height { get; set; }

        public AppearanceObject Appearance { get; private set; }
        public RowProperties Properties { get; private set; }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class GetCustomRowCellEditEventArgs : EventArgs
    {
        public GetCustomRowCellEditEventArgs(BaseRow row, RepositoryItem repositoryItem)
        {
            Row = row;
            RepositoryItem = repositoryItem;
        }

        public BaseRow Row { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomRowCellEditEventHandler(object sender, GetCustomRowCellEditEventArgs e);

    public class CustomPropertyDescriptorsEventArgs : EventArgs
    {
        public CustomPropertyDescriptorsEventArgs(ITypeDescriptorContext context)
        {
            Context = context;
        }

        /// <summary>Context.PropertyDescriptor is the row whose children are asked for, null for the top level.</summary>
        public ITypeDescriptorContext Context { get; private set; }

        /// <summary>Set by a handler to give the properties to show.</summary>
        public PropertyDescriptorCollection Properties { get; set; }
    }

    public delegate void CustomPropertyDescriptorsEventHandler(object sender, CustomPropertyDescriptorsEventArgs e);

    public class CustomDrawRowValueCellEventArgs : EventArgs
    {
        public CustomDrawRowValueCellEventArgs(BaseRow row, object cellValue, GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Row = row;
            CellValue = cellValue;
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }

        public BaseRow Row { get; private set; }
        public object CellValue { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }

        /// <summary>Set by a handler that has drawn the cell itself.</summary>
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);

    public class CustomDrawRowHeaderCellEventArgs : EventArgs
    {
        public CustomDrawRowHeaderCellEventArgs(BaseRow row, string caption, GraphicsCache cache, Rectangle bounds, Rectangle captionRect, AppearanceObject appearance)
        {
            Row = row;
            Caption = caption;
            Cache = cache;
            Bounds = bounds;
            CaptionRect = captionRect;
            Appearance = appearance;
        }

        public BaseRow Row { get; private set; }
        public string Caption { get; set; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public Rectangle CaptionRect { get; private set; }
        public AppearanceObject Appearance { get; private set; }

        /// <summary>Set by a handler that has drawn the cell itself.</summary>
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawRowHeaderCellEventHandler(object sender, CustomDrawRowHeaderCellEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, object value)
        {
            Row = row;
            Value = value;
        }

        public BaseRow Row { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}
