// Stand-in for GoogleSheetsToUnity, which reads Google Sheets (a service): a loaded sheet is a set of
// cells found by their name, such as "B1".
using System.Collections.Generic;

namespace GoogleSheetsToUnity
{
    public class GSTU_Cell
    {
        public GSTU_Cell(string value) { this.value = value; }
        public string value;
    }

    public class GstuSpreadSheet
    {
        public Dictionary<string, GSTU_Cell> Cells { get; } = new Dictionary<string, GSTU_Cell>();
        public GSTU_Cell this[string cellName] => Cells[cellName];
    }
}
