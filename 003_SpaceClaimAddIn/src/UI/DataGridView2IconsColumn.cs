/*
 * Read-only column whose cell template is a DataGridView2IconsCell, so every cell it creates can
 * show two icons.
 */
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
    public class DataGridView2IconsColumn : DataGridViewColumn
    {
        public DataGridView2IconsColumn()
            : base(new DataGridView2IconsCell())
        {
            this.ReadOnly = true;
        }

        public override object Clone()
        {
            return base.Clone();
        }
    }
}
