/*
 * Shows one or more report parameter collections together in a DevExpress property grid, each
 * wrapped in a ParameterPropertyGridAdapter built from the config parameter list that
 * ParameterTree derives from it. The constructor wires custom drawing, editor, child-descriptor,
 * value-change and tooltip handlers, then assigns SelectedObjects and collapses the categories.
 * Most handlers turn a descriptor whose type name is MultiObjectPropertyDescriptor into the
 * same-named property of the first selected object, so the branch and parameter descriptor types
 * can be recognised. Changing the parameter keyed "C8" rebuilds every selected object from the
 * matching report library definition. GetParameterCollection turns the adapters' trees back into
 * collections.
 */
namespace IxviRio
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraVerticalGrid;
    using DevExpress.XtraVerticalGrid.Rows;
    using DevExpress.Utils;
    using DevExpress.XtraVerticalGrid.Events;
    using System.ComponentModel;
    using ZalraNo.Model.Event;
    using System.Collections;

    public class ConfigGrid : PropertyGridControl
    {
        const int DEFAULT_WIDTH = 250;

        /// <summary>
        /// Set in the constructor when any collection differs from its report definition, cleared
        /// when the "C8" parameter is changed, and read when drawing the reports category header so
        /// that it can be painted red.
        /// </summary>
        public bool ReportParametersDifferFromDefinition = false;
        public Hashtable ParameterCategories = new Hashtable();

        public ConfigGrid(List<ParameterCollection> parameterCollections)
            : base()
        {
            InitializeComponent();


            this.OptionsView.ShowRootCategories = true;
            this.Width = DEFAULT_WIDTH;
            this.Dock = System.Windows.Forms.DockStyle.Fill;

            #region Hook up events
            CustomRecordCellEdit += new GetCustomRowCellEditEventHandler(grid_CustomRecordCellEdit);
            CustomPropertyDescriptors += new CustomPropertyDescriptorsEventHandler(grid_CustomPropertyDescriptors);
            CustomDrawRowValueCell += new CustomDrawRowValueCellEventHandler(ConfigGrid_CustomDrawRowValueCell);
            CustomDrawRowHeaderCell += new CustomDrawRowHeaderCellEventHandler(ConfigGrid_CustomDrawRowHeaderCell);

            // The controller belongs to this grid alone; its handler fills in the tooltip for
            // whichever row is under the cursor.
            DevExpress.Utils.ToolTipController toolTipController = new DevExpress.Utils.ToolTipController();
            toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(toolTipController_GetActiveObjectInfo);
            ToolTipController = toolTipController;

            // Values the grid reports as modified are drawn in bold, starting from the grid's
            // current font.
            this.Appearance.ModifiedRecordValue.Options.UseFont = true;
            this.Appearance.ModifiedRecordValue.Font = new Font(this.Appearance.ModifiedRecordValue.Font, FontStyle.Bold);

            this.OptionsView.ShowEmptyRowImage = true;
            this.OptionsView.ShowRows = true;

            this.CellValueChanged += grid_CellValueChanged;
            #endregion

            List<ParameterPropertyGridAdapter> objectsList = new List<ParameterPropertyGridAdapter>();
            List<IConfigParameter> tree;

            foreach (ParameterCollection parameterCollection in parameterCollections)
            {
                // The OR keeps the flag true once any collection differs, and short-circuiting
                // skips the comparison for the remaining collections after that.
                ReportParametersDifferFromDefinition = ReportParametersDifferFromDefinition || ParameterTree.DiffersFromReportDefinition(parameterCollection);

                tree = ParameterTree.GetConfigParameters(parameterCollection);
                objectsList.Add(new ParameterPropertyGridAdapter(tree));
            }

            // One adapter per collection, in input order; the handlers below always resolve
            // descriptors against SelectedObjects[0], so the first collection supplies the
            // descriptor types.
            this.SelectedObjects = objectsList.ToArray();

            // Must run after SelectedObjects is set, because the rows are only built from the
            // selected objects.
            CollapseAllCategories();
        }

        private void CollapseAllCategories()
        {
            // Only the top-level Rows collection is walked, so category rows nested inside other
            // rows keep their default expansion.
            foreach (DevExpress.XtraVerticalGrid.Rows.BaseRow row in Rows)
            {
                if (IsCategoryRow(row))
                {
                    row.Expanded = false;
                }
            }
        }

        private void InitializeComponent()
        {
        }

        void ConfigGrid_CustomDrawRowHeaderCell(object sender, CustomDrawRowHeaderCellEventArgs e)
        {
            ConfigGrid g = (ConfigGrid)sender;
            // TrimStart with an empty character array removes leading white space.
            string category = e.Caption.TrimStart(new char[] { });

            if (IsCategoryRow(e.Row))
            {
                // The returned image sets the row height and is drawn to the left of the caption,
                // so its Height and Width are read unconditionally.
                Image image = ParameterTree.GetCategoryImage(category);

                e.Caption = category;
                float fontSize = 10;

                e.Appearance.Font = new Font(e.Appearance.Font.FontFamily, fontSize, FontStyle.Bold);

                // special handling for reports pages. We want differing reports to show red, and we want
                // to show the name of all configured reports on every page
                if (category == ParameterTree.CAT_REPORTS)
                {
                    // While collapsed, the header shows the value of its first visible child, for
                    // example "Reports  ---  name", so the configured report name stays visible
                    // without expanding the category.
                    if (!e.Row.Expanded)
                    {
                        PropertyDescriptor prop = g.GetPropertyDescriptor(e.Row.ChildRows.FirstVisible);
                        string reportName = prop.GetValue(null).ToString();
                        e.Caption = e.Caption + "  ---  " + reportName;
                    }

                    if (g.ReportParametersDifferFromDefinition)
                    {
                        e.Appearance.ForeColor = Color.Red;
                    }
                }

                // increase the height of category rows so that the image displays
                e.Row.Height = image.Height + 4;

                // Centres the image vertically: with bounds Y 10, height 36 and a 32-pixel image,
                // it is drawn at 10 + 18 - 16 = 12.
                e.Graphics.DrawImage(image,
                    new Rectangle(e.Bounds.X,
                        e.Bounds.Y + e.Bounds.Height / 2 - image.Height / 2,
                        image.Width, image.Height));

                // The caption is drawn at the fixed x position 50, which leaves room for the
                // image, and Handled suppresses the grid's default header drawing.
                e.Appearance.DrawString(e.Cache, e.Caption, new Rectangle(
                    50, e.CaptionRect.Y, e.CaptionRect.Width, e.CaptionRect.Height));
                e.Handled = true;
                return;
            }

            // get the property
            PropertyDescriptor propertyDescriptor = g.GetPropertyDescriptor(e.Row);

            if (propertyDescriptor.GetType().Name == "MultiObjectPropertyDescriptor")
            {
                propertyDescriptor = TypeDescriptor.GetProperties(g.SelectedObjects[0])[propertyDescriptor.Name];
            }

            // Branch rows use GetHeaderFont, which at present returns the control's font.
            if (propertyDescriptor is BranchPropertyDescriptor)
            {
                e.Row.Appearance.Font = GetHeaderFont();
            }
        }

        private Font GetCheckBoxHeaderFont()
        {
            return this.Font;
        }

        private Font GetHeaderFont()
        {
            return this.Font;
        }

        void ConfigGrid_CustomDrawRowValueCell(object sender, CustomDrawRowValueCellEventArgs e)
        {
            PropertyGridControl g = (PropertyGridControl)sender;
            PropertyDescriptor property = g.GetPropertyDescriptor(e.Row);

            if (property.GetType().Name == "MultiObjectPropertyDescriptor")
            {
                property = TypeDescriptor.GetProperties(g.SelectedObjects[0])[property.Name];
            }

            // A branch row's read-only state is taken from its descriptor every time the cell is
            // drawn, and nothing else applies to it.
            if (property is BranchPropertyDescriptor)
            {
                e.Row.Properties.ReadOnly = ((BranchPropertyDescriptor)property).IsReadOnly;
                return;
            }

            // special handling for parameters with branches. The branch should be read only if the
            // value is 0 (i.e. off), and exposed if the value is 1 (on)
            if (property is ParameterWithBranchPropertyDescriptor)
            {
                e.Row.Properties.ReadOnly = ((ParameterWithBranchPropertyDescriptor)property).IsReadOnly;

                e.Row.Appearance.Font = GetCheckBoxHeaderFont();

                foreach (BaseRow row in e.Row.ChildRows)
                {
                    // The comparison is against the string "0", so the children are locked only
                    // when the cell value is that string; any other value leaves them editable.
                    row.Properties.ReadOnly = e.CellValue.Equals("0");
                }
            }
            // if the value of this parameters differs from the report definition, highlight it
            else if (property is ParameterPropertyDescriptor)
            {
                // Paired with the white editor text set in grid_CustomRecordCellEdit, so a
                // parameter that differs from the report shows white on dark red.
                if (((ParameterPropertyDescriptor)property).IsDifferingFromReportDefinition)
                {
                    e.Row.Appearance.BackColor = Color.DarkRed;
                }
            }

        }

        /// <summary>
        /// Returning the collection unchanged keeps the descriptors in the order the adapter
        /// supplies instead of the grid's sorted order.
        /// </summary>
        protected override PropertyDescriptorCollection ApplySorting(PropertyDescriptorCollection properties)
        {
            return properties;
        }

        /// <summary>
        /// Retrieves all the parameters of the report configuration. Returns a list because different
        /// report versions need to be accommodated.
        /// </summary>
        public List<ParameterCollection> GetParameterCollection()
        {
            // One collection per selected adapter, in the same order as SelectedObjects, converted
            // from the adapter's current tree so that edited values are included.
            List<ParameterCollection> parameterCollectionList = new List<ParameterCollection>();

            ParameterPropertyGridAdapter adapter;

            foreach (Object selectedObject in this.SelectedObjects)
            {
                adapter = (ParameterPropertyGridAdapter)selectedObject;
                parameterCollectionList.Add(ParameterTree.ConvertListToParameterCollection(adapter.Tree));
            }

            return parameterCollectionList;
        }

        void grid_CustomPropertyDescriptors(object sender, CustomPropertyDescriptorsEventArgs e)
        {
            PropertyGridControl g = (PropertyGridControl)sender;

            // The context descriptor can be null, for example at the root level, hence the null
            // check before reading its type name.
            PropertyDescriptor originalCollection = e.Context.PropertyDescriptor;

            if (originalCollection != null && originalCollection.GetType().Name == "MultiObjectPropertyDescriptor")
            {
                originalCollection = TypeDescriptor.GetProperties(g.SelectedObjects[0])[originalCollection.Name];
            }

            // Only parameter-with-branch descriptors replace their children; other rows keep the
            // properties the grid found.
            if (originalCollection is ParameterWithBranchPropertyDescriptor)
            {
                e.Properties = ((ParameterWithBranchPropertyDescriptor)originalCollection).GetChildProperties();
            }
        }

        void grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            PropertyGridControl g = (PropertyGridControl)sender;

            PropertyDescriptor changedParameter = g.GetPropertyDescriptor(e.Row);

            if (changedParameter.GetType().Name == "MultiObjectPropertyDescriptor")
            {
                changedParameter = TypeDescriptor.GetProperties(g.SelectedObjects[0])[changedParameter.Name];
            }

            if (changedParameter is ParameterWithBranchPropertyDescriptor)
            {
                // The value is read with this grid as the component, and "1" means on: the row
                // expands and its children become editable; any other value collapses it and locks
                // them.
                bool isSet = ((ParameterWithBranchPropertyDescriptor)changedParameter).GetValue(this).Equals("1");

                e.Row.Expanded = isSet;

                foreach (BaseRow row in e.Row.ChildRows)
                {
                    row.Properties.ReadOnly = !isSet;
                }
            }

            #region Special handling for Report Name
            // special handling for report
            if (changedParameter is IParameterDescriptor && ((IParameterDescriptor)changedParameter).GetKey() == "C8")
            {
                // Stays empty when the new report name is not in the library, so each
                // configuration is then rebuilt from its own keys alone.
                ParameterCollection reportParameterCollection = new ParameterCollection();

                // If we exist in the report library 
                if (ParameterTree.ReportExists(e.Value.ToString()))
                {
                    // Get that report config
                    reportParameterCollection = ParameterTree.GetReportParameters(e.Value.ToString());
                }

                // Merge into existing config

                List<ParameterPropertyGridAdapter> objects = new List<ParameterPropertyGridAdapter>();

                // The current adapters are read before SelectedObjects is replaced below, so each
                // configuration's existing values are still available for the merge.
                foreach (ParameterCollection collection in GetParameterCollection())
                {
                    // Each configuration merges into its own copy of the report config
                    ParameterCollection configParameterCollection = new ParameterCollection(reportParameterCollection);

                    // Need to add any parameters that existed in the configs that aren't included in the report definitions. These
                    // don't get displayed in the grid, but need to be preserved on write back down to the instruments.

                    foreach (string s in collection.Keys)
                    {
                        // The report definition wins for keys both sides hold: a report with A=1
                        // merged with a configuration holding A=2 and Z=5 yields A=1 and Z=5.
                        if (!configParameterCollection.ContainsKey(s))
                        {
                            configParameterCollection.Add(s, collection[s]);
                        }
                    }

                    objects.Add(new ParameterPropertyGridAdapter(ParameterTree.GetConfigParameters(configParameterCollection)));

                    // After the rebuild the values are taken from the report definition, so the
                    // reports header is no longer painted red.
                    ReportParametersDifferFromDefinition = false;
                }

                // Replacing SelectedObjects rebuilds the rows from the merged collections, and the
                // early return ends the handler there.
                this.SelectedObjects = objects.ToArray();
                this.Update();
                return;

            }
            #endregion
        }

        void grid_CustomRecordCellEdit(object sender, GetCustomRowCellEditEventArgs e)
        {
            PropertyGridControl g = (PropertyGridControl)sender;

            PropertyDescriptor property = g.GetPropertyDescriptor(e.Row);

            if (property != null)
            {
                if (property.GetType().Name == "MultiObjectPropertyDescriptor")
                {
                    property = TypeDescriptor.GetProperties(g.SelectedObjects[0])[property.Name];
                }

                // give the parameter a chance to modify the cell editor. Used for things that require complex handling, like
                // nested comboboxes
                if (property is IParameterDescriptor)
                {
                    // Every IParameterDescriptor supplies its own editor, which replaces the
                    // grid's default editor for that row.
                    e.RepositoryItem = ((IParameterDescriptor)property).GetEditor();

                    // change the font color of any parameter that differs from the report config
                    if (property is ParameterPropertyDescriptor && ((ParameterPropertyDescriptor)property).IsDifferingFromReportDefinition)
                    {
                        e.RepositoryItem.Appearance.ForeColor = Color.White;
                    }
                }
            }
        }
        void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Make sure the cursor hovers over the tree
            if (!object.ReferenceEquals(e.SelectedControl, this)) return;

            // The mouse position is relative to the grid, so the hit test finds the row under the
            // cursor.
            VGridHitInfo hit = this.CalcHitInfo(e.ControlMousePosition);

            // If the cursor hovers over a row (a grid item)...
            if (hit.Row != null)
            {
                // ... get the corresponding node
                ParameterPropertyDescriptor node = GetPropertyDescriptor(hit.Row) as ParameterPropertyDescriptor;
                // Only ParameterPropertyDescriptor rows get a tooltip; passing the descriptor as
                // the info object ties the tooltip to that row, and its Description becomes the
                // text.
                if (node != null)
                    // and recreate a tooltip
                    e.Info = new DevExpress.Utils.ToolTipControlInfo(node, node.Description);
            }
        }
    }
}
