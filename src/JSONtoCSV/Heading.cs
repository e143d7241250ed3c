/*
 * Pairs a heading's display text with its original name, which serves as its key; formatting a
 * Heading as text yields the display text.
 */
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace JsonToCSV
{
    public class Heading
    {
        public string DisplayName = string.Empty;
        public string OriginalNameAlsoUsedForKey = string.Empty;
        public override string ToString()
        {
            // Returns empty rather than null if DisplayName was never assigned.
            return this.DisplayName;
        }

    }
}
