/*
 * Loads bitmaps by name from the assembly's JsonToCSV.Properties.Resources resource set through
 * one shared ResourceManager; a name that is not found gives null.
 */
using System.Drawing;
using System.Resources;

namespace JsonToCSV.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("JsonToCSV.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap cog
        {
            get { return (Bitmap)resourceManager.GetObject("cog"); }
        }

        internal static Bitmap timer1
        {
            get { return (Bitmap)resourceManager.GetObject("timer1"); }
        }
    }
}
