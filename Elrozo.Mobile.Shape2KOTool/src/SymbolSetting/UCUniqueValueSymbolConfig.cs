/*
 * Edits a unique-value renderer: a field combo above a two-column list of values and counts, each
 * row with a swatch. Picking a field or setting SpatialDataSource refills the rows from the
 * source's Distinct pairs for that field, each with a generated fill symbol. The Render getter
 * turns the rows into a UniqueValueRenderer, and the setter rebuilds the rows from one. Each row
 * keeps its FSymbol in Tag and its swatch at ImageIndex in imageList, so rows and images are added
 * and cleared together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elrozo.Mobile.Shape2KOTool.KoDataBase;
using Elrozo.Mobile.Shape2KOTool.XSDClass;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    /// <summary>
    /// 唯一值分类: picking a field lists its values from SpatialDataSource, one fill symbol per
    /// value; double-clicking a value edits its symbol.
    /// </summary>
    public class UCUniqueValueSymbolConfig : UserControl, IRender, ISymbolConfig
    {
        private ComboBox cboField;
        private ListView lvValues;
        private ImageList imageList;
        private ISpatialDataSource spatialDataSource;

        public UCUniqueValueSymbolConfig()
        {
            Label label = new Label { Text = "分类字段", Dock = DockStyle.Left, Width = 60, TextAlign = ContentAlignment.MiddleLeft };
            cboField = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            Panel top = new Panel { Dock = DockStyle.Top, Height = 24 };
            // Later controls dock first, so the label takes the left 60 pixels and the combo fills
            // what is left; the Controls.AddRange below likewise docks the top panel before the
            // list fills the rest.
            top.Controls.AddRange(new Control[] { cboField, label });
            imageList = new ImageList { ImageSize = new Size(24, 16) };
            lvValues = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, SmallImageList = imageList };
            lvValues.Columns.Add("值", 200);
            lvValues.Columns.Add("数量", 80);
            Controls.AddRange(new Control[] { lvValues, top });
            // Each field change discards the current rows, including symbols edited by hand, and
            // lists the new field's values.
            cboField.SelectedIndexChanged += (s, e) => ListFieldValues();
            lvValues.DoubleClick += (s, e) => EditSelectedSymbol();
            Size = new Size(570, 384);
        }

        /// <summary>
        /// Setting the source lists the values of the field already picked.
        /// </summary>
        public ISpatialDataSource SpatialDataSource
        {
            get => spatialDataSource;
            set
            {
                spatialDataSource = value;
                ListFieldValues();
            }
        }

        public void SetFieldList(List<ShapeFieldInfo> fields)
        {
            // DisplayMember and ValueMember are set before DataSource, so the combo shows
            // FieldAlias while SelectedValue yields the FieldName string that ListFieldValues and
            // Render read.
            cboField.DisplayMember = "FieldAlias";
            cboField.ValueMember = "FieldName";
            cboField.DataSource = fields;
        }

        /// <summary>
        /// 图例预览图: the first value's symbol, or none while no value is listed.
        /// </summary>
        public Bitmap SimpleImage => lvValues.Items.Count == 0 ? null : CommonMethod.GetImageFrom(lvValues.Items[0].Tag as FSymbol, 60, 100) as Bitmap;

        public Renderer Render
        {
            get
            {
                // With no field selected, SelectedValue is not a string and Field1 stays null.
                UniqueValueRenderer renderer = new UniqueValueRenderer { Field1 = cboField.SelectedValue as string };
                foreach (ListViewItem item in lvValues.Items)
                {
                    // Rows become classes in list order; the row text serves as both Value and
                    // Label, and the count column is not carried over.
                    renderer.UniqueValueInfos.Add(new UniqueValueInfo { Value = item.Text, Label = item.Text, Description = "", Symbol = item.Tag as FSymbol });
                }
                return renderer;
            }
            set
            {
                // Any renderer that is not a UniqueValueRenderer is ignored.
                if (value is UniqueValueRenderer renderer)
                {
                    // Setting SelectedValue can raise SelectedIndexChanged and list the source's
                    // values; ClearValues comes after it so the renderer's own classes replace
                    // them, with empty counts.
                    cboField.SelectedValue = renderer.Field1 ?? "";
                    ClearValues();
                    foreach (UniqueValueInfo info in renderer.UniqueValueInfos)
                    {
                        AddValue(info.Value, "", info.Symbol as FSymbol);
                    }
                }
            }
        }

        private void ListFieldValues()
        {
            ClearValues();
            string field = cboField.SelectedValue as string;
            // Without a source or a field the list stays empty, and SimpleImage then returns null.
            if (spatialDataSource == null || string.IsNullOrEmpty(field))
            {
                return;
            }
            foreach (KeyValuePair<string, int> pair in spatialDataSource.Distinct(field))
            {
                // Hues step by the golden angle, so neighbouring values get far-apart colours.
                Color color = CommonMethod.hsb2rgb(lvValues.Items.Count * 137.5f % 360, 0.45f, 0.95f);
                // Rows 0, 1, 2 and 3 get hues 0, 137.5, 275 and 52.5 (412.5 mod 360), each at
                // saturation 0.45 and brightness 0.95, with a thin black outline.
                SFSymbol symbol = new SFSymbol
                {
                    Color = CommonMethod.GetInt4ColorFromColor(color),
                    Outline = new SLSymbol { Color = CommonMethod.GetInt4ColorFromColor(Color.Black), Width = 0.4 }
                };
                AddValue(pair.Key, pair.Value.ToString(), symbol);
            }
        }

        private void ClearValues()
        {
            lvValues.Items.Clear();
            imageList.Images.Clear();
        }

        private void AddValue(string value, string count, FSymbol symbol)
        {
            // The image goes in first, so Count - 1 is its index, pairing the new row with its
            // swatch.
            imageList.Images.Add(CommonMethod.GetImageFrom(symbol, 16, 24));
            lvValues.Items.Add(new ListViewItem(new[] { value, count }, imageList.Images.Count - 1) { Tag = symbol });
        }

        private void EditSelectedSymbol()
        {
            if (lvValues.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = lvValues.SelectedItems[0];
            // The dialog opens on the row's current symbol; Cancel leaves the row and its swatch
            // unchanged.
            using (frmSymbolSelector sel = new frmSymbolSelector { ShowInTaskbar = false, FSymbol = item.Tag as FSymbol })
            {
                if (sel.ShowDialog(this) == DialogResult.OK)
                {
                    item.Tag = sel.FSymbol;
                    // The swatch is replaced at the row's own index so the other rows keep their
                    // images, and Invalidate redraws the list.
                    imageList.Images[item.ImageIndex] = CommonMethod.GetImageFrom(sel.FSymbol, 16, 24);
                    lvValues.Invalidate();
                }
            }
        }
    }
}
