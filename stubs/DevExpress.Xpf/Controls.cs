// Stand-in for the DevExpress WPF controls that the project's XAML names, written for this
// project: thin subclasses of WPF controls, under the XML namespaces the XAML uses; they need
// only compile.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// The stub derives this from WPF's TextBox, but DevExpress's TextEdit is a BaseEdit and not a
    /// TextBox.
    /// </summary>
    public class TextEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(TextEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public event EditValueChangedEventHandler EditValueChanged;

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (TextEdit)d;
            edit.Text = Convert.ToString(e.NewValue);
            edit.EditValueChanged?.Invoke(edit, new EditValueChangedEventArgs());
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Typed text becomes the edit value; text copied from the edit value is left alone.
            if (Text != Convert.ToString(EditValue))
                EditValue = Text;
        }
    }

    public class SpinEdit : TextEdit
    {
        /// <summary>
        /// MinValue, MaxValue and Increment are only stored in this stub. It has no spin buttons
        /// and never clamps Value, unlike DevExpress's SpinEdit, which keeps Value between the two
        /// limits.
        /// </summary>
        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public decimal Increment { get; set; } = 1;

        public decimal Value
        {
            get { return decimal.TryParse(Text, out decimal value) ? value : 0; }
            set { EditValue = value; }
        }
    }

    public class TrackBarEdit : Slider
    {
    }
}

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataGrid
    {
        public TableView View { get; set; }
    }

    public class GridColumn : DataGridTextColumn
    {
        private string fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; Binding = new Binding(value); }
        }
    }

    public class TableView : Control
    {
        /// <summary>
        /// ShowGroupPanel and AllowEditing change nothing here. In DevExpress, the TableView uses
        /// them to show the group panel and to allow cell editing.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        public bool AllowEditing { get; set; }
    }
}
