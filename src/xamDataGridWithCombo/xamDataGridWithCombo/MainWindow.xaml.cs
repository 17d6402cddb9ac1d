/*
 * Sets up a grid that pairs each source attribute row with a destination label picked from a combo
 * editor in that row, and keeps each combo's list free of labels that other rows already use. The
 * constructor builds two in-memory tables. It binds the attribute table to xdgAttributes and sets
 * which fields show and which can be edited. Each combo starts empty: the dropdown-opened handler
 * gives it its own copy of the option table plus a New Attribute entry. The opened and closed
 * handlers rebuild a Not In row filter from getFilterString, which reads DtAttributes. The
 * value-changed handler writes the chosen label, field and data type back into DtAttributes and
 * the grid cells, and the cell-activating handler limits activation to the destination column, so
 * ActiveCell points there.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;


namespace xamDataGridWithCombo
{
    public partial class MainWindow : Window
    {
        /// <summary>  
        ///Datatable to hold all ModulaAttributes  
        /// </summary>  
        System.Data.DataTable DtAttributes = null;

        /// <summary>  
        ///Datatable to hold the combo items  
        /// </summary>  
        System.Data.DataTable _dtDestModsAttr = null;

        /// <summary>  
        ///function used for initilizing main window
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                //bind attribute section to grid 
                DtAttributes = new System.Data.DataTable();
               
                DtAttributes.Columns.Add("IsMandatory");
                // IsMandatory is moved to position 0 and SourceModule to 1; the columns added
                // after them keep their insertion order.
                DtAttributes.Columns["IsMandatory"].SetOrdinal(0);
                DtAttributes.Columns.Add("SourceModule");
                // A DefaultValue only fills rows created after it is set, so both NewRow calls
                // below get TestModule in this column.
                DtAttributes.Columns["SourceModule"].DefaultValue = "TestModule";
                DtAttributes.Columns["SourceModule"].SetOrdinal(1);
                DtAttributes.Columns.Add("SourceModAttrField");
                DtAttributes.Columns.Add("SourceModAttrLabel");
                DtAttributes.Columns.Add("ServiceDataType");
                DtAttributes.Columns.Add("MaxLength");
                DtAttributes.Columns.Add("DestinationModAttrField");
                DtAttributes.Columns.Add("DestinationModAttrLabel");
                DtAttributes.Columns.Add("DestinationDataType");


                // Neither sample row sets DestinationModAttrField, so it holds DBNull until a
                // combo choice writes it.
                DataRow _row = DtAttributes.NewRow();               
                _row["SourceModAttrField"] = "Attr1";
                _row["SourceModAttrLabel"] = "Attribute One";
                _row["ServiceDataType"] = "CURRENCY";
                _row["DestinationModAttrLabel"] = null;
                DtAttributes.Rows.Add(_row);
                _row = DtAttributes.NewRow();
                _row["SourceModAttrField"] = "Attr2";
                _row["SourceModAttrLabel"] = "Attribute Two";
                _row["ServiceDataType"] = "CURRENCY";
                _row["DestinationModAttrLabel"] = null;
                DtAttributes.Rows.Add(_row);

                //sort first row by originating mod attribute label
                DtAttributes.DefaultView.Sort = "SourceModAttrLabel asc";
                // ToTable returns a new table with the rows in the view's sorted order, and
                // DtAttributes now refers to that table. The grid binding and every handler use
                // this new table.
                DtAttributes = DtAttributes.DefaultView.ToTable();
                DtAttributes.Columns.Add("SortOrder",typeof(Int32));
                DtAttributes.Columns["SortOrder"].DefaultValue = 1;
                // A DefaultValue applies only to rows added later, so the two existing rows are
                // set to 1 here.
                DtAttributes.Select().ToList().ForEach(r => r["SortOrder"] = 1);

                //bind data to grid
                xdgAttributes.DataSource = DtAttributes.DefaultView;
                xdgAttributes.Records.FieldLayout.Settings.SelectionTypeCell = SelectionType.Single;
                // Every field starts read-only and fixed-width; only the destination column gets
                // editing back further down.
                foreach (Field _field in xdgAttributes.Records.FieldLayout.Fields)
                {
                    _field.Settings.LabelTextAlignment = TextAlignment.Left;
                    _field.Settings.CellClickAction = CellClickAction.EnterEditModeIfAllowed;
                    _field.Settings.AllowResize = false;
                    _field.Settings.AllowEdit = false;
                    _field.Settings.LabelClickAction = LabelClickAction.SelectField;

                    // Only the two label columns are shown; every other column, SortOrder
                    // included, is collapsed.
                    if (_field.Name == "SourceModAttrLabel" || _field.Name == "DestinationModAttrLabel")
                    {
                        _field.Visibility = Visibility.Visible;
                    }
                    else { _field.Visibility = Visibility.Collapsed; }
                    
                    //**************** begin SourceModAttrLabel Settings ****************       
                    if (_field.Name == "SourceModAttrLabel")
                    {
                        var _style = this.TryFindResource("SourceModAttrLabelStyle") as Style;

                        _field.Settings.CellValuePresenterStyle = _style;
                        _field.Label = "TestModule" + " Attributes";
                        _field.Width = FieldLength.Auto;
                        _field.IsScrollTipField = true;
                        _field.Settings.AutoSizeOptions = FieldAutoSizeOptions.All;
                        _field.PerformAutoSize(FieldAutoSizeOptions.DataCells, FieldAutoSizeScope.AllRecords);
                    
                        // The auto-sized width plus 10 becomes the minimum, so the label column
                        // cannot shrink below its content.
                        _field.Settings.CellMinWidth = _field.CellMinWidthResolved + 10;
                        _field.Settings.AllowEdit = false;
                    }

                    //**************** begin DestinationModAttrLabel Settings ****************       
                    if (_field.Name == "DestinationModAttrLabel")
                    {
                        _field.Label = " Combo Fields";
                        _field.Settings.AllowEdit = true;
                        _field.Settings.AutoSizeOptions = FieldAutoSizeOptions.All;
                    }
            
                    // This check runs after the visibility branch above has collapsed IsMandatory,
                    // so IsMandatory ends up visible with an empty header.
                    if (_field.Name == "IsMandatory")
                    {
                        _field.Label = "";
                        _field.Visibility = Visibility.Visible;
                    }       
                }            

                //bind combo items
                _dtDestModsAttr = new DataTable();
                // No column types are given, so each column here is a string column, including
                // InUse and SortOrder. Sorting on SortOrder is therefore a text comparison.
                _dtDestModsAttr.Columns.Add("Field");
                _dtDestModsAttr.Columns.Add("Label");
                _dtDestModsAttr.Columns.Add("DataType");
                _dtDestModsAttr.Columns.Add("InUse");
                _dtDestModsAttr.Columns.Add("SortOrder");

                DataRow _rowDestModAttr = _dtDestModsAttr.NewRow();
                _rowDestModAttr["Field"] = "ComboVal1";
                _rowDestModAttr["Label"] = "Combo Label One";
                _rowDestModAttr["DataType"] = "CURRENCY";
                _rowDestModAttr["InUse"] = 1;
                _rowDestModAttr["SortOrder"] = 0;
                _dtDestModsAttr.Rows.Add(_rowDestModAttr);
                
                _rowDestModAttr = _dtDestModsAttr.NewRow();
                _rowDestModAttr["Field"] = "ComboVal2";
                _rowDestModAttr["Label"] = "Combo Label Two";
                _rowDestModAttr["DataType"] = "CURRENCY";
                _rowDestModAttr["InUse"] = 1;
                _rowDestModAttr["SortOrder"] = 0;
                _dtDestModsAttr.Rows.Add(_rowDestModAttr);

                
                // The destination column's cells use the ComboStyle resource as their editor
                // style, and a click on them enters edit mode.
                xdgAttributes.Records.FieldLayout.Fields["DestinationModAttrLabel"].Settings.EditorStyle = (System.Windows.Style)TryFindResource("ComboStyle");
                xdgAttributes.Records.FieldLayout.Fields["DestinationModAttrLabel"].Settings.CellClickAction = Infragistics.Windows.DataPresenter.CellClickAction.EnterEditModeIfAllowed;

                
                //set the sort order of the rows that have a destination field value
                if (DtAttributes.Columns.IndexOf("DestinationModAttrField") != -1)
                {
                    // For a DBNull value, the <> '' test is unknown and IS NOT NULL is false, so
                    // the row is skipped. An empty string matches through IS NOT NULL. At startup
                    // both rows are DBNull, so both keep SortOrder 1.
                    DtAttributes.Select("DestinationModAttrField <> '' OR  DestinationModAttrField IS NOT NULL").ToList().ForEach(r => r["SortOrder"] = 0);
                }
                
                //resize grid column cell widths to fit the new data
                    foreach (Field _itemField in this.xdgAttributes.Records.FieldLayout.Fields)
                    {
                            // Every visible field except IsMandatory is auto-sized to all records
                            // and then widened by 10.
                            if ((_itemField.Visibility == System.Windows.Visibility.Visible) && (_itemField.Name != "IsMandatory") )
                        {
                            _itemField.PerformAutoSize(Infragistics.Windows.DataPresenter.FieldAutoSizeOptions.All, FieldAutoSizeScope.AllRecords);
                            _itemField.Width = new FieldLength(_itemField.CellWidthResolved + 10);
                        }
                    }
                    // Pushes any pending cell edits into the bound DataView before the window is
                    // shown.
                    xdgAttributes.ExecuteCommand(DataPresenterCommands.CommitChangesToAllRecords);
            }
            catch (Exception){}                    
        }
     
        /// <summary>  
        /// Used for combo filtering, removes already assigned labels from the list
        /// </summary>
        private void ApplyAttributeFilter(String filterVal, XamComboEditor combo)
        {
            try
            {
                // Nothing is filtered while the option table is null or has no rows.
                if (IsValidDataTable(_dtDestModsAttr))
                {
                    // When the combo shows New Attribute, the current RowFilter is left as it is.
                    if (filterVal != "New Attribute")
                    {
                        // The filter string lists the labels already assigned in DtAttributes,
                        // each one quoted, for example 'Combo Label One','Combo Label Two'.
                        string _filterStr = getFilterString();
                        ((DataView)combo.ItemsSource).RowFilter = null;
                        if (!string.IsNullOrEmpty(_filterStr.Trim()))
                        {
                            if (!string.IsNullOrEmpty(filterVal))
                            {
                                // The combo's own label is taken out of the list so that its
                                // current choice stays visible. Trace with filterVal Combo Label
                                // One: append a comma, giving 'Combo Label One','Combo Label
                                // Two',. Removing 'Combo Label One', leaves 'Combo Label Two',.
                                // Stripping the trailing comma leaves 'Combo Label Two'.
                                if (_filterStr.Contains("'" + filterVal + "'"))
                                {
                                    _filterStr += ",";
                                    _filterStr = _filterStr.Replace("'" + filterVal + "',", "");
                                    if (_filterStr.EndsWith(","))
                                    {
                                        _filterStr = _filterStr.Substring(0, _filterStr.Length - 1);
                                    }
                                }
                            }
                            // If removing the combo's own label emptied the list, the filter stays
                            // cleared and every option shows.
                            if (!string.IsNullOrEmpty(_filterStr.Trim()))
                            {
                                ((DataView)combo.ItemsSource).RowFilter = " Label Not In(" + _filterStr + ")";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>  
        /// Combo editor dropdown closed event handler
        /// </summary>
        private void XamComboEditor_DropDownClosed(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetType equality matches XamComboEditor exactly, not a subclass; any other
                // sender is ignored.
                if (sender.GetType() == typeof(XamComboEditor))
                {
                    (sender as XamComboEditor).SelectedText  = Convert.ToString( (sender as XamComboEditor).DisplayValue);
                    (sender as XamComboEditor).Text = Convert.ToString((sender as XamComboEditor).DisplayValue);
                    // The display value is copied into Text before filtering, so the combo's new
                    // choice is the label kept out of the exclusion list.
                    ApplyAttributeFilter((sender as XamComboEditor).Text, (sender as XamComboEditor));
                }
            }
            catch (Exception) { }
        }
        /// <summary>  
        /// Combo editor dropdown opened event handler
        /// </summary>
        private void XamComboEditor_DropDownOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                //check to see if unpopulated combo is getting ready to pop to populate the combo
                if (sender.GetType() == typeof(XamComboEditor))
                {
                    // The combo is filled only on its first open, while it has no ItemsSource;
                    // later opens skip straight to filtering.
                    if ((sender as XamComboEditor).ItemsSource == null)
                    {
                        // Each combo gets its own copy of the table and therefore its own
                        // DataView. A RowFilter set on one row's combo does not affect the combos
                        // in other rows.
                        DataTable _dtComboItems = _dtDestModsAttr.Copy();
                        if (IsValidDataTable(_dtComboItems))
                        {
                            // The New Attribute row has no DataType, and its SortOrder of 100
                            // places it after the real options.
                            DataRow _row = _dtComboItems.NewRow();
                            _row["Field"] = "New Attribute";
                            _row["Label"] = "New Attribute";
                            _row["SortOrder"] = 100 ;
                            // This row is the copy's last row. TemplateSelector compares each
                            // item's second column (Label) with the last row's to pick
                            // HyperLinkDataTemplate.
                            _dtComboItems.Rows.Add(_row);

                            (sender as XamComboEditor).ItemsSource = _dtComboItems.DefaultView;
                            (sender as XamComboEditor).ValuePath = "Label";

                            //** DRIVE CORRECT SORT ORDER **/
                            SortDescription _sd = new SortDescription();
                            // The primary sort is on SortOrder and the secondary sort on Label. As
                            // text, "0" comes before "100", so the two options sort by label and
                            // New Attribute comes last.
                            _sd.Direction = System.ComponentModel.ListSortDirection.Ascending;
                            _sd.PropertyName = "SortOrder";
                            (sender as XamComboEditor).ItemsProvider.Items.SortDescriptions.Add(_sd);
                            SortDescription _sd2 = new SortDescription();
                            _sd2.Direction = System.ComponentModel.ListSortDirection.Ascending;
                            _sd2.PropertyName = "Label"; 
                            (sender as XamComboEditor).ItemsProvider.Items.SortDescriptions.Add(_sd2);
                        }
                    }
                }
                // The filter is rebuilt on every open, so labels assigned in other rows since the
                // last open are hidden.
                ApplyAttributeFilter((sender as XamComboEditor).Text, (sender as XamComboEditor));
            }
            catch (Exception) { }
        }

        /// <summary>  
        ///  function used to build the list of already assigned destination labels
        /// </summary>
        private string getFilterString()
        {
            string _filterStr = "";
            try
            {
                // Rows whose DestinationModAttrField is DBNull do not match <> '' and so are left
                // out.
                if (DtAttributes.Select("DestinationModAttrField <> ''").Length > 0)
                {
                    // Labels A and B join as A','B, and the line below wraps that as 'A','B',
                    // ready to go inside a Not In list.
                    _filterStr = string.Join("','",
                        (from r in DtAttributes.Select("DestinationModAttrField <> ''") select r["DestinationModAttrLabel"].ToString()).ToArray()
                    );
                    _filterStr = "'" + _filterStr + "'";
                }
                else { _filterStr = ""; }
            }   
            catch (Exception e)
            {
                throw e;
            }
            return _filterStr;
        }

        /// <summary>  
        ///  function used to check dataset is valid or not
        /// </summary>
        public static bool IsValidDataSet(System.Data.DataSet pDataSet)
        {
            try
            {
                // Returns true only for a non-null DataSet holding at least one table.
                if ((pDataSet != null))
                {
                    if (pDataSet.Tables.Count > 0)
                    {
                        return true;
                    }
                    else { return false; }
                }
                else { return false; }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>  
        ///  function used to check tbale is valid or not
        /// </summary>
        public static bool IsValidDataTable(System.Data.DataTable pDataTable)
        {
            try
            {
                // Returns true only for a non-null table with at least one row; an empty table
                // counts the same as null.
                if ((pDataTable != null))
                {
                    if (pDataTable.Rows.Count > 0)
                    {
                        return true;
                    }
                    else { return false; }
                }
                else { return false; }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

       
        /// <summary>
        /// Function to prevent cell from changing unless same destination attribute field combo object is clicked.
        /// </summary>
        private void xdgAttributes_CellActivating(object sender, CellActivatingEventArgs e)
        {
            try
            {
                // Activation is cancelled for every cell outside the destination column, so
                // ActiveCell in the value-changed handler is always a destination cell.
                if (e.Cell.Field.Name != "DestinationModAttrLabel")
                {
                    e.Cancel = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>  
        /// Data record presenter loaded event handler
        /// </summary>
        private void DataRecordPresenter_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>  
        /// Function to set destination attribute label
        /// </summary>
        private void XamComboEditor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Choosing New Attribute takes this branch, and the row's destination columns are
                // left unchanged.
                if ((sender as XamComboEditor).SelectedItem != null && (sender as XamComboEditor).Value.ToString() == "New Attribute" )
                {
                    string labelStr = xdgAttributes.ActiveCell.Record.Cells["SourceModAttrField"].Value.ToString().Replace(".", "_");
                }
                else
                {
                    // The write-back runs only when the editor reports that its value has changed.
                    if ((sender as XamComboEditor).HasValueChanged ==true)
                    {
                        // Committing first pushes the edited cell into the bound rows before
                        // DtAttributes is queried.
                        xdgAttributes.ExecuteCommand(DataPresenterCommands.CommitChangesToAllRecords);
                        xdgAttributes.ExecuteCommand(DataPresenterCommands.CommitChangesToAllRecords);

                        // The active record's SourceModAttrField, for example Attr1, builds the
                        // query SourceModAttrField = 'Attr1', which finds at most the first
                        // matching row to update.
                        DataRow[] _rowVal = DtAttributes.Select("SourceModAttrField = '" + xdgAttributes.ActiveCell.Record.Cells["SourceModAttrField"].Value + "'");
                        if (_rowVal.Length >0)
                        {
                            // An empty or null combo value clears the row's three destination
                            // columns.
                            if (string.IsNullOrEmpty(Convert.ToString((sender as XamComboEditor).Value)))
                            {
                                _rowVal[0]["DestinationModAttrField"] = null; 
                                _rowVal[0]["DestinationModAttrLabel"] = null; 
                                _rowVal[0]["DestinationDataType"] = null; 
                            }
                            else
                            {
                                // ValuePath is Label, so both Text and Value hold the label text.
                                // DestinationModAttrField therefore stores the label, for example
                                // Combo Label One, and not the option's Field column.
                                _rowVal[0]["DestinationModAttrLabel"] = Convert.ToString((sender as XamComboEditor).Text);
                                _rowVal[0]["DestinationModAttrField"] = Convert.ToString((sender as XamComboEditor).Value);
                                // The data type is looked up by label in the option table. If no
                                // option has that label, indexing [0] throws, and the catch clears
                                // the combo's Text and Value.
                                _rowVal[0]["DestinationDataType"] = _dtDestModsAttr.Select("Label = '" + (sender as XamComboEditor).Value + "'")[0]["DataType"];
                            }
                        }

                        // A combo with empty text or no selected item is reset, and the grid cells
                        // are cleared to match.
                        if (string.IsNullOrEmpty((sender as XamComboEditor).Text) || (sender as XamComboEditor).SelectedItem == null)
                        {
                            (sender as XamComboEditor).Text = null;
                            (sender as XamComboEditor).Value = null;
                            xdgAttributes.ActiveCell.Record.Cells["DestinationDataType"].Value = null;
                            xdgAttributes.ActiveCell.Record.Cells["DestinationModAttrField"].Value = null;
                            xdgAttributes.ActiveCell.Record.Cells["DestinationDataType"].Value = null;
                        }
                        else
                        {
                            // The same values are written to the grid cells so that the displayed
                            // record agrees with the DataTable row.
                            xdgAttributes.ActiveCell.Record.Cells["DestinationModAttrLabel"].Value = Convert.ToString((sender as XamComboEditor).Text);

                            xdgAttributes.ActiveCell.Record.Cells["DestinationModAttrField"].Value = Convert.ToString((sender as XamComboEditor).Value);

                            xdgAttributes.ActiveCell.Record.Cells["DestinationDataType"].Value = _dtDestModsAttr.Select("Label = '" + (sender as XamComboEditor).Value + "'")[0]["DataType"];
                        }
                        // AcceptChanges marks every row as unchanged after the combo's choice is
                        // written.
                        DtAttributes.AcceptChanges();
                    }
                }
            }
            catch (Exception )
            { 
                (sender as XamComboEditor).Text = null;
                (sender as XamComboEditor).Value = null;
            }
         }
    }
}
