using System.Data;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;


namespace xamDataGridWithCombo
{
    /// <summary>
    /// Gives the last item of the combo's underlying table the hyperlink template; in these combos
    /// that item is the "New Attribute" row appended on first open.
    /// </summary>
    public class TemplateSelector : DataTemplateSelector
    {
        /// <summary>  
        ///template for items in combobox  
        /// </summary>  
        public DataTemplate DefaultDataTemplate
        {
            get; set;
        }
        /// <summary>  
        ///template for last  item in combobox  
        /// </summary>  
        public DataTemplate HyperLinkDataTemplate
        {
            //datatemplate for the [ new attribute] 
            get; set;
        }
        /// <summary>
        /// Used  to set template based on a condition.
        /// </summary>
        public override System.Windows.DataTemplate  SelectTemplate(object item, DependencyObject container)
        {
            //get a refernce to the combo
            var xamCombo = Infragistics.Windows.Utilities.GetAncestorFromType(container, typeof(XamComboEditor), true) as XamComboEditor;

            //get a reference to the items from combobox
            var comboitemSource = xamCombo.ItemsProvider.ItemsSource as DataView;

            //check if the current item is to be set with hyperlink template or not
            if ((item as System.Data.DataRowView).Row.ItemArray[1] == comboitemSource.Table.Rows[comboitemSource.Table.Rows.Count - 1].ItemArray[1])
            {
                // Column 1 is Label. The test uses == on object, which compares references, and
                // Table.Rows ignores the view's sort and filter, so only the last row added
                // matches.
                return HyperLinkDataTemplate;
            }
            else
                return DefaultDataTemplate;
        }
    }
}
