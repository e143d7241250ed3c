/*
 * An empty Form subclass that adds nothing to Form.
 */
using System.Windows.Forms;

namespace JsonToCSV
{
    public class BaseFormModal : Form
    {
    }
}
