/*
 * Exposes a list of configuration parameter nodes to a property grid through
 * ICustomTypeDescriptor, and builds the DevExpress editors used to edit them. GetProperties walks
 * the list, skips nodes that are not visible, and wraps each remaining node in one of three
 * PropertyDescriptor types chosen by the node's concrete class. Leaf parameters read and write
 * through the node and get an editor built from the node's ConfigParameterType. Branches, and
 * parameters that carry a branch, show their children by creating a new adapter over the child
 * list, so nesting is handled by calling GetProperties again one level down. Descriptors keep
 * references to the nodes rather than copies, so every edit lands directly in the shared tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ZalraNo.Parsing;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;


namespace IxviRio
{
    internal class ParameterPropertyGridAdapter : ICustomTypeDescriptor
    {
        /// <summary>
        /// Held by reference and read on every GetProperties call, so changes to visibility or
        /// membership show up the next time the grid asks for properties.
        /// </summary>
        List<IConfigParameter> _tree;
        public List<IConfigParameter> Tree { get { return _tree; } }

        /// <summary>
        /// Builds a check box with an empty caption and its glyph at the left that stores the
        /// strings "1" and "0" instead of bool values. Both the Checkbox editor type and every
        /// parameter-with-branch row use it.
        /// </summary>
        public static RepositoryItemCheckEdit GetZeroOneLeftAlignedCheckEdit()
        {
            RepositoryItemCheckEdit reppie = new RepositoryItemCheckEdit();
            reppie.Caption = "";
            reppie.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;

            reppie.ValueChecked = "1";
            reppie.ValueUnchecked = "0";
            return reppie;
        }

        public ParameterPropertyGridAdapter(List<IConfigParameter> t)
        {
            _tree = t;
        }
        
        
        /// <summary>
        /// The attribute filter is ignored, and rows come out in list order. A visible node that is
        /// none of the three handled types adds no row.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList properties = new ArrayList();

            foreach (IConfigParameter pt in _tree)
            {
                if (pt.IsVisible)
                {
                    if (pt is ConfigParameter)
                    {
                        properties.Add(new ParameterPropertyDescriptor((ConfigParameter)pt));
                    }
                    else if (pt is ConfigParameterWithBranch)
                    {
                        properties.Add(new ParameterWithBranchPropertyDescriptor((ConfigParameterWithBranch)pt));
                    }
                    else if (pt is ConfigParameterBranch)
                    {
                        properties.Add(new BranchPropertyDescriptor((ConfigParameterBranch)pt));
                    }
                }
            }

            // The ArrayList has to become a typed PropertyDescriptor array, because that is what
            // the PropertyDescriptorCollection constructor accepts.
            PropertyDescriptor[] pdt = (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));
            return new PropertyDescriptorCollection(pdt);
        }

        /// <summary>
        /// Returns the list rather than this adapter. The descriptors below ignore their component
        /// argument, so the owner they receive has no effect on what they read or write.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return _tree;
        }

        /// <summary>
        /// The standard members from here on delegate to TypeDescriptor with noCustomTypeDesc set
        /// to true, which keeps those calls from coming back into this ICustomTypeDescriptor
        /// implementation.
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// No default property, so no row is preselected by default.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>
        /// The unfiltered overload forwards an empty filter, and GetProperties ignores the filter
        /// anyway.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[] { });
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
   
    }


    /// <summary>
    /// Describes a single leaf parameter. The base name is the node's Key, and both value access
    /// and editor construction go through the wrapped ConfigParameter.
    /// </summary>
    internal class ParameterPropertyDescriptor : PropertyDescriptor, IParameterDescriptor
    {
        string _description;
        string _displayName;

        ConfigParameter _parameterTreeNode;
        /// <summary>
        /// Snapshot of the value taken when the descriptor is created; IsChanged compares against
        /// it. GetProperties creates new descriptors on every call, so the baseline resets whenever
        /// properties are fetched again.
        /// </summary>
        object _originalValue;

        internal ParameterPropertyDescriptor(ConfigParameter pt)
            : base(pt.Key, null)
        {
            _parameterTreeNode = pt;
            _originalValue = pt.Value;
            _description = pt.Description;
            _displayName = pt.DisplayName;
        }

        public IConfigParameter GetIConfigParameter()
        {
            return _parameterTreeNode;
        }

        public override string Description
        {
            get
            {
                return _parameterTreeNode.Description;
            }
        }

        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public string GetKey()
        {
            return _parameterTreeNode.Key;
        }

        public bool IsChanged
        {
            get
            {
                // Compares with object.Equals on the boxed values, so a boxed int 5 is not equal
                // to a boxed double 5.0 even though the numbers match.
                return !_parameterTreeNode.Value.Equals(_originalValue);
            }
        }

        public bool IsDifferingFromReportDefinition
        {
            get
            {
                // True only when the node's own attributes carry the Differing flag; type-level
                // attributes are not consulted here.
                return (_parameterTreeNode.ParameterAttributes & ParameterAttributes.Differing) == ParameterAttributes.Differing;
            }
        }

        public override string Category
        {
            get
            {
                return _parameterTreeNode.Category;
            }
        }

        /// <summary>
        /// Marked browsable with no TypeConverter, so a leaf row never expands.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                Attribute[] attrs = new Attribute[1];
                attrs[0] = BrowsableAttribute.Yes;
                return new AttributeCollection(attrs);
            }
        }

        public override Type PropertyType
        {
            get
            {
                // The runtime type of the current value, so the reported type follows whatever the
                // node holds at that moment.
                return _parameterTreeNode.Value.GetType();
            }
        }

        /// <summary>
        /// The component argument is ignored; the node's SetValue receives the raw grid value.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            _parameterTreeNode.SetValue(value);
        }

        public override object GetValue(object component)
        {
            return _parameterTreeNode.GetValue();
        }

        /// <summary>
        /// Returns null when the node has no ConfigParameterType. Otherwise it builds an editor for
        /// the type's EditorType and applies read-only last, using the type-level and node-level
        /// attribute flags combined with OR.
        /// </summary>
        public RepositoryItem GetEditor()
        {
            if (_parameterTreeNode.ConfigParameterType != null)
            {
                ConfigParameterType ct = _parameterTreeNode.ConfigParameterType;

                ParameterAttributes pa = ct.ParameterAttributes | _parameterTreeNode.ParameterAttributes;

                // A placeholder; every case in the switch below replaces it.
                RepositoryItem reppie = new RepositoryItem();

                switch (ct.EditorType)
                {
                    case EditorTypes.Spin:
                        RepositoryItemSpinEdit spin = new RepositoryItemSpinEdit();
                            // Bounds are applied only when they are boxed decimals; a Max or Min
                            // of any other boxed type leaves the spin editor's default of 0.
                            if (ct.Max is decimal)
                            {
                                spin.MaxValue = (decimal)ct.Max;
                            }

                            if (ct.Min is decimal)
                            {
                                spin.MinValue = (decimal)ct.Min;
                            }


                            // If either bound is non-zero, range checking wins and NonNegative is
                            // not applied. For example, Min -10 and Max 0 attach the range
                            // handler. Only when both bounds are 0 can the NonNegative flag attach
                            // its own handler.
                            if (spin.MaxValue != 0 || spin.MinValue != 0)
                            {
                                spin.EditValueChanging += spin_EditValueChanging;
                            }
                            else if ((pa & ParameterAttributes.NonNegative) == ParameterAttributes.NonNegative)
                            {
                                spin.EditValueChanging += spin_NonNegative;
                            }

                            // The edit mask falls back from EditMask to DisplayFormat, then to
                            // "n".
                            spin.EditMask = ct.EditMask != null ? ct.EditMask : ct.DisplayFormat != null ? ct.DisplayFormat : "n";

                            spin.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                            // The unit is appended after the closing brace. For example,
                            // DisplayFormat "f2" and Unit "V" give "{0:f2} V".
                            // spin_CustomDisplayText later recovers the unit from the text after
                            // the last "}".
                            spin.DisplayFormat.FormatString = "{0:" + ct.DisplayFormat + "} " + ct.Unit;

                            spin.Increment = ct.Increment;


                          // Every parsed value is passed through Parser.DoubleToSpcAF and back
                          // through Parser.SpcAFToDouble before it is stored.
                          if (ct.UseFourSignificantFigures)
                          {
                              spin.ParseEditValue += spin_ParseEditValue;
                          }

                            if (ct.UseUnitPrefixes)
                            {
                                spin.CustomDisplayText += spin_CustomDisplayText;
                            }

                            reppie = spin;
                        break;
                    case EditorTypes.ComboBox:
                        reppie = new RepositoryItemComboBox();
                        break;
                    case EditorTypes.ReportName:
                        RepositoryItemComboBox fileReportComboBox = new RepositoryItemComboBox();
                        fileReportComboBox.Name = "ReportNameCombo";
                        // The report name list is fetched each time this editor is built.
                        fileReportComboBox.Items.AddRange((ICollection)ParameterTree.GetFileReportNames());
                        reppie = fileReportComboBox;
                        break;
                    case EditorTypes.Checkbox:
                        RepositoryItemCheckEdit zeroOneLeftAlignedCheckEdit = ParameterPropertyGridAdapter.GetZeroOneLeftAlignedCheckEdit();
                        reppie =  zeroOneLeftAlignedCheckEdit;
                        break;
                    case EditorTypes.Baud:
                        RepositoryItemComboBox baudComboBox = new RepositoryItemComboBox();
                        // The items are strings, so the chosen value is stored as a string such as
                        // "9600", not as a number.
                        baudComboBox.Items.AddRange(new object[] { "9600", "19200", "57600", "115200", "230400" });

                        reppie = baudComboBox;
                        break;
                    case EditorTypes.PrimarySecondary:
                        // The two-option cases store a byte key, 0 for the first text and 1 for
                        // the second; see GetTwoOptionLookUp.
                        reppie =  GetTwoOptionLookUp(ConfigTexts.PRIMARY, ConfigTexts.SECONDARY);
                        break;
                    case EditorTypes.HighToLow:
                        reppie =  GetTwoOptionLookUp(ConfigTexts.HIGH_TO_LOW, ConfigTexts.LOW_TO_HIGH);
                        break;
                    case EditorTypes.PowerSupplyFrequency:
                        reppie =  GetTwoOptionLookUp("50 Hz", "60 Hz");
                        break;
                    case EditorTypes.ActiveInactive:
                        reppie = GetTwoOptionLookUp(ConfigTexts.INACTIVE, ZalraNo.AppTextsCalrevel.ACTIVE);
                        break;
                    case EditorTypes.PTCConfiguration:
                        reppie = GetTwoOptionLookUp(ConfigTexts.REFERENCE_INPUT_ON + " CB", ConfigTexts.REFERENCE_INPUT_ON + " PQX1");
                        break;
                    case EditorTypes.DateTime:
                        RepositoryItemDateEdit dateTimeEditor = new RepositoryItemDateEdit();
                        dateTimeEditor.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;
                        reppie = dateTimeEditor;
                        break;
                    case EditorTypes.Text:
                    default:

                        RepositoryItemTextEdit item = new RepositoryItemTextEdit();
                        item.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                        // This regular expression mask allows only characters outside the
                        // bracketed set. For example, "abc 12" can be typed, but "a/b" or "x?"
                        // cannot.
                        item.Mask.EditMask = "[^|\\;\\:<>\\(\\)\\{\\}\\[\\]%#$\"'&\\\\/\\^\\?!\\*]+";
                        reppie =  item;
                        break;
                }

                // Set after the switch so it covers every editor kind, including the Checkbox and
                // lookup editors.
                reppie.ReadOnly = (pa & ParameterAttributes.ReadOnly) == ParameterAttributes.ReadOnly;

                // The ReadOnly editor type has no case of its own, so it gets the masked text
                // editor from the default branch and is then forced read-only here.
                if (ct.EditorType == EditorTypes.ReadOnly)
                {
                    reppie.ReadOnly = true;
                }

                return reppie;
            }
            return null; 
        }


        /// <summary>
        /// Builds a lookup whose data source holds two KeyValuePair&lt;byte, string&gt; items. The
        /// stored value is the key, 0 or 1, and the shown text is the value.
        /// </summary>
        public RepositoryItem GetTwoOptionLookUp(string displayName0, string displayName1)
        {
            RepositoryItemLookUpEdit reppie = new RepositoryItemLookUpEdit();

            reppie.DataSource = new object[] { 
                                                      new KeyValuePair<byte, string>(0, displayName0),
                                                      new KeyValuePair<byte, string>(1, displayName1) };
            reppie.ValueMember = "Key";
            reppie.DisplayMember = "Value";

            // PopulateColumns creates the "Key" and "Value" columns from the data source; the
            // Columns lookups by name below depend on this step.
            reppie.PopulateColumns();
            // Null input is not allowed, so the value stays 0 or 1.
            reppie.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;


            // The dropdown column header reuses this row's display name, and the key column is
            // hidden.
            reppie.Columns["Value"].Caption = DisplayName;
            reppie.Columns["Key"].Visible = false;
            return reppie;

        }



        /// <summary>
        /// Cancels a negative value, and also any value that Convert.ToDecimal rejects, such as
        /// non-numeric text. A null new value converts to 0 and is accepted.
        /// </summary>
        void spin_NonNegative(object sender, ChangingEventArgs e)
        {
            try
            {
                if (Convert.ToDecimal(e.NewValue) < 0)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Reads the bounds from the editor that raised the event. For example, with Min 0 and Max
        /// 10, a new value of 12 or -1 is cancelled and 10 is accepted. An unconvertible value is
        /// cancelled by the catch block.
        /// </summary>
        void spin_EditValueChanging(object sender, ChangingEventArgs e)
        {
            SpinEdit spin = sender as SpinEdit;
            try
            {
                if (Convert.ToDecimal(e.NewValue) > spin.Properties.MaxValue || Convert.ToDecimal(e.NewValue) < spin.Properties.MinValue)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
            } 
        }


        /// <summary>
        /// Leaves the default text in place for text that does not parse as a double and for zero.
        /// Null converts to 0, so it also keeps the default text.
        /// </summary>
        void spin_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            double val = 0;

            if (e.Value != null)
            {
                if (!double.TryParse(e.Value.ToString(), out val))
                {
                    return;
                }
            }

                if (Convert.ToDouble(e.Value) != 0)
                {
                    string s = ((RepositoryItemSpinEdit)sender).DisplayFormat.FormatString;
                    // Takes the trimmed text after the last "}" as the unit. For example, "{0:n}
                    // V" gives "V", and "{0:n} " gives an empty string.
                    string pre = s.Substring(s.LastIndexOf("}") + 1).Trim();


                    // The unit "s" is treated as a duration and shown as a time string; any other
                    // unit is shown with a unit prefix.
                    if (pre != "s")
                    {
                        e.DisplayText = Parser.DoubleToUnit(Convert.ToDouble(e.Value), pre);
                    }
                    else
                    {
                        e.DisplayText = Parser.SecondsToTimeString(Convert.ToDouble(e.Value));
                    }
                }
        }


        void spin_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            // Rewrites the parsed value with the same round trip through Parser that was attached
            // in GetEditor.
            e.Value = Parser.SpcAFToDouble(Parser.DoubleToSpcAF(Convert.ToDouble(e.Value)));
        }



        /// <summary>
        /// Shows the value with unit prefixes only when prefixes are enabled, the unit is non-empty
        /// and the value is a double. Otherwise it falls back to PropertyDescriptor's default text.
        /// </summary>
        public override string ToString()
        {

            if (_parameterTreeNode.ConfigParameterType.UseUnitPrefixes && _parameterTreeNode.ConfigParameterType.Unit != "" && _parameterTreeNode.Value is double)
            {
                return Parser.DoubleToUnit((double)this.GetValue(null), _parameterTreeNode.ConfigParameterType.Unit);
            }

            return base.ToString();
        }

        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }

        public override bool IsReadOnly
        {
            // The descriptor always reports itself as writable; read-only behaviour comes from the
            // editor's ReadOnly flag set in GetEditor.
            get { return false; }
        }

        public override Type ComponentType
        {
            get { return null; ; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Reports a value as worth saving only when it differs from the snapshot taken at
            // construction.
            return this.IsChanged;
        }

    }



    /// <summary>
    /// Describes a pure grouping node. Its base name is the DisplayName, not the Key, and it
    /// exposes no editable value of its own.
    /// </summary>
    internal class BranchPropertyDescriptor : PropertyDescriptor, IParameterDescriptor
    {
        ConfigParameterBranch _parameterTree;

        public BranchPropertyDescriptor(ConfigParameterBranch pt)
            : base(pt.DisplayName, null)
        {
            _parameterTree = pt;
        }

        public int ImageIndex
        {
            get
            {
                return _parameterTree.ImageIndex;
            }
        }

        public IConfigParameter GetIConfigParameter()
        {
            return _parameterTree;
        }

        public override string Category
        {
            get
            {
                return _parameterTree.Category;
            }
        }


        /// <summary>
        /// The ExpandableObjectConverter lets the grid expand the row; the children come from the
        /// adapter returned by GetValue.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                Attribute[] attrs = new Attribute[2];
                attrs[0] = BrowsableAttribute.Yes;
                attrs[1] = new TypeConverterAttribute(typeof(ExpandableObjectConverter));
                return new AttributeCollection(attrs);
            }
        }


        public bool IsExpandedByDefault()
        {
            // True only when the node's own attributes include ExpandedByDefault.
            return (_parameterTree.ParameterAttributes & ParameterAttributes.ExpandedByDefault) == ParameterAttributes.ExpandedByDefault;
        }

        public override System.Type PropertyType
        {
            get
            {
                // The branch node's own class, not the class of any value it holds.
                return _parameterTree.GetType();
            }
        }

        public string GetKey()
        {
            // Returns the node's Key, which differs from this descriptor's Name; the Name was
            // built from the DisplayName.
            return _parameterTree.Key;

        }

        public override void SetValue(object component, object value)
        {
            //no setting value in this property descriptor
        }


        public override object GetValue(object component)
        {
            // Returns a new adapter over the children on every call. Its GetProperties applies the
            // same visibility filtering and type dispatch one level down.
            return new ParameterPropertyGridAdapter(_parameterTree.Children);
        }

        public RepositoryItem GetEditor()
        {
            // A plain RepositoryItem, since a branch row has nothing to edit.
            return new RepositoryItem();
        }


        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }

        public override bool IsReadOnly
        {
            get
            {
                // Unlike the leaf descriptor, read-only is reported here from the node's own
                // ReadOnly flag.
                return (_parameterTree.ParameterAttributes & ParameterAttributes.ReadOnly) == ParameterAttributes.ReadOnly;
            }
        }

        public override Type ComponentType
        {
            get { return null; ; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Branch rows are never reported as worth saving.
            return false;
        }


    }



    /// <summary>
    /// Describes a node that holds its own value, edited as a "1"/"0" check box, and also owns
    /// child parameters that appear beneath it.
    /// </summary>
    internal class ParameterWithBranchPropertyDescriptor : PropertyDescriptor, IParameterDescriptor
    {
        string _description;
        string _displayName;
        int _imageIndex;
        string _category = "";

        /// <summary>
        /// Description, DisplayName and ImageIndex are copied once at construction, while Category
        /// is read from the node each time.
        /// </summary>
        ConfigParameterWithBranch _parameterTree;

        internal ParameterWithBranchPropertyDescriptor(ConfigParameterWithBranch p)
            : base(p.Key, null)
        {
            _parameterTree = p;
            _description = p.Description;
            _displayName = p.DisplayName;
            _imageIndex = p.ImageIndex;
        }


        /// <summary>
        /// The instance and the filter are ignored. The children always come from a new adapter
        /// over the node's Children, using the same visibility filtering and type dispatch as the
        /// top level.
        /// </summary>
        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            ParameterPropertyGridAdapter adapter = new ParameterPropertyGridAdapter(_parameterTree.Children);
            return adapter.GetProperties(new Attribute[] { });
        }

        public IConfigParameter GetIConfigParameter()
        {
            return _parameterTree;
        }

        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
        }

        public override string Description
        {
            get
            {
                return _description;
            }
        }


        public override string Category
        {
            get
            {
                return _parameterTree.Category;
            }
        }

        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public string GetKey()
        {
            // Name holds the Key passed to the base constructor, so this matches the node's Key as
            // it was at construction.
            return this.Name;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                Attribute[] attrs = new Attribute[2];
                attrs[0] = BrowsableAttribute.Yes;
                // Marked expandable so the grid offers the child rows that GetChildProperties
                // supplies.
                attrs[1] = new TypeConverterAttribute(typeof(ExpandableObjectConverter));
                return new AttributeCollection(attrs);
            }
        }  
 

        public override System.Type PropertyType
        {
            get
            {
                // The runtime type of the current value; with the check edit this is normally a
                // string.
                return _parameterTree.Value.GetType();
            }
        }


        public override void SetValue(object component, object value)
        {
            // Assigns the Value property directly, whereas the leaf descriptor goes through the
            // node's SetValue method.
            _parameterTree.Value = value;
        }


        public object GetCheckedStatus()
        {
            // This and GetParameterValue both return the same Value as GetValue.
            return _parameterTree.Value;
        }


        public object GetParameterValue()
        {
            return _parameterTree.Value;
        }


        public override object GetValue(object component)
        {
            return _parameterTree.Value; 
        }


        public RepositoryItem GetEditor()
        {
            // Reuses the shared factory, so checked stores "1" and unchecked stores "0".
            RepositoryItemCheckEdit zeroOneLeftAlignedCheckEdit = ParameterPropertyGridAdapter.GetZeroOneLeftAlignedCheckEdit();
               
            return zeroOneLeftAlignedCheckEdit;
        }


        private void MakeCheckBoxesLeftAligned()
        {
            
        }

        
        
        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }

        public override bool IsReadOnly
        {
            // Always reported as writable; no read-only flag is consulted for this row type.
            get { return false; }
        }


        public override Type ComponentType
        {
            get { return null; }
        }


        public override bool CanResetValue(object component)
        {
            return false;
        }


        public override void ResetValue(object component)
        {


        }


        public override bool ShouldSerializeValue(object component)
        {
            // Rows of this type are never reported as worth saving.
            return false;
        }


    }
}
