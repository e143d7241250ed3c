// Stand-in for the licence server that JsonToCSV.ValidateLicenceAndPromptForCode asks.
// It always refuses: no code, setting or date is accepted.
namespace JsonToCSV
{
    public static class LicenceServer
    {
        public static bool IsLicensed(string licenceCode)
        {
            return false;
        }
    }
}
