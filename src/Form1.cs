/*
 * Lets the user pick the TIN surface to paste from, a name prefix and a start number, and trades
 * them with SubSurfaceCommands through its static fields. The fields fill the controls when the
 * form is built, and the accept button's handler writes the edited values back. The next dialog
 * therefore opens on the last accepted choices, while cancelling changes nothing.
 */
using System.Windows.Forms;

using Autodesk.Civil.DatabaseServices;

namespace Tool5
{
    /// <summary>
    /// The dialog of CreateSubSurfaces: the surface to paste from, the name prefix and the start number.
    /// </summary>
    public class Form1 : Form
    {
        private ComboBox comboSurfaces = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private TextBox textPreFix = new TextBox { Text = SubSurfaceCommands.preFixName };
        private NumericUpDown numericStart = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Value = SubSurfaceCommands.startIndex };

        public Form1()
        {
            Text = "创建子曲面";
            foreach (TinSurface oTinSurface in SubSurfaceCommands.oTinSurfaces)
            {
                comboSurfaces.Items.Add(oTinSurface.Name);
            }
            int index = SubSurfaceCommands.selectedIndex;
            // A stored index outside the list, such as 3 when only two TIN surfaces are listed,
            // falls back to the first entry.
            comboSurfaces.SelectedIndex = index >= 0 && index < comboSurfaces.Items.Count ? index : 0;
            Form2.addRows(this, "曲面", comboSurfaces, "前缀", textPreFix, "起始编号", numericStart).Click += (sender, e) =>
            {
                SubSurfaceCommands.selectedIndex = comboSurfaces.SelectedIndex;
                SubSurfaceCommands.curTinSurface = SubSurfaceCommands.oTinSurfaces[comboSurfaces.SelectedIndex];
                SubSurfaceCommands.preFixName = textPreFix.Text;
                SubSurfaceCommands.startIndex = (int)numericStart.Value;
            };
        }
    }
}
