/*
 * Builds the rename dialog and the row layout that both dialogs share. Form2 fills its prefix and
 * start number from SurfaceRenamer's static fields and writes them back only from the accept
 * button's Click handler. addRows stacks each label and control pair in 30-pixel rows, puts 确定 and
 * 取消 on the next row and sizes the form to fit.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Tool5
{
    /// <summary>
    /// The dialog of RenameSurfaces: the name prefix and the start number.
    /// </summary>
    public class Form2 : Form
    {
        private TextBox textPreFix = new TextBox { Text = SurfaceRenamer.preFixName };
        private NumericUpDown numericStart = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Value = SurfaceRenamer.startIndex };

        public Form2()
        {
            Text = "重命名曲面";
            addRows(this, "前缀", textPreFix, "起始编号", numericStart).Click += (sender, e) =>
            {
                SurfaceRenamer.preFixName = textPreFix.Text;
                SurfaceRenamer.startIndex = (int)numericStart.Value;
            };
        }

        /// <summary>
        /// Lays out one labelled control a row, then 确定 (AcceptButton, returned) and 取消 (CancelButton).
        /// </summary>
        internal static Button addRows(Form oForm, params object[] oLabelsAndControls)
        {
            int top = 10;
            // Arguments must alternate label text and Control, because element i + 1 is cast to
            // the control of each pair.
            for (int i = 0; i < oLabelsAndControls.Length; i += 2, top += 30)
            {
                oForm.Controls.Add(new Label { Text = (string)oLabelsAndControls[i], Bounds = new Rectangle(10, top + 3, 70, 23) });
                ((Control)oLabelsAndControls[i + 1]).Bounds = new Rectangle(80, top, 180, 23);
                oForm.Controls.Add((Control)oLabelsAndControls[i + 1]);
            }
            // With Form2's two pairs, top ends at 70, so the buttons span 70 to 97 and the client
            // height becomes 110.
            oForm.AcceptButton = new Button { Text = "确定", DialogResult = DialogResult.OK, Bounds = new Rectangle(80, top, 85, 27) };
            oForm.CancelButton = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(175, top, 85, 27) };
            // Setting AcceptButton and CancelButton only designates the buttons, so they must also
            // be added to Controls to appear.
            oForm.Controls.AddRange(new[] { (Button)oForm.AcceptButton, (Button)oForm.CancelButton });
            oForm.ClientSize = new Size(270, top + 40);
            oForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            return (Button)oForm.AcceptButton;
        }
    }
}
