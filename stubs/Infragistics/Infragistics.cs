// Stand-in for Infragistics' licensed WPF controls (XamDataGrid, XamComboEditor and what they use),
// which no package registry here serves. It holds only the types and members that xamDataGridWithCombo
// calls, and draws nothing. With the real controls installed, the project references their assemblies instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>
        /// Walks up the element tree (logical parent, else visual parent) and returns the first ancestor of the type, else null.
        /// </summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass)
        {
            for (var parent = GetParent(descendant); parent != null; parent = GetParent(parent))
            {
                if (allowSubclass ? type.IsInstanceOfType(parent) : parent.GetType() == type)
                {
                    return parent;
                }
            }
            return null;
        }

        static DependencyObject GetParent(DependencyObject element)
        {
            return LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
        }
    }
}

namespace Infragistics.Windows.Controls
{
    public enum SelectionType { Single }
}

namespace Infragistics.Windows.Controls.Events
{
    public class CancelableRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class CellActivatingEventArgs : CancelableRoutedEventArgs
    {
        public CellActivatingEventArgs(Infragistics.Windows.DataPresenter.Cell cell)
        {
            Cell = cell;
        }

        public Infragistics.Windows.DataPresenter.Cell Cell { get; private set; }
    }
}

namespace Infragistics.Windows.DataPresenter
{
    public enum CellClickAction { EnterEditModeIfAllowed }

    public enum LabelClickAction { SelectField }

    public enum FieldAutoSizeOptions { DataCells, All }

    public enum FieldAutoSizeScope { AllRecords }

    public static class DataPresenterCommands
    {
        public static readonly RoutedCommand CommitChangesToAllRecords = new RoutedCommand("CommitChangesToAllRecords", typeof(DataPresenterCommands));
    }

    public struct FieldLength
    {
        public FieldLength(double value)
        {
            Value = value;
        }

        /// <summary>
        /// No fixed width: the field takes its minimum.
        /// </summary>
        public static FieldLength Auto
        {
            get { return new FieldLength(); }
        }

        internal double Value { get; private set; }
    }

    public class XamDataGrid : Control
    {
        IEnumerable _dataSource;

        /// <summary>
        /// The records; each column of the data source's items becomes a field of the layout.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Records = new RecordCollection();
                // The value is cast to ITypedList, so null or a plain list such as a List<T>
                // throws here, while the real XamDataGrid accepts any IEnumerable and a null
                // DataSource.
                foreach (PropertyDescriptor property in ((ITypedList)value).GetItemProperties(null))
                {
                    Records.FieldLayout.Fields.Add(new Field(property.Name));
                }
                foreach (object item in value)
                {
                    Records.Add(new DataRecord(Records.FieldLayout, item));
                }
            }
        }

        public RecordCollection Records { get; private set; }

        /// <summary>
        /// Nothing is drawn, so no cell is clicked and none is active.
        /// </summary>
        public Cell ActiveCell { get; }

        /// <summary>
        /// Nothing in this stub raises CellActivating, unlike the real grid, which raises it before
        /// a cell becomes active and lets a handler set Cancel to stop it.
        /// </summary>
        public event EventHandler<CellActivatingEventArgs> CellActivating;

        /// <summary>
        /// CommitChangesToAllRecords ends the edit of each record's data item.
        /// </summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            // Only CommitChangesToAllRecords is handled here; every other command returns false,
            // whereas the real grid executes the rest of its DataPresenterCommands as well.
            if (command != DataPresenterCommands.CommitChangesToAllRecords || Records == null)
            {
                return false;
            }
            foreach (DataRecord record in Records)
            {
                (record.DataItem as IEditableObject)?.EndEdit();
            }
            return true;
        }
    }

    public class RecordCollection : List<DataRecord>
    {
        public FieldLayout FieldLayout { get; } = new FieldLayout();
    }

    public class DataRecord
    {
        public DataRecord(FieldLayout fieldLayout, object dataItem)
        {
            DataItem = dataItem;
            Cells = new CellCollection(this, fieldLayout);
        }

        public object DataItem { get; private set; }

        public CellCollection Cells { get; private set; }
    }

    public class CellCollection
    {
        readonly DataRecord _record;
        readonly FieldLayout _fieldLayout;

        public CellCollection(DataRecord record, FieldLayout fieldLayout)
        {
            _record = record;
            _fieldLayout = fieldLayout;
        }

        public Cell this[string name]
        {
            get { return new Cell(_record, _fieldLayout.Fields[name]); }
        }
    }

    public class Cell
    {
        public Cell(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public DataRecord Record { get; private set; }

        public Field Field { get; private set; }

        /// <summary>
        /// The value of the field's property in the record's data item (for a DataRowView, its row's column).
        /// </summary>
        public object Value
        {
            get { return TypeDescriptor.GetProperties(Record.DataItem)[Field.Name].GetValue(Record.DataItem); }
            set { TypeDescriptor.GetProperties(Record.DataItem)[Field.Name].SetValue(Record.DataItem, value); }
        }
    }

    public class FieldLayout
    {
        public FieldCollection Fields { get; } = new FieldCollection();

        public FieldLayoutSettings Settings { get; } = new FieldLayoutSettings();
    }

    public class FieldLayoutSettings
    {
        public SelectionType SelectionTypeCell { get; set; }
    }

    public class FieldCollection : List<Field>
    {
        public Field this[string name]
        {
            get { return this.FirstOrDefault(f => f.Name == name); }
        }
    }

    public class Field
    {
        public Field(string name)
        {
            Name = name;
            Label = name;
        }

        public string Name { get; private set; }

        public object Label { get; set; }

        public Visibility Visibility { get; set; }

        public FieldLength Width { get; set; }

        public bool IsScrollTipField { get; set; }

        public FieldSettings Settings { get; } = new FieldSettings();

        public double CellMinWidthResolved
        {
            get { return Settings.CellMinWidth; }
        }

        public double CellWidthResolved
        {
            get { return Math.Max(Width.Value, Settings.CellMinWidth); }
        }

        /// <summary>
        /// Nothing is drawn, so there is no content to measure: the width stays as it is.
        /// </summary>
        public void PerformAutoSize(FieldAutoSizeOptions options, FieldAutoSizeScope scope)
        {
        }
    }

    public class FieldSettings
    {
        public TextAlignment LabelTextAlignment { get; set; }

        public CellClickAction CellClickAction { get; set; }

        public bool? AllowResize { get; set; }

        public bool? AllowEdit { get; set; }

        public LabelClickAction LabelClickAction { get; set; }

        public Style CellValuePresenterStyle { get; set; }

        public FieldAutoSizeOptions AutoSizeOptions { get; set; }

        public double CellMinWidth { get; set; }

        public Style EditorStyle { get; set; }
    }

    public class CellValuePresenter : Control
    {
    }

    public class DataRecordPresenter : Control
    {
    }
}

namespace Infragistics.Windows.Editors
{
    public class ComboBoxItemsProvider
    {
        IEnumerable _itemsSource;

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                _itemsSource = value;
                Items = value == null ? null : CollectionViewSource.GetDefaultView(value);
            }
        }

        /// <summary>
        /// A collection view over ItemsSource, which its SortDescriptions sort.
        /// </summary>
        public ICollectionView Items { get; private set; }
    }

    public class XamComboEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(XamComboEditor), new PropertyMetadata(null, OnValueChanged));

        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register(
            "EditTemplate", typeof(ControlTemplate), typeof(XamComboEditor));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public ControlTemplate EditTemplate
        {
            get { return (ControlTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }

        public ComboBoxItemsProvider ItemsProvider { get; } = new ComboBoxItemsProvider();

        public IEnumerable ItemsSource
        {
            get { return ItemsProvider.ItemsSource; }
            set { ItemsProvider.ItemsSource = value; }
        }

        /// <summary>
        /// The Style of the ComboBox that drops down the items.
        /// </summary>
        public Style ComboBoxStyle { get; set; }

        public string DisplayMemberPath { get; set; }

        public string ValuePath { get; set; }

        public string Text { get; set; }

        public string SelectedText { get; set; }

        public bool HasValueChanged { get; private set; }

        /// <summary>
        /// The item whose ValuePath property equals Value, else null.
        /// </summary>
        public object SelectedItem
        {
            get { return ItemsSource == null ? null : ItemsSource.Cast<object>().FirstOrDefault(i => Equals(GetPathValue(i, ValuePath), Value)); }
        }

        /// <summary>
        /// The DisplayMemberPath property of the selected item, else Value.
        /// </summary>
        public object DisplayValue
        {
            get
            {
                var item = SelectedItem;
                return item == null ? Value : GetPathValue(item, DisplayMemberPath);
            }
        }

        /// <summary>
        /// DropDownOpened and DropDownClosed are never raised in this stub, since it has no
        /// dropdown; the real editor raises them when its list opens and closes.
        /// </summary>
        public event RoutedEventHandler DropDownOpened;

        public event RoutedEventHandler DropDownClosed;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        static object GetPathValue(object item, string path)
        {
            return string.IsNullOrEmpty(path) ? item : TypeDescriptor.GetProperties(item)[path]?.GetValue(item);
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (XamComboEditor)d;
            editor.HasValueChanged = true;
            editor.ValueChanged?.Invoke(editor, new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue));
        }
    }
}
