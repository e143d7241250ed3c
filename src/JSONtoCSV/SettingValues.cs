/*
 * Holds the converter's options as public fields with their defaults, together with the nested
 * filter types. Callers read the fields directly; only OutputPath also has accessor methods.
 */
using System;
using System.Collections.Generic;

public class SettingValues
{
    public enum ChunkingTypeEnum { All, OneLineAtATime, ChunkingSize }
    /// <summary>
    /// SeparateColumns is an alias of Across (both are 0), so the enum has two distinct values, and
    /// Shared is the only one the converter treats specially.
    /// </summary>
    public enum ConcatenatedColumnNestingTypeEnum { Across = 0, Shared = 1, SeparateColumns = Across }

    /// <summary>
    /// HeadingName is matched as a substring of a column's DisplayName; only the first filter's
    /// Include decides whether matches are kept or dropped.
    /// </summary>
    public class ColumnHeadingFilter
    {
        public string HeadingName;
        public bool Include;
        public ColumnHeadingFilter() { }
        public ColumnHeadingFilter(string headingName, bool include)
        {
            HeadingName = headingName;
            Include = include;
        }
    }

    /// <summary>
    /// Matches a row whose cell under HeadingName equals ValueName exactly; as with heading
    /// filters, only the first filter's Include is used.
    /// </summary>
    public class ColumnValueFilter
    {
        public string HeadingName;
        public string ValueName;
        public bool Include;
        public ColumnValueFilter() { }
        public ColumnValueFilter(string headingName, string valueName, bool include)
        {
            HeadingName = headingName;
            ValueName = valueName;
            Include = include;
        }
    }

    public class FilterValues
    {
        public List<ColumnHeadingFilter> ColumnHeadings = new List<ColumnHeadingFilter>();
        public List<ColumnValueFilter> ColumnValues = new List<ColumnValueFilter>();
    }

    //conversion
    public string Delimeter = ",";
    public string Extension = ".csv";
    public bool PlaceQuotesAroundEachField = false;
    public bool WriteUTF8ByteOrderMarkAtTopOfFile = false;
    public bool OpenFileInSpreadsheet = false;
    public bool SmartOrdering = false;
    public bool ConvertEpochDates = false;
    public bool RepeatHeaderForNestedData = false;
    public bool AlsoConvertEmbeddedJSONValues = false;
    /// <summary>
    /// When true, this overrides ChunkingType, and every non-blank line is converted on its own.
    /// </summary>
    public bool OneLineAtATime = false;
    public bool Optimised = false;
    public bool CacheValues = false;
    /// <summary>
    /// The value 3 turns on copying held dictionary values down nested rows, as
    /// RepeatHeaderForNestedData does.
    /// </summary>
    public int NestedDataType = 0;
    public List<string> ConcatenatedColumns = new List<string>();
    /// <summary>
    /// Joins values that land in the same cell of one row.
    /// </summary>
    public string ConcatenatedColumnsDelimiter = ", ";
    public string ConcatenatedColumnsKeySeparator = ":";
    public ConcatenatedColumnNestingTypeEnum ConcatenatedNestingType = ConcatenatedColumnNestingTypeEnum.Across;
    public List<string> IDsOnrows = new List<string>();
    public List<int> LevelNumbersToAlwaysShowKeyValuesOnRows = new List<int>();
    public string columnValueSuffixForNonKeyValue = "value";
    public ChunkingTypeEnum ChunkingType = ChunkingTypeEnum.All;
    /// <summary>
    /// Given in megabytes and used only with ChunkingSize.
    /// </summary>
    public int MinimumMBForChunking = 10000;
    public FilterValues Filters = new FilterValues();

    //output file
    public string OutputPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    public int CSVFilenameType = 0; //0 system generated, 1 specified
    public string SpecifiedFilename = string.Empty;
    /// <summary>
    /// Append takes effect only when CSVFilenameType is 1 and the file already exists.
    /// </summary>
    public int SpecifiedFilenameOverwriteMode = 0; //0 overwrite, 1 append
    public bool RemoveAnyDuplicatedRowsWhenAppending = false;

    //URLs
    public string LastUsedURLList = string.Empty;
    public bool StopProcessingOnError = false;
    public bool URLTimerEnabled = false;
    public int URLTimeTimeType = 0; //seconds, minutes, hours, days
    public int URLTimeValue = 1;
    public bool MultipleURLMerge = false;
    public bool MultipleURLRemoveDuplicates = false;
    public string CredentialsUsername = string.Empty;
    public string CredentialsPassword = string.Empty;
    public bool IncludeURLInAColumn = false;
    public int SecondsBetweenURLRequests = 1;
    public List<string> Proxies = new List<string>();

    //validator
    public string ValidatorString = "{.*?}";
    public bool ValidatorStopAtFirstError = false;
    public bool ValidatorOneLineAtATime = false;

    /// <summary>
    /// True whenever a URL list is stored; setting LastUsedURLList to the empty string turns it
    /// off.
    /// </summary>
    public bool RememberURLs
    {
        get { return LastUsedURLList != string.Empty; }
    }

    public string GetOutputPath()
    {
        return OutputPath;
    }

    public void SetOutputPath(string path)
    {
        OutputPath = path;
    }
}
