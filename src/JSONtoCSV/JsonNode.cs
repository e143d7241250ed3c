/*
 * Builds an in-memory tree from loosely formatted JSON text, or from CSV rows whose headers join
 * nested keys with "__", and derives column paths and row positions from that tree. The string
 * constructor repairs common malformations and then tries the parser on several bracket-wrapped
 * variants. LoadJSON classifies each value, and AddChildren recursively creates one child node per
 * dictionary entry, pair value or list element. Paths, row heights and row offsets are computed
 * lazily per node and cached. Tree-wide lookups keyed by (depth, path) are cached in dictionaries
 * held on the root node, so those members give correct answers only once the whole tree has been
 * loaded.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

/// <summary>
/// Each node wraps one parsed value: a dictionary, a key/value pair whose single child is its
/// value, a list or array, or a primitive leaf. Nodes are built top-down, so a node's parent link,
/// and with it RootNode, is in place before its own children are created.
/// </summary>
[DebuggerDisplay("{KeyValueKey} {PrimitiveValue} [{TypeOfStructure}] depth={DepthFromRoot} path={Path} height={MatrixHeight} children={Children.Count}")]
public class JsonNode
{
    /// <summary>
    /// Set only by the string constructor; LoadJSON and AddChildren read the root's copy through
    /// RootNode.
    /// </summary>
    private bool alsoConvertEmbeddedJSON = false;
    /// <summary>
    /// Null until LoadJSON runs; IsKeyValuePair reads .Value and so throws
    /// InvalidOperationException if asked earlier.
    /// </summary>
    private bool? m_isKeyValuePair = null;
    string baseOutputDirectory;
    private int nodeID = 0;
    private bool m_isPrimitive = false;
    private bool? isEmbeddedJSON = null;
    /// <summary>
    /// Lazy caches for MatrixHeight and MatrixLineIndex; null means not yet computed.
    /// </summary>
    private int? matrixHeight = null;
    private int? matrixIndex = null;
    /// <summary>
    /// Counted on the root node for every primitive node loaded.
    /// </summary>
    private long processedPrimativesSoFar = 0;

    private List<JsonNode> children = null;
    Action<int, string> statusDelegate = null;
    /// <summary>
    /// Root-held time of the last status callback, used to limit callbacks to one per five seconds.
    /// </summary>
    DateTime lastStatusUpdate = DateTime.MinValue;
    private string m_dataConvertedKey = null;
    private string m_ID = null;
    private object m_dataConverted = null;
    private bool dataConvertedRead = false;
    /// <summary>
    /// Raw parsed value, kept only when settings.CacheValues is true; GetJSON, DataConverted and
    /// Edit depend on it.
    /// </summary>
    private dynamic data = null;
    private long allChildrenCount = 0;
    private bool epochToReadableDates = false;
    public bool RedundantBaseNode = false;
    public JsonNode parent;
    SettingValues settings = null;
    /// <summary>
    /// Error from the attempts made before the loose-validation variants are tried.
    /// </summary>
    private ConversionError firstException = null;
    private string path = null;
    private List<JsonNode> allChildren = null;
    private object m_PrivativeValue;
    private List<JsonNode> directPrimitiveChildrenOfDictionary = null;
    private List<JsonNode> allPrimitiveChildren = null;
    /// <summary>
    /// Root-held cache of GetNodesByDepthFromRoot results keyed by (depth, path); lookups always go
    /// through RootNode, so these dictionaries stay empty on other nodes.
    /// </summary>
    Dictionary<Tuple<int, string>, List<JsonNode>> nodesByDepthFromRoot = new Dictionary<Tuple<int, string>, List<JsonNode>>();
    /// <summary>
    /// Root-held cache of header-key paths per depth, filled by
    /// GetPathsWhereKeysShouldRemainInHeaderFromRoot.
    /// </summary>
    Dictionary<int, List<string>> pathsWhereKeysShouldRemainInHeaderFromRoot = new Dictionary<int, List<string>>();
    private int? m_depthFromRoot = null;
    private JsonNode rootNode = null;
    private bool? enoughMatchingKeysAtSameLevel = null;
    public Dictionary<int, List<String>> keysAtLevelCache = new Dictionary<int, List<String>>();
    private List<Tuple<int, string>> primitiveChildKeys = null;
    /// <summary>
    /// Position among the parent's children, assigned by the parent's AddChildren after all
    /// siblings exist.
    /// </summary>
    private int indexOfEnumerable = 0;
    private int m_totalEnumberableItems;
    /// <summary>
    /// A separate loaded flag is needed because null is a valid cached result for
    /// FirstAncestorWithValue.
    /// </summary>
    private bool firstAncestorWithValueLoaded = false;
    private JsonNode firstAncestorWithValue = null;
    private List<JsonNode> ancestors = null;
    public enum TypeOfItem { Dictionary, Object, ArrayList, Other }
    /// <summary>
    /// Assigned in LoadJSON before AddChildren runs; TypeOfStructure throws while this is null.
    /// </summary>
    private TypeOfItem? typeOfStructure = null;
    private bool? expandedEnumerableItem = null;
    /// <summary>
    /// Root-held caches for ExpandedItemAnywhere, AnyPrimitivesComprehensive and the two node
    /// queries below, each keyed by (depth, path).
    /// </summary>
    Dictionary<Tuple<int, string>, bool> expandedItems = new Dictionary<Tuple<int, string>, bool>();
    Dictionary<Tuple<int, string>, bool> anyPrimitives = new Dictionary<Tuple<int, string>, bool>();
    Dictionary<Tuple<int, string>, List<JsonNode>> nodesByDepthFromRootComprehensive = new Dictionary<Tuple<int, string>, List<JsonNode>>();
    Dictionary<Tuple<int, string>, List<JsonNode>> nodesByDepthFromRootSimple = new Dictionary<Tuple<int, string>, List<JsonNode>>();
    private static Type keyValuePairType = typeof(KeyValuePair<,>);
    /// <summary>
    /// These Type objects are compared in LoadJSON to decide primitiveness: DateTime, string, the
    /// 16-, 32- and 64-bit integers, decimal, float, double and bool.
    /// </summary>
    public static object dateType = typeof(DateTime);
    public static object stringType = typeof(string);
    public static object intType = typeof(System.Int32);
    public static object decimalType = typeof(System.Decimal);
    public static object floatType = typeof(float);
    public static object doubleType = typeof(double);
    public static object boolType = typeof(System.Boolean);
    public static object bigintType = typeof(System.Int64);
    public static object intsmallType = typeof(System.Int16);
    private bool? idStyleDictionary = null;
    private static Type dictionaryType = typeof(Dictionary<,>);
    /// <summary>
    /// arrayListType and objectType separate ArrayList values from object[] values when
    /// typeOfStructure is set.
    /// </summary>
    public static Type arrayListType = typeof(System.Collections.ArrayList);
    public static Type objectType = typeof(System.Object[]);
    private bool? keyValuePairWrittenOnRows = null;
    private bool NoPrefix = false;
    private bool? concatenatedValue = null;

    /// <summary>
    /// Carries the parser's message back from ParseJSON as a return value instead of a thrown
    /// exception, so the constructor can test each retry with "is ConversionError".
    /// </summary>
    public class ConversionError
    {
        public string Error;
        public int Offset;
        public string Snippet;
    }

    /// <summary>
    /// Thrown by the string constructor once every parse attempt has failed, with the last
    /// attempt's error attached.
    /// </summary>
    public class ConversionException : Exception
    {
        public ConversionError ConversionErrorDetail;

        public ConversionException() : base("Conversion Error")
        {
        }
    }

    /// <summary>
    /// Reads a delimited file into rows of strings and hands them to the list overload. The header
    /// row fixes the field count: every later row contributes exactly that many fields, so extra
    /// trailing fields are dropped. A shorter row makes fields[i] throw, which is rethrown with the
    /// original message and stack text.
    /// </summary>
    public static JsonNode CSVToJSON(string path, SettingValues settings)
    {
        List<List<string>> csvLines = new List<List<string>>();
        using (TextFieldParser csvTextParser = new TextFieldParser(path))
        {
            // TextFieldParser splits each line on the configured delimiter and, when quoting is
            // enabled, honours quoted fields.
            csvTextParser.SetDelimiters(new string[] { settings.Delimeter });
            csvTextParser.HasFieldsEnclosedInQuotes = settings.PlaceQuotesAroundEachField;

            // The first record is the header; on an empty file ReadFields returns null and Count()
            // throws.
            string[] fields = csvTextParser.ReadFields();
            int fieldCount = fields.Count();

            csvLines.Add(fields.ToList());

            while (!csvTextParser.EndOfData)
            {
                //Read current line fields, pointer moves to the next line.
                fields = csvTextParser.ReadFields();
                
                List<string> valid = new List<string>();
                for(int i=0; i<fieldCount; i++)
                {
                    try
                    {
                        valid.Add(fields[i]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Could not read offline spreadsheet " + e.Message + e.StackTrace);
                    }
                }
                csvLines.Add(valid);

            }
        }


        return JsonNode.CSVToJSON(csvLines, settings);
    }

    /// <summary>
    /// Rebuilds nested JSON from flattened CSV rows. Each header is split on "__" into a key path,
    /// each non-empty cell is stored at that path, and a path whose leaf is already filled starts a
    /// new array element, so repeated records become list items. The result is wrapped as {"":
    /// json} and loaded like deserializer output.
    /// </summary>
    public static JsonNode CSVToJSON(List<List<string>> csvLines, SettingValues settings)
    {
        // Caching is forced so each node keeps its raw value; this also changes the passed-in
        // settings object for later use.
        settings.CacheValues = true;
        List<string> header = csvLines[0];
        dynamic json = new Dictionary<string, object>();

        foreach (List<string> line in csvLines.Skip(1))
        {
            int ii = 0;
            foreach (string cell in line)
            {
                // Empty cells are skipped entirely, so no key is created for them.
                if (cell != string.Empty)
                {
                    string text = header[ii];
                    bool tempArray = false;
                    // This one header is always treated as an array column, with or without its
                    // trailing marker.
                    if (text == "credential__claim__achievement__certification__tags__-" || text == "credential__claim__achievement__certification__tags__")
                    {
                        tempArray = true;
                        text = "credential__claim__achievement__certification__tags";
                    }
                    // A trailing "__-" marks an array column: the marker is removed and the cell
                    // is stored as a one-element object[]. For example, header "tags__-" with cell
                    // "x" stores {"tags": ["x"]}.
                    if (text.EndsWith("__-"))
                    {
                        text = text.Replace("__-", string.Empty);
                        tempArray = true;
                    }
                    // Example: header "a__b__c" gives the key path [a, b, c].
                    List<string> subNodeNames = (text.Split(new string[] { "__" }, StringSplitOptions.None)).ToList();
                    dynamic x = json;
                    int loopsBeforeError = 0;
                    bool created = false;
                    int i = 0;
                    string subNodeName = null;
                    while (!created)
                    {
                        // Once the current node has become an array, descend into its last
                        // element, which is the record currently being filled.
                        while (x.GetType() == typeof(object[]))
                        {
                            x = x[x.Length - 1];
                            if (loopsBeforeError == 100) throw new Exception("Too many arrays");
                        }
                        subNodeName = subNodeNames[i];

                        // The leaf name is not present yet, so x is the object that will receive
                        // the cell.
                        if (!x.ContainsKey(subNodeName) && i == subNodeNames.Count - 1)
                        {
                            created = true;
                        }
                        else if (x.ContainsKey(subNodeName) && i == subNodeNames.Count - 1)
                        {
                            // The leaf already exists, so this cell belongs to a new record. The
                            // loop walks the path from the top, with the inserted "" standing for
                            // the root. At the first level that passes the emptiness check, it
                            // turns the value there into an array (or appends to an existing one)
                            // holding a new empty dictionary, then resumes creating the remaining
                            // names inside it. With header "a__b" and cells "x" then "y" from two
                            // rows without empty cells, the top becomes [{a:{b:x}}, {a:{b:y}}].
                            string subPath = string.Empty;

                            subNodeNames.Insert(0, "");
                            int level = 0;
                            dynamic owner = json; //the object that holds subNodeNames[level]
                            foreach (string subNodeName2 in subNodeNames)
                            {
                                if (subPath != string.Empty)
                                {
                                    subPath = subPath + "__";
                                }
                                subPath = subPath + subNodeName2;
                                bool pathIsNull = (from h in header.Select(h => line[header.IndexOf(h)]).Where(h => h.StartsWith(subPath)) select h).Any(nn => nn == null || nn == "");


                                if (!pathIsNull)
                                {
                                    dynamic selectedValue = null;
                                    // Level 0 is the top value itself; deeper levels are read
                                    // through owner, the object holding that name.
                                    if (level == 0) selectedValue = json; else selectedValue = owner[subNodeNames[level]];
                                    if (selectedValue.GetType() == typeof(object[]))
                                    {
                                        var tempList = new List<object>(selectedValue);
                                        tempList.Add(new Dictionary<string, object>());
                                        // Arrays are rebuilt rather than resized, so the new array
                                        // must be written back to json or into the owner.
                                        if (level == 0) json = tempList.ToArray();
                                        else owner[subNodeNames[level]] = tempList.ToArray();
                                    }
                                    else
                                    {
                                        if (level == 0) json = new object[] { selectedValue, new Dictionary<string, object>() };
                                        else owner[subNodeNames[level]] = new object[] { selectedValue, new Dictionary<string, object>() };
                                    }
                                    if (level == 0) x = json[json.Length - 1];
                                    else x = owner[subNodeNames[level]][owner[subNodeNames[level]].Length - 1];
                                    i = level + 1; //go on from the new element, creating the names below it
                                    created = i == subNodeNames.Count;
                                    break;
                                }
                                // Move owner one level down, stepping into the last element of any
                                // arrays so that it tracks the current record.
                                if (level > 0) owner = owner[subNodeNames[level]];
                                while (owner.GetType() == typeof(object[])) owner = owner[owner.Length - 1];
                                level++;
                            }
                        }
                        else
                        {
                            // Intermediate names are created as empty dictionaries on first use
                            // and then descended into.
                            if (!x.ContainsKey(subNodeName) && i < subNodeNames.Count)
                            {
                                x.Add(subNodeName, new Dictionary<string, object>());
                            }
                            x = x[subNodeName];
                            i = i + 1;
                        }

                    }
                    if (tempArray)
                    {
                        x.Add(subNodeName, new object[] { cell });
                    }
                    else
                    {
                        x.Add(subNodeName, cell);
                    }
                }
                ii++;
            }
        }
        //simulate json transform so that it resembles what the normal caller would give us
        Dictionary<string, object> root = new Dictionary<string, object>();
        root.Add("", json);

        // A null parent makes this the root; unlike the string constructor, this path does not
        // call MarkRedundantBaseNodes.
        JsonNode rootNode = new JsonNode(settings, new DynamicJsonObject(root), null);
        return rootNode;
    }

    /// <summary>
    /// Matches any KeyValuePair&lt;,&gt; by its generic type name, whatever the type arguments;
    /// null gives false.
    /// </summary>
    public static bool IsObjectKeyValuePair(object o)
    {
        return (o != null && o.GetType().Name == "KeyValuePair`2");
    }

    /// <summary>
    /// First strips double-quoted literals so that brackets inside strings are ignored. It then
    /// counts each bracket kind up and down with checked unsigned arithmetic. A closer seen before
    /// its opener takes a counter below zero, the checked subtraction throws, and the method
    /// returns false, so ")(" is rejected even though the totals match. All three counters must end
    /// at zero.
    /// </summary>
    public static bool CheckForBalancedBracketing(string IncomingString)
    { //This function checks the amount of '{','}','[',']' to be sure of
        string noStrings = @"""[^""]*""";//it equals in number to start off with.
        try
        {
            Regex regex = new Regex(noStrings);
            IncomingString = regex.Replace(IncomingString, "");
        }
        catch (TimeoutException) { }
        UInt32 round = 0u; //count the '('        
        UInt32 squiggly = 0u; //count the '{'
        UInt32 edge = 0u; //count the '['
        try
        {
            for (int i = 0; i < IncomingString.Length; i = (checked(i + 1)))
            {
                char tempchar = IncomingString[i];

                switch (tempchar)
                {
                    case '(':
                        round = (checked(round + 1u));
                        break;
                    case ')':
                        round = (checked(round - 1u));
                        break;
                    case '{':
                        squiggly = (checked(squiggly + 1u));
                        break;
                    case '}':
                        squiggly = (checked(squiggly - 1u));
                        break;
                    case '[':
                        edge = (checked(edge + 1u));
                        break;
                    case ']':
                        edge = (checked(edge - 1u));
                        break;

                } // End of switch statement.

            }// end of the for loop
        }
        catch (Exception) { return false; }

        if (round == 0u && squiggly == 0u && edge == 0u)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Throws InvalidOperationException if read before LoadJSON has set m_isKeyValuePair.
    /// </summary>
    public bool IsKeyValuePair
    {
        get { return m_isKeyValuePair.Value; }
    }
    /// <summary>
    /// Compares the first two bytes with the gzip signature; files of two bytes or fewer count as
    /// not gzip. The file is opened read-only, and opening it throws if it is missing.
    /// </summary>
    public static bool IsGZipHeader(string path)
    {
        var isGzip = false;
        using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        {
            if (fs.Length > 2) // GZIP have 3 bytes identifier
            {
                var i1 = fs.ReadByte();
                var i2 = fs.ReadByte();

                isGzip = (i1 == 0x1F && i2 == 0x8B);
            }
            fs.Close();
        }
        return isGzip;
    }
    /// <summary>
    /// Same test as IsGZipHeader, but against the two-byte ZIP signature.
    /// </summary>
    public static bool IsPKZipHeader(string path)
    {
        var ispk = false;
        using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        {
            if (fs.Length > 2)
            {
                var i1 = fs.ReadByte();
                var i2 = fs.ReadByte();

                ispk = (i1 == 0x50 && i2 == 0x4B);
            }
            fs.Close();
        }
        return ispk;

    }
    /// <summary>
    /// Extracts only the first entry, next to the archive, as "&lt;name&gt;_extracted1.tmp" and
    /// returns that path; for example C:\data\in.zip gives C:\data\in_extracted1.tmp. Later entries
    /// are skipped, and an archive with no entries returns an empty string. The extracted file's
    /// write time is set to the current time.
    /// </summary>
    public static string UnzipFile(string filename)
    {
        using (ZipStorer zip = ZipStorer.Open(filename, System.IO.FileAccess.Read))
        {
            List<ZipStorer.ZipFileEntry> dir = zip.ReadCentralDir();
            int filesCount = 0;
            string oneOfTheFilePaths = string.Empty;
            foreach (ZipStorer.ZipFileEntry entry in dir)
            {
                filesCount++;
                if (filesCount == 1)
                {
                    oneOfTheFilePaths = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filename), System.IO.Path.GetFileNameWithoutExtension(filename)) + "_extracted" + filesCount + ".tmp";
                    zip.ExtractFile(entry, oneOfTheFilePaths);
                    System.IO.File.SetLastWriteTimeUtc(oneOfTheFilePaths, DateTime.UtcNow);
                }
            }
            zip.Close();
            return oneOfTheFilePaths;
        }
    }
    /// <summary>
    /// Decompresses the whole gzip file into one string; the reader detects the encoding from a
    /// byte-order mark when one is present.
    /// </summary>
    public static string GzipUnzip(string path)
    {
        using (System.IO.FileStream zipfile = new System.IO.FileStream(path, System.IO.FileMode.Open))
        {
            zipfile.Seek(0, System.IO.SeekOrigin.Begin);
            System.IO.Compression.GZipStream mfs = new System.IO.Compression.GZipStream(zipfile, System.IO.Compression.CompressionMode.Decompress);
            System.IO.StreamReader sr = new System.IO.StreamReader(mfs, true);
            string fileContents = sr.ReadToEnd();
            sr.Close();
            return fileContents;
        }
    }
    /// <summary>
    /// Tests text by building a full throwaway tree with this node's settings; any exception from
    /// repair, parsing or loading counts as invalid. Text with neither '[' nor '{', or that trims
    /// to exactly "{}", is rejected without parsing.
    /// </summary>
    public bool IsValidJSON(string jsonToTest, bool looseValidation, bool extremelyStrictValidation)
    {
        try
        {
            if (!jsonToTest.Contains("[") && !jsonToTest.Contains("{")) return false;
            if (jsonToTest.Trim() == "{}") return false;
            new JsonNode(settings, jsonToTest, epochToReadableDates, looseValidation, true, alsoConvertEmbeddedJSON, extremelyStrictValidation, null);
        }
        catch
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Throws InvalidOperationException before LoadJSON has set isEmbeddedJSON.
    /// </summary>
    public bool IsEmbeddedJSON
    {
        get { return isEmbeddedJSON.Value; }
    }
    public bool IsPrimitive
    {
        get { return m_isPrimitive; }
    }
    public object PrimitiveValue
    {
        get { return m_PrivativeValue; }
    }
    /// <summary>
    /// Guesses the unit from the magnitude. Values inside the seconds range DateTimeOffset accepts
    /// (years 1 to 9999) are read as seconds. Larger values inside the matching millisecond range
    /// are read as milliseconds. Anything else is divided by 1000 and read as milliseconds. So
    /// 1500000000 is read as seconds, 1500000000000 as milliseconds and 1500000000000000 as
    /// microseconds. The returned clock value is UTC, and a value outside every range still throws.
    /// </summary>
    public DateTime FromUnixTime(long unixTime)
    {
        if (unixTime >= -62135596800 && unixTime <= 253402300799)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).DateTime;
        }
        else if (unixTime >= -62135596800000 && unixTime <= 253402300799999)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTime).DateTime;
        }
        else
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTime / 1000).DateTime;
        }
    }

    /// <summary>
    /// Decides from the enclosing key whether a primitive holds an epoch date. It uses the parent's
    /// key, or else the grandparent's key, as for the elements of a list stored under a key. The
    /// key is lowercased and must equal "ts" or contain one of the listed date-like substrings.
    /// </summary>
    public bool ProbablyDateValue()
    {
        string keyValue;
        if (parent.IsKeyValuePair) keyValue = parent.KeyValueKey.ToLower();
        else if (parent.parent != null && parent.parent.IsKeyValuePair) keyValue = parent.parent.KeyValueKey.ToLower();
        else return false;
        if (keyValue == "ts" || keyValue.Contains("date") || keyValue.Contains("state_changed_at") || keyValue.Contains("deadline") || keyValue.Contains("created") || keyValue.Contains("recorded") || keyValue.Contains("time")) return true;
        else return false;
    }
    /// <summary>
    /// The number of output rows this node spans. A collection starts at 1, adds the height of each
    /// child that extends downwards, then subtracts the starting 1, so those children stack; the
    /// result is then raised to at least the tallest child. For an array of three one-row items
    /// that extend downwards: 1+1+1+1-1 = 3. For a dictionary of two one-row pairs that do not
    /// extend downwards: 1-1 = 0, raised to 1.
    /// </summary>
    public int MatrixHeight
    {
        get
        {
            if (matrixHeight == null)
            {
                matrixHeight = 1;

                if (SomeTypeOfCollection && Children.Count > 0)
                {
                    foreach (var c in Children)
                    {
                        if (c.EnumerableThatExtendsDownwards)
                        {
                            matrixHeight += c.MatrixHeight;
                        }
                    }
                    matrixHeight -= 1;
                }

                int tall = 0;

                if (Children.Count > 0)
                {
                    tall = Children.Max(n => n.MatrixHeight);
                }

                if (tall > matrixHeight) matrixHeight = tall;

            }

            return matrixHeight.Value;
        }

    }

    /// <summary>
    /// The row offset of this node, counted from the root. A downward-extending node starts below
    /// its nearest earlier sibling that also extends downwards, at that sibling's index plus its
    /// height. The first such node, and any node that does not extend downwards, shares the
    /// parent's row. Example: in an array at row 0 whose items have heights 2, 1 and 3, the items
    /// start at rows 0, 2 and 3.
    /// </summary>
    public int MatrixLineIndex
    {
        get
        {
            if (matrixIndex == null)
            {
                if (parent == null)
                {
                    matrixIndex = 0;
                }
                else
                {
                    if (EnumerableThatExtendsDownwards)
                    {
                        //find my previous Enumerable neighbour that extends downwards and return that index and height plus that (if any)
                        int ii = IndexOfEnumerable;
                        JsonNode n = null;
                        while (ii > 0) //this becomes a recursive method so to save performance just return the actual item
                        {
                            ii = ii - 1;
                            if (parent.Children[ii].EnumerableThatExtendsDownwards)
                            {
                                n = parent.Children[ii];
                                break;
                            }
                        }
                        if (n == null) matrixIndex = parent.MatrixLineIndex;
                        else matrixIndex = n.MatrixLineIndex + n.MatrixHeight;
                    }
                    else
                    {
                        matrixIndex = parent.MatrixLineIndex;
                    }
                }
            }

            return matrixIndex.Value;

        }
    }
    /// <summary>
    /// Null until AddChildren runs at the end of LoadJSON; primitives end with an empty list.
    /// </summary>
    public List<JsonNode> Children
    {
        get { return children; }
    }
    /// <summary>
    /// Creates one child node per contained value and numbers them. A key/value pair gets a single
    /// child for its value, a dictionary gets one pair child per entry, and an ArrayList or
    /// object[] gets one child per element. A string holding JSON, when the root enables it, is
    /// parsed into a separate tree whose children are taken over. Any other non-primitive type
    /// throws. Children are built recursively through the object constructor, so the whole subtree
    /// exists when this returns.
    /// </summary>
    private void AddChildren(dynamic data)
    {
        List<JsonNode> childrenLoaded = new List<JsonNode>();
        if (settings.CacheValues) this.data = data;


        dynamic item2 = data;
        // A DynamicJsonObject is unwrapped to its dictionary so that it takes the Dictionary
        // branch.
        if (data.GetType() == typeof(DynamicJsonObject))
        {
            item2 = ((DynamicJsonObject)data).GetDictionary();
        }

        if (!IsPrimitive)
        {
            if (item2.GetType() == typeof(System.Collections.Generic.KeyValuePair<string, object>)){
                KeyValuePair<string, object> i = item2;
                childrenLoaded.Add(new JsonNode(settings,i.Value, this));
            }
            else if (item2.GetType() == typeof(System.Collections.Generic.Dictionary<string, object>))
            {
                Dictionary<string, object> i = (System.Collections.Generic.Dictionary<string, object>)item2;
                
                foreach (var item0 in i)
                {
                    JsonNode child = new JsonNode(settings,item0, this);
                    childrenLoaded.Add(child);
                }
            }
            else if (item2.GetType() == typeof(System.Collections.ArrayList) || item2.GetType() == typeof(System.Object[]))
            {
                System.Collections.IEnumerable c = item2;

                foreach (var item1 in c)
                {
                    JsonNode child = new JsonNode(settings,item1, this);
                    childrenLoaded.Add(child);
                }
            }

            else if (RootNode.alsoConvertEmbeddedJSON && IsValidJSON(item2.ToString(), false, true))
            {
                JsonNode embedded = new JsonNode(settings,item2.ToString(), RootNode.epochToReadableDates, false, true, RootNode.alsoConvertEmbeddedJSON, true, this);
                childrenLoaded.AddRange(embedded.Children);
            }
            else
            {
                throw new Exception("type not found");
            }
        }
        else
        {
            // Primitives get no children; they are only counted, and the optional status callback
            // runs at most once every five seconds.
            RootNode.processedPrimativesSoFar++;
            if (RootNode.statusDelegate != null)
            {
                if (RootNode.lastStatusUpdate.AddSeconds(5) < DateTime.UtcNow)
                {
                    RootNode.lastStatusUpdate = DateTime.UtcNow;
                    int measure = 0;

                    if (measure == 0) measure = 2;
                    if (measure == 100) RootNode.statusDelegate(99, "almost ready...");
                    else RootNode.statusDelegate(measure, "converting...");
                }
            }
        }
        children = childrenLoaded;
        // IndexOfEnumerable is assigned only once the list is complete, so it matches each child's
        // position in Children; Edit and MatrixLineIndex rely on it.
        int iii = 0;
        foreach (var child in children)
        {

            child.IndexOfEnumerable = iii;
            iii++;
        }
    }

    public string KeyValueKey
    {
        get { return m_dataConvertedKey; }
    }
    /// <summary>
    /// A random GUID string created on first read and then kept for this node's lifetime; it does
    /// not depend on the data.
    /// </summary>
    public string ID
    {
        get
        {
            if (m_ID == null)
            {
                m_ID = System.Guid.NewGuid().ToString();
            }
            return m_ID;
        }
    }
    public int Index { get; set; }
    /// <summary>
    /// Re-serializes the cached raw value, so it needs CacheValues. A DynamicJsonObject is
    /// serialized directly. Otherwise each element must be a DynamicJsonObject; each is serialized
    /// on its own and the pieces are joined inside [ ], and any other element type throws. An empty
    /// list yields an empty string, because output is assigned only inside the loop.
    /// </summary>
    public string GetJSON() //return the raw JSON from the nested part at this element
    {

        dynamic d;
        string output = string.Empty;
        if (data.GetType() == typeof(DynamicJsonObject))
        {
            d = ((DynamicJsonObject)data).GetDictionary();

            output = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Serialize(d);
        }
        else
        {
            List<object> v = new List<object>();
            foreach (var item in data)
            {
                if (item.GetType() == typeof(DynamicJsonObject))
                {
                    IDictionary<string, object> y = ((DynamicJsonObject)item).GetDictionary();
                    v.Add(new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Serialize(y));
                }
                else
                {
                    throw new Exception("type not implemented in getjson");
                }
                output = string.Format("[{0}]", string.Join(",", v));
            }
        }
        return output;
    }
    /// <summary>
    /// Unwraps the cached raw value once, on first read: a DynamicJsonObject becomes its
    /// dictionary, and anything else is returned as is. Edit writes through the object returned
    /// here.
    /// </summary>
    public dynamic DataConverted
    {
        get
        {
            if (!dataConvertedRead)
            {
                dataConvertedRead = true;
                if (!IsKeyValuePair && data == null)
                {
                    m_dataConverted = null;
                }
                else if (data.GetType() == typeof(DynamicJsonObject))
                {
                    m_dataConverted = ((DynamicJsonObject)data).GetDictionary();
                }
                else
                {
                    m_dataConverted = data;
                }
            }
            return m_dataConverted;
        }
    }

    /// <summary>
    /// Replaces a primitive's value in its parent's cached data. Under a key/value pair it writes
    /// into the grandparent's dictionary by key; inside a list or array it writes by
    /// IndexOfEnumerable; any other parent throws. PrimitiveValue on this node keeps the old value.
    /// </summary>
    public void Edit(object newValue)
    {
        if (!IsPrimitive) throw new Exception("Not primitive");
        if (parent.IsKeyValuePair)
        {
            parent.parent.DataConverted[parent.m_dataConvertedKey] = newValue;
        }
        else if (parent.DataConverted.GetType() == typeof(System.Collections.ArrayList) || parent.DataConverted.GetType() == typeof(System.Object[]))
        {
            parent.DataConverted[IndexOfEnumerable] = newValue;
        }
        else
        {
            throw new Exception("Type not implemented yet");
        }
        
    }

    /// <summary>
    /// Deserializes with JavaScriptSerializer plus DynamicJsonConverter, with the length limit
    /// raised to Int32.MaxValue. A failure is returned as a ConversionError holding only the
    /// message, so callers can chain retries.
    /// </summary>
    public object ParseJSON(string json)
    {
        dynamic jsonOut = null;
        try
        {
            JavaScriptSerializer jSearializer = new JavaScriptSerializer();
            jSearializer.RegisterConverters(new[] { new DynamicJsonConverter() });
            jSearializer.MaxJsonLength = Int32.MaxValue;
            jsonOut = jSearializer.Deserialize<dynamic>(json);
        }
        catch (Exception e)
        {
            var z = new ConversionError()
            {
                Error = e.Message
            };
            
            return z;

        }
        return jsonOut;

    }
    /// <summary>
    /// Counts direct entries of the loaded value for allChildrenCount: a dictionary gives its entry
    /// count, while a null value (after unwrapping a pair) and a primitive each count as 1.
    /// </summary>
    private long AllChildrenCount(dynamic data)
    {
        long children = 0;
        dynamic item2 = data;

        if (IsObjectKeyValuePair(data))
        {
            data = data.Value;
        }
        if (data == null) return 1;
        if (data.GetType() == typeof(DynamicJsonObject))
        {
            item2 = ((DynamicJsonObject)data).GetDictionary();
        }

        if (item2.GetType() == typeof(System.Collections.Generic.KeyValuePair<string, object>))
        {
        }
        else if (item2.GetType() == typeof(System.Collections.Generic.Dictionary<string, object>))
        {
            Dictionary<string, object> i = (System.Collections.Generic.Dictionary<string, object>)item2;
            
            int z = 0;
            foreach (var item0 in i)
            {
                z++;
            }
            children = z;
        }
        else if (typeOfStructure == TypeOfItem.ArrayList || typeOfStructure == TypeOfItem.Object)
        {
            System.Collections.IEnumerable i = (System.Collections.IEnumerable)item2;

            int z = 0;
            foreach (var item1 in i)
            {
                z++;
            }
            children = z;
        }
        else
        {
            children++;
        }
        return children;
    }

    /// <summary>
    /// Runs proc on a new thread and waits up to duration milliseconds. On timeout the thread is
    /// aborted and TimeoutException is thrown. An exception from proc is caught on the worker and
    /// rethrown on the caller; otherwise the result is returned. The spin loop holds off the wait
    /// until the thread has left the Unstarted state.
    /// </summary>
    public static R WithTimeout<R>(Func<R> proc, int duration)
    {
        var reset = new System.Threading.AutoResetEvent(false);
        R res = default(R);
        Exception ex = null;

        var t = new System.Threading.Thread(() =>
        {
            try { res = proc(); }
            catch (Exception e) { ex = e; }
            reset.Set();
        });
        t.Start();

        while (t.ThreadState == System.Threading.ThreadState.Unstarted)
        {
            System.Threading.Thread.Sleep(0);
        }

        if (!reset.WaitOne(duration))
        {
            t.Abort();
            throw new TimeoutException();
        }

        if (ex != null)
        {
            throw ex;
        }

        return res;
    }

    /// <summary>
    /// Index of the first character that can open a value or a wrapped variant ('{', '[', '(' or
    /// '"'), or -1 when there is none.
    /// </summary>
    private int StartOfValidJSONIndex(string json)
    {
        return json.IndexOfAny(new char[] { '{', '[', '(', '"' });
    }
    /// <summary>
    /// Walks down from the root while the current node has exactly one child, which is what the
    /// count test means: the first child plus its descendants account for every descendant.
    /// Example: a root whose single child has 5 descendants has 6 itself, and 6 = 5 + 1, so the
    /// root is marked and the walk moves on. Marked pairs reach ThisPrefix's empty-prefix branch,
    /// so single-key wrappers add no key to column paths unless an earlier ThisPrefix rule applies.
    /// </summary>
    public void MarkRedundantBaseNodes()
    {
        if (parent != null) throw new Exception("Must be top parent");
        JsonNode focus = this;
        while (focus.Children.Count > 0 && focus.AllChildren.Count() == focus.Children[0].AllChildren.Count + 1)
        {
            focus.RedundantBaseNode = true;
            focus = focus.Children[0];
        }
    }

    /// <summary>
    /// Repairs the text step by step, parses it, retries wrapped variants when allowed, and then
    /// builds the tree. Each repair works on the whole string and later steps see the results of
    /// earlier ones, so changing their order changes what is accepted. On total failure it throws
    /// ConversionException; otherwise the node is loaded and, for a root, redundant wrapper nodes
    /// are marked.
    /// </summary>
    public JsonNode(SettingValues settings, string json, bool epochToReadableDates, // read the json data
                                                 bool looseValidation = true, //try some different variations on the data e.g. {} [] () ""
                                                 bool includeRTFCheck = true,//attempt to both identify and strip out RTF to plain text
                                                 bool alsoConvertEmbeddedJSON = false,//also convert string values that themselves hold json
                                                 bool extremelyStrictValidation = false,//don't retry the data wrapped in []
                                                 JsonNode parent = null,
                                                 Action<int, string> statusDelegate = null
        )
    {
        this.settings = settings;
        this.epochToReadableDates = epochToReadableDates;
        this.statusDelegate = statusDelegate;
        this.alsoConvertEmbeddedJSON = alsoConvertEmbeddedJSON;

        if (includeRTFCheck)
        {
            // Text containing "rtf" is loaded into a RichTextBox, and its plain text replaces the
            // input only if that text contains '{'. Any failure, such as input that is not RTF,
            // leaves the input unchanged.
            if (json.Contains("rtf"))
            {
                try
                {
                    using (System.Windows.Forms.RichTextBox rtfConverter = new System.Windows.Forms.RichTextBox()) //check if its rtf format
                    {
                        rtfConverter.Rtf = json;
                        if (rtfConverter.Text.IndexOf("{") > -1) json = rtfConverter.Text;
                    }
                }
                catch (Exception) { }
            }
        }

        if (json.Contains("/*"))
        {
            try
            {
                List<string> lines = json.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
                var recreation = new List<string>();
                if (lines.Count > 0)
                {
                    foreach (var o in lines)
                    {
                        string p = o.Trim();
                        if (p.StartsWith("}/*") && p.EndsWith("*/"))
                        {
                            recreation.Add("}");
                        }
                        else if (p.StartsWith("/*") && p.EndsWith("*/"))
                        { //don't add it
                        }
                        else recreation.Add(p);
                    }

                }
                json = string.Join(Environment.NewLine, recreation);
            }
            catch (Exception) { }
        }

        //remove trailing commas
        if (json.EndsWith(","))
        {
            // Only one trailing comma is removed.
            json = json.Substring(0, json.Length - 1);
        }

        //get rid of two double quotes at start of [] or end of []. this is probably a dup. 
        string stripStrayDoublesRegexCodePattern = "\"\"[^\"^\\[^{^}^\\]^,]*?\"\":";
        Regex emptyDoubleQuotesStartAndEndTag = new Regex(stripStrayDoublesRegexCodePattern);
        if (emptyDoubleQuotesStartAndEndTag.Match(json).Success)
        {
            json = json.Replace("\"\"", "\"");
            json = json.Replace("\"" + Environment.NewLine + "\"", Environment.NewLine);
        }

        // Skipped in optimised mode. Counts backslash-escaped quotes against all quote characters
        // and, when escaped quotes exist and the ratio test passes, unescapes every \". unQ cannot
        // be zero here, because each \" also contains a quote.
        if (!settings.Optimised)
        {
            Regex re = new Regex(@"\\""");
            long doubleQ = re.Matches(json).Count;
            re = new Regex(@"""");
            long unQ = re.Matches(json).Count;
            bool badEscaping = doubleQ > 0 && doubleQ / unQ > 0.8m;
            if (badEscaping)
            {
                json = json.Replace("\\\"", "\"");
            }
        }

        string stripOutStrayBackslash = @"(?<!\\)(\\)(?![bfnrtu\\""\/'])"; //escape backslashes that would invalidate the json
        // Example: C:\path becomes C:\\path because 'p' is not a JSON escape letter, while \n and
        // \\ are left alone.
        Regex rgx = new Regex(stripOutStrayBackslash, RegexOptions.Singleline);
        json = rgx.Replace(json, m => @"\\");

        // Shell-style ObjectId("...") values on keys starting with '_' or '$' become quoted
        // strings with their inner quotes escaped; for example "_id": ObjectId("abc12") becomes
        // "_id": "ObjectId(\"abc12\")". Only when this changed the length do the later conversions
        // run, so plain JSON skips them.
        string stripOutObjectIDMS = @"(""[_$][a-zA-Z]+""\s*:\s*)(ObjectId\(\s*""(.{5,40}?)""\s*\))";
        int left = json.Length;
        rgx = new Regex(stripOutObjectIDMS);
        json = rgx.Replace(json, m => m.Groups[1].Value + "\"" + m.Groups[2].Value.Trim().Replace("\"", "\\\"") + "\"");
        if (!(left == json.Length))
        {
            // These patterns need whitespace before the wrapper. ObjectId and ISODate keep only
            // the inner string, while NumberLong, Date and NumberInt keep the whole call text as a
            // string.
            rgx = new Regex(@"\sObjectId\(""(.{15,30}?)""\)");
            json = rgx.Replace(json, m => "\"" + m.Groups[1].Value + "\"");

            rgx = new Regex(@"\sISODate\(""(.{15,30}?)""\)");
            json = rgx.Replace(json, m => "\"" + m.Groups[1].Value + "\"");

            rgx = new Regex(@"\sNumberLong\((.{1,40}?)\)");
            json = rgx.Replace(json, m => "\"" + m.Groups[0].Value.Trim() + "\"");

            rgx = new Regex(@"\sDate\((.{7,15}?)\)");
            json = rgx.Replace(json, m => "\"" + m.Groups[0].Value.Trim() + "\"");

            rgx = new Regex(@"\sNumberInt\((.{1,20}?)\)");
            json = rgx.Replace(json, m => "\"" + EnsureQuotesAreEscaped(m.Groups[0].Value.Trim()) + "\"");

            // A bare undefined value after a key becomes the string "undefined", and whitespace
            // before the following comma or brace is trimmed.
            rgx = new Regex("(\"\\s*:\\s*)(undefined)(\\s*(,|}))");
            json = rgx.Replace(json, m => m.Groups[1].Value + "\"" + m.Groups[2].Value.Trim() + "\"" + m.Groups[3].Value.Trim());

        }

        try
        {
            rgx = new Regex(@"^var .*?([\[\{\(])");
            json = rgx.Replace(json, "").Trim();
        }
        catch (Exception) { }

        try
        {
            if (!settings.Optimised)
            {
                // Skipped in optimised mode. Objects placed back to back with nothing, a space or
                // a line break between them get a comma inserted. "__type" keys are renamed
                // because JavaScriptSerializer uses that key for type information.
                StringBuilder sb = new StringBuilder(json);

                sb = sb.Replace("}\r{", "},{");
                sb = sb.Replace("}\r\n{", "},{");
                sb = sb.Replace("}\n{", "},{");
                sb = sb.Replace("}{", "},{");
                sb = sb.Replace("} {", "},{");

                sb = sb.Replace("__type", "___type");
                json = sb.ToString();
            }

        }
        catch (Exception) { }

        // One trailing ';' is removed, and any leading '=' signs are removed along with the
        // whitespace after them.
        if (json.EndsWith(";")) json = json.Substring(0, json.Length - 1);
        for (; json.StartsWith("="); json = json.Substring(1).Trim()) ;

        rgx = new Regex(stripStrayDoublesRegexCodePattern);
        json = rgx.Replace(json, m => m.Groups[1].Value + "," + m.Groups[3].Value);
        // When the whole text is wrapped in quotes, as in "{...}", one outer quote is dropped at
        // each end where present.
        if (json.StartsWith("\"{") || json.StartsWith("\"[")) json = json.Substring(1);
        if (json.EndsWith("}\"") || json.EndsWith("]\""))
        {
            json = json.Substring(0, json.Length - 1);

        }
        if (!settings.Optimised)
        {
            string stripStraySingleBackReturn = "(:[^\"^\\[^{^}^\\]^,]*?)(\\r\\n)(?=[^\"^\\[^{^}^\\]^,]*?:)"; //very time consuming
            rgx = new Regex(stripStraySingleBackReturn);
            json = rgx.Replace(json, m => m.Groups[1].Value + "," + m.Groups[3].Value);
        }
        //num_of_searches: , query: food bank ", query_
        stripStrayDoublesRegexCodePattern = "(:[^\\[^{^}^\\]^,^\\\\]*?\"[^\\[^{^}^\\]^,^\\\\]*?)\"\"([^\\[^{^}^\\]^,^\\\\]*?)\"\"([^\\[^{^}^\\]^,]*?\")"; //nocomma




        // Skipped in optimised mode. Inside a value, a doubled-quoted word becomes escaped quotes:
        // : "say ""hi"" now" turns into : "say \"hi\" now".
        if (!settings.Optimised)
        {
            try
            {
                emptyDoubleQuotesStartAndEndTag = new Regex(stripStrayDoublesRegexCodePattern);
                json = emptyDoubleQuotesStartAndEndTag.Replace(json, m => m.Groups[1].Value + "\\\"" + m.Groups[2].Value + "\\\"" + m.Groups[3].Value);
            }
            catch (TimeoutException) { }
        }

        // Quotes around href and rel values in anchor markup are backslash-escaped so they do not
        // end the enclosing JSON string. The first pattern handles href followed by rel, and the
        // second handles href alone.
        string replaceRelatedAttributeWithBackslash = "(a href=)\"([^\"^\\[^{^}^\\]^,^\\\\]*?)\"( rel=)\"([^\"^\\[^{^}^\\]^,^\\\\]*?)\"";
        rgx = new Regex(replaceRelatedAttributeWithBackslash);
        json = rgx.Replace(json, m => m.Groups[1].Value + "\\\"" + m.Groups[2].Value + "\\\"" + m.Groups[3].Value + "\\\"" + m.Groups[4].Value + "\\\"");
        replaceRelatedAttributeWithBackslash = "(a href=)\"([^\"^\\[^{^}^\\]^,^\\\\]*?)\"";
        rgx = new Regex(replaceRelatedAttributeWithBackslash);
        json = rgx.Replace(json, m => m.Groups[1].Value + "\\\"" + m.Groups[2].Value + "\\\"");
        json = rgx.Replace(json, m => m.Groups[1].Value + "," + m.Groups[3].Value);

        // When text comes before the first value-opening character, that many characters are cut
        // from the start. Every other line whose own first such character sits at the same column
        // is cut by the same amount. A uniform prefix on each line, such as four characters of
        // line numbering, is therefore removed throughout.
        int startOfValid = StartOfValidJSONIndex(json);
        if (startOfValid > 0)
        {
            json = json.Substring(startOfValid);
            List<string> lines = json.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
            List<string> recreation = new List<string>();
            if (lines.Count > 0)
            {
                foreach (var o in lines)
                {
                    string b = string.Empty;
                    if (startOfValid == StartOfValidJSONIndex(o))
                        b = o.Substring(startOfValid);
                    else b = o;
                    recreation.Add(b);
                    
                }

            }
            json = string.Join(Environment.NewLine, recreation);
        }


        if (json.Contains("\"text\"") && json.Contains("\"source\"") && json.Contains("retweeted_status"))
        { //this is probably a twitter json message. Twitter does not recognise mangled escape character '\' in text, but does in filter_level part, source part  and entities part, but does not recognise mangled (same cause) character '/' in source part, entities part.
            //its an expensive calculation to ensure that the whole text part is found, but it may be worth it.
            try
            {
                // For each "text" key, the value's span ends at the last '",' before the next '":'
                // that is not escaped. Unescaped quotes inside that span are backslash-escaped,
                // except for the last quote before the span's end. The scan then moves on to the
                // next "filter_level" key. Any exception stops the repairs but keeps the edits
                // already made.
                if (json.Contains("\"text\"") && json.Contains("\"source\"") && json.Contains("twimg"))
                {
                    int start = 0;
                    while ((start < json.Length) && start > -1)
                    {
                        //None:{"user":{"profile_link_color":"AC5100","default_profile":true,"utc_offset":null}} need to escape text between "text" and last , before "source"
                        int indexOfThirdTag = json.IndexOf("\"text\"", start);
                        int indexOfThirdValStart = indexOfThirdTag + 10;
                        int indexOfThirdValEnd = json.Length;
                        bool found = false;
                        while (!found)
                        {
                            int tmp = json.IndexOf("\":", indexOfThirdValStart);
                            if (tmp > -1 && json[tmp - 1] == '\\')
                            {
                                indexOfThirdValStart++;
                                continue;
                            }
                            indexOfThirdValEnd = tmp;
                            found = true;
                        }
                        int indexOfThirdValLimit = json.LastIndexOf("\",", indexOfThirdValEnd - 1);

                        if (indexOfThirdTag > -1 && indexOfThirdValLimit > -1 && indexOfThirdValLimit > indexOfThirdTag)
                        {
                            int indexOffirstQuoteAroundSource = -1;
                            indexOffirstQuoteAroundSource = json.LastIndexOf('"', indexOfThirdValLimit - 1, indexOfThirdValLimit - indexOfThirdTag);
                            start = indexOfThirdTag + 10;
                            while (start < indexOfThirdValLimit)
                            {

                                if (json[start] == '"' && !(json[start - 1] == '\\'))
                                {
                                    if (!(start == indexOffirstQuoteAroundSource))
                                    {
                                        json = json.Insert(start, "\\");
                                        indexOfThirdValLimit++;
                                        indexOffirstQuoteAroundSource = json.LastIndexOf('"', indexOfThirdValLimit - 1, indexOfThirdValLimit - indexOfThirdTag);
                                    }
                                }
                                start++;
                            }
                            start++;
                        }
                        else
                        {
                            start = int.MaxValue;
                        }
                        if (start > -1 && start < int.MaxValue)
                        {
                            start = json.IndexOf("\"filter_level\"", start);
                        }
                    }
                }
            }
            catch (TimeoutException) { }
            catch (Exception) { }
        }

        // Outer parentheses, as in JSONP-style (...) wrapping, are removed only under loose
        // validation.
        if (looseValidation && json.StartsWith("(") && json.EndsWith(")")) json = json.Substring(1, json.Length - 2);

        dynamic parsedOutput = null;

        parsedOutput = ParseJSON(json);
        if (settings.CacheValues) data = parsedOutput;

        // Unless validation is strict, a failed parse is retried inside [ ], which accepts
        // comma-separated values such as {..},{..}.
        if (parsedOutput is ConversionError && !extremelyStrictValidation) parsedOutput = ParseJSON("[" + json + "]");

        // Loose validation tries a fixed sequence of added brackets and braces and stops at the
        // first one that parses. For example, {"a":1 fails unchanged and inside [ ], fails with
        // "{" prepended, then parses as json + "}". The last two attempts join back-to-back
        // objects, or back-to-back arrays, with commas and wrap the result in [ ].
        if (looseValidation)
        {
            if (parsedOutput is ConversionError) {
                firstException = parsedOutput;
                parsedOutput = ParseJSON("{" + json);
            }
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON(json + "}");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("{" + json);
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("[{" + json + "]");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("{" + json + "}");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("[" + json);
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON(json + "]");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("{[" + json);
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON(json + "]}");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("{[" + json + "]}");
            if (parsedOutput is ConversionError) parsedOutput = ParseJSON("{\"\":[" + json);

            if (parsedOutput is ConversionError)
            {
                Regex rg = new Regex(@"\}\s*\{", RegexOptions.Singleline);
                string newJson = "[" + rg.Replace(json, "},{") + "]";
                parsedOutput = ParseJSON(newJson);
            }
            if (parsedOutput is ConversionError)
            {
                Regex rg = new Regex(@"\]\s*\[", RegexOptions.Singleline);
                string newJson = "[" + rg.Replace(json, "],[") + "]";
                parsedOutput = ParseJSON(newJson);
            }
        }

        if (parsedOutput is ConversionError)
        {
            var conversionException = new ConversionException();
            conversionException.ConversionErrorDetail = parsedOutput;
            throw conversionException;
        }

        // parent is assigned before LoadJSON because loading reads RootNode, which walks parent
        // links; for embedded JSON this makes RootNode the outer tree's root.
        this.parent = parent;
        LoadJSON(parsedOutput); // Load whats left on the same object
        // Redundant wrappers can be marked only after the whole tree exists, because the test
        // counts all descendants.
        if (this.parent == null) MarkRedundantBaseNodes();
    }

    /// <summary>
    /// Builds a child, or a root from already-parsed data. parent is set before loading so that
    /// RootNode resolves through the existing chain.
    /// </summary>
    public JsonNode(SettingValues settings, object item, JsonNode parent)
    {

        this.settings = settings;
        this.parent = parent;
        LoadJSON(item);
        if (!settings.CacheValues) item = null;
    }
    /// <summary>
    /// Classifies the value and then builds its children, in an order later steps depend on. The
    /// pair flag comes first because IsKeyValuePair throws while it is unset. typeOfStructure is
    /// set before AddChildren and AllChildrenCount, which read it. Primitive detection precedes
    /// AddChildren, which branches on IsPrimitive. A KeyValuePair is classified as Other, never as
    /// a collection.
    /// </summary>
    private void LoadJSON(dynamic item)
    {
        m_isKeyValuePair = IsObjectKeyValuePair(item);
        dynamic item2 = null;
        // A null that is not a pair is replaced by the string "null", so it becomes a string
        // primitive.
        if (!IsKeyValuePair && item == null) item = "null";

        if (!IsKeyValuePair && item == null)
        {
            item2 = null;
        }
        else if (item.GetType() == typeof(DynamicJsonObject))
        {
            item2 = ((DynamicJsonObject)item).GetDictionary();
        }
        else
        {
            item2 = item;
        }

        if (IsKeyValuePair)
        {
            // A pair keeps its key here; its value becomes its single child in AddChildren.
            m_dataConvertedKey = item.Key;
        }
        m_totalEnumberableItems = 0;
        if (item2 is System.Collections.IEnumerable)
        {
            foreach (var x in item2)
            {
                m_totalEnumberableItems++;
            }
        }

        var t = item2.GetType();
        if (t.Name == "Dictionary`2") typeOfStructure = TypeOfItem.Dictionary;
        else if (t == arrayListType) typeOfStructure = TypeOfItem.ArrayList;
        else if (t == objectType) typeOfStructure = TypeOfItem.Object;
        else typeOfStructure = TypeOfItem.Other;

        // Strings are tested as embedded JSON only when the root enables it, and each test is a
        // full trial parse.
        isEmbeddedJSON = RootNode.alsoConvertEmbeddedJSON && item2.GetType() == typeof(string) && IsValidJSON(item2.ToString(), false, true);

        if (!IsKeyValuePair)
        {
            if (item2 != null)
            {
                Type typeObj = item2.GetType();
                // Embedded-JSON strings are not primitives, so they are expanded into children
                // instead.
                m_isPrimitive = (typeObj == dateType || typeObj == stringType || typeObj == intType || typeObj == decimalType || typeObj == floatType || typeObj == doubleType || typeObj == boolType || typeObj == bigintType || typeObj == intsmallType) && !IsEmbeddedJSON;

                if (IsPrimitive)
                {
                    if (RootNode.epochToReadableDates)
                    {
                        if (ProbablyDateValue())
                        {
                            try
                            {
                                // Any primitive under a date-like key is floored, read as seconds,
                                // milliseconds or microseconds by FromUnixTime, and formatted; for
                                // example 1500000000.7 becomes "20170714 02:40:00". Values that
                                // cannot convert, such as ordinary text, are kept unchanged.
                                item = FromUnixTime(Convert.ToInt64(Math.Floor(Convert.ToDecimal(item)))).ToString("yyyyMMdd HH:mm:ss");
                            }
                            catch { }
                        }
                    }
                    m_PrivativeValue = item;
                }
            }
        }
        AddChildren(item);
        allChildrenCount = AllChildrenCount(item);
    }

    /// <summary>
    /// Flattens a subtree into one string. A pair gives key, separator and value, with a
    /// non-primitive value in parentheses, or just the value when IncludeKey is false. A node with
    /// children joins their values with the delimiter, always including the keys below it. A
    /// primitive gives its text, and anything else an empty string. With separator ':' and
    /// delimiter ';', {"a":1,"b":{"c":2}} gives a:1;b:(c:2).
    /// </summary>
    public string GetConcatenatedValue(bool IncludeKey)
    {
        if (IsKeyValuePair && Children.Count > 1) throw new Exception("Unexpected number of children for keyvalue pair");
        if (IsKeyValuePair)
        {
            if (!Children[0].IsPrimitive && IncludeKey) return string.Format("{0}{1}({2})", this.KeyValueKey, settings.ConcatenatedColumnsKeySeparator, Children[0].GetConcatenatedValue(true));
            else if (!IncludeKey) return Children[0].GetConcatenatedValue(true);
            else return string.Format("{0}{1}{2}", this.KeyValueKey, settings.ConcatenatedColumnsKeySeparator, Children[0].GetConcatenatedValue(true));
        }
        else if (Children.Count > 0) return string.Join(settings.ConcatenatedColumnsDelimiter, Children.Select(c => c.GetConcatenatedValue(true)));
        else
            if (IsPrimitive) return PrimitiveValue.ToString();
        else return string.Empty;
    }

    /// <summary>
    /// The column path: the parent's path plus this node's ThisPrefix, with "__" between non-empty
    /// parts, cached after first use. A concatenated node reuses its parent's path unless
    /// concatenated values get separate columns. Example, when no row, expansion or concatenation
    /// rule applies: in {"a":{"b":1},"c":2} the pair a and its dictionary value both get "a", and
    /// the pair b and the value 1 both get "a__b".
    /// </summary>
    public string Path
    {
        get
        {
            if (path == null)
            {
                if (parent == null)
                {
                    path = string.Empty;
                }
                else
                {
                    StringBuilder outputPath = new StringBuilder();
                    outputPath.Append(parent.Path);
                    if (!ConcatenatedValue || settings.ConcatenatedNestingType == SettingValues.ConcatenatedColumnNestingTypeEnum.SeparateColumns)
                    {
                        // An extra "__" is added under a list or array whose (depth, path) group
                        // contains primitives.
                        if ((parent.TypeOfStructure == JsonNode.TypeOfItem.Object || parent.TypeOfStructure == JsonNode.TypeOfItem.ArrayList) && RootNode.AnyPrimitivesComprehensive(parent.DepthFromRoot, parent.path))
                        {
                            outputPath.Append("__");
                        }
                        // A "__" goes before the prefix only when the path is non-empty; no "__"
                        // is added before "|" when the path already ends in '|'.
                        if (outputPath.Length > 0 && ThisPrefix != string.Empty && (ThisPrefix != "|" || outputPath[outputPath.Length - 1] != '|') && ((!ConcatenatedValue || (parent != null && parent.ConcatenatedValue))))
                        {
                            outputPath.Append("__");
                        }
                        outputPath.Append(ThisPrefix);
                    }
                    path = outputPath.ToString();
                }
            }
            return path;
        }
    }


    /// <summary>
    /// Every descendant in depth-first pre-order, each child followed by its own descendants;
    /// cached, and the node itself is not included.
    /// </summary>
    public List<JsonNode> AllChildren
    {
        get
        {
            if (allChildren == null)
            {
                allChildren = new List<JsonNode>();
                if (Children.Count > 0)
                {
                    foreach (var c in Children)
                    {
                        allChildren.Add(c);
                        allChildren.AddRange(c.AllChildren);
                    }
                }
            }
            return allChildren;
        }
    }

    /// <summary>
    /// Children whose first child is a primitive; for a dictionary, these are the pairs that hold a
    /// plain value. Cached on first use.
    /// </summary>
    public List<JsonNode> DirectPrimitiveChildrenOfDictionary
    {
        get
        {
            if (directPrimitiveChildrenOfDictionary == null)
            {
                directPrimitiveChildrenOfDictionary = new List<JsonNode>();
                foreach (var c in Children)
                {
                    if (c.Children.Count > 0 && c.Children[0].IsPrimitive)
                    {
                        directPrimitiveChildrenOfDictionary.Add(c);
                    }
                }
            }
            return directPrimitiveChildrenOfDictionary;
        }
    }
    /// <summary>
    /// The primitive leaves under this node, or the node itself if it is primitive; cached on first
    /// use.
    /// </summary>
    public List<JsonNode> AllPrimitiveChildren
    {
        get
        {
            if (allPrimitiveChildren == null)
            {
                allPrimitiveChildren = new List<JsonNode>();
                if (IsPrimitive)
                {
                    allPrimitiveChildren.Add(this);
                }
                else
                {
                    foreach (var c in Children)
                    {
                        allPrimitiveChildren.AddRange(c.AllPrimitiveChildren);
                    }
                }
            }
            return allPrimitiveChildren;
        }
    }

    /// <summary>
    /// Non-root pairs and primitives at the given depth whose own path equals path, excluding
    /// expanded list items. The result is computed once per (depth, path) and cached on the root,
    /// so it assumes the tree no longer changes after the first call.
    /// </summary>
    private List<JsonNode> GetNodesByDepthFromRoot(int depth, string path)
    {
        List<JsonNode> c = new List<JsonNode>();
        if (RootNode.nodesByDepthFromRoot.ContainsKey(Tuple.Create(depth, path)))
        {
            c = RootNode.nodesByDepthFromRoot[Tuple.Create(depth, path)];
        }
        else
        {
            c = RootNode.AllChildren.Where(n => n.DepthFromRoot == depth && n.Path == path && n.parent != null && (n.IsKeyValuePair || n.IsPrimitive) && !n.ExpandedEnumerableItem).ToList();
            RootNode.nodesByDepthFromRoot.Add(Tuple.Create(depth, path), c);
        }
        return c;
    }

    /// <summary>
    /// For pairs at a depth, returns the parent path followed directly by the key, for keys that
    /// are shared widely enough among sibling objects; the result is cached per depth on the root.
    /// A (parent path, key) group qualifies when it has more than one pair and its size divided by
    /// the number of distinct parents at that path exceeds 0.25. With 8 parents at one path and a
    /// key present in 3 of them, 3/8 = 0.375 qualifies. Some remaining plain-valued pairs are then
    /// added after a further per-path grouping test.
    /// </summary>
    private List<string> GetPathsWhereKeysShouldRemainInHeaderFromRoot(int depth) //we only care about the whole thing
    {
        List<string> output = new List<string>();
        if (RootNode.pathsWhereKeysShouldRemainInHeaderFromRoot.ContainsKey(depth))
        {
            output = RootNode.pathsWhereKeysShouldRemainInHeaderFromRoot[depth];
        }
        else
        {

            var keyValuePairWithNodesAtSameDepth = RootNode.AllChildren.Where(n => n.DepthFromRoot == depth && n.IsKeyValuePair);
            var parentsOfKeyValuePairWithNodesAtSameDepth = keyValuePairWithNodesAtSameDepth.Select(n => n.parent).Distinct();
            var parentPathCounts = parentsOfKeyValuePairWithNodesAtSameDepth.GroupBy(p => p.Path).Select(grp => new { path = grp.Key, quantity = grp.Count() }).ToDictionary(c => c.path, e => e.quantity);
            var potentialPathWherePrefixesShouldBeIncludedAsMainHeadings = keyValuePairWithNodesAtSameDepth.GroupBy(c => new { parentPath = c.parent.Path, c.KeyValueKey }).Where(grp => grp.Count() > 1 && (parentPathCounts.ContainsKey(grp.Key.parentPath) && Convert.ToDecimal(grp.Count()) / Convert.ToDecimal(parentPathCounts[grp.Key.parentPath]) > 0.25m)).Distinct();
            output = potentialPathWherePrefixesShouldBeIncludedAsMainHeadings.Select(grp => grp.Key.parentPath + grp.Key.KeyValueKey).ToList();

            var addedBackToEnsureComplete = keyValuePairWithNodesAtSameDepth.Except(potentialPathWherePrefixesShouldBeIncludedAsMainHeadings.SelectMany(grp=>grp)).Distinct();
            var eg = addedBackToEnsureComplete.Where(c => c.Children[0].IsPrimitive).GroupBy(c => c.parent.Path).Select(g => new { parentPath = g.Key, itemCount = g.Select(l => l.KeyValueKey.Distinct().Count()) }).Where(c=>c.itemCount.Distinct().Count()<10).Select(c=>c.parentPath).Distinct().ToList();

            foreach (var n in addedBackToEnsureComplete) {
                string kickOutPath = n.parent.Path + n.KeyValueKey;
                if (n.Children[0].IsPrimitive && eg.Contains(n.parent.Path)) {
                    output.Add(kickOutPath);
                }
            }

            RootNode.pathsWhereKeysShouldRemainInHeaderFromRoot.Add(depth, output);
        }
        return output;
    }

    /// <summary>
    /// 0 for the root and the parent's depth plus one otherwise, cached; a pair and its value sit
    /// at consecutive depths.
    /// </summary>
    private int DepthFromRoot
    {
        get
        {
            if (m_depthFromRoot == null)
            {
                if (parent == null) m_depthFromRoot = 0;
                else
                {
                    m_depthFromRoot = parent.DepthFromRoot + 1;
                }
            }
            return m_depthFromRoot.Value;
        }
    }

    /// <summary>
    /// Walks parent links to the top and caches the result, so it must not be read before parent
    /// has been assigned.
    /// </summary>
    public JsonNode RootNode
    {
        get
        {
            if (rootNode == null)
            {
                var i = this;
                while (i.parent != null)
                {
                    i = i.parent;
                }
                rootNode = i;
            }
            return rootNode;
        }
    }

    /// <summary>
    /// True when this pair's parent path plus key is among the header-kept keys for its depth;
    /// always false for nodes that are not pairs.
    /// </summary>
    public bool AtLeastOneMatchingKeyAtSameLevel
    {
        get
        {
            if (enoughMatchingKeysAtSameLevel == null)
            {
                List<string> matchingKeys = GetPathsWhereKeysShouldRemainInHeaderFromRoot(this.DepthFromRoot);
                enoughMatchingKeysAtSameLevel = this.IsKeyValuePair && matchingKeys.Contains(this.parent.Path + this.KeyValueKey);

            }

            return enoughMatchingKeysAtSameLevel.Value;
        }
    }

    /// <summary>
    /// Distinct (depth, key) pairs for primitive leaves under this node whose parent is a pair,
    /// using the depth of the value. The list is empty in optimised mode, which makes
    /// IDStyleDictionary false.
    /// </summary>
    private List<Tuple<int, string>> PrimitiveChildKeys
    {
        get
        {
            if (primitiveChildKeys == null)
            {
                if (settings.Optimised) primitiveChildKeys = new List<Tuple<int, string>>();
                else primitiveChildKeys = AllPrimitiveChildren.Where(c => c.parent.IsKeyValuePair).GroupBy(n => new { n.DepthFromRoot, KeyValueKey = n.parent.KeyValueKey }).Select(grp => Tuple.Create(grp.Key.DepthFromRoot, grp.Key.KeyValueKey)).ToList();
            }
            return primitiveChildKeys;
        }
    }

    /// <summary>
    /// Compares two nodes' primitive key sets. It returns false if either set is empty or the
    /// smaller one has fewer than 3 keys; otherwise it is true when the shared keys exceed half of
    /// the smaller set. Example: 4 and 6 keys with 3 shared gives 3/4 = 0.75, so true.
    /// </summary>
    private bool ManyMatchingPrefixes(JsonNode subNode1, JsonNode subNode2)
    {
        var l1 = subNode1.PrimitiveChildKeys;
        var l2 = subNode2.PrimitiveChildKeys;
        int subNode1Count = l1.Count() > l2.Count() ? l2.Count() : l1.Count();

        if (l1.Count < 1 || l2.Count < 1) return false;

        var matchedItems = l1.Join(l2, n => new { n.Item1, n.Item2 }, n => new { n.Item1, n.Item2 }, (x, y) => x);
        if (subNode1Count < 3) return false;
        else return Convert.ToDecimal(matchedItems.Count()) / Convert.ToDecimal(subNode1Count) > 0.5m;

    }

    /// <summary>
    /// Set by the parent's AddChildren; equals this node's position in parent.Children.
    /// </summary>
    public int IndexOfEnumerable
    {
        get
        {
            return indexOfEnumerable;
        }
        set
        {
            indexOfEnumerable = value;
        }
    }

    /// <summary>
    /// The nearest ancestor that is a pair or a primitive, or null; the loaded flag lets a null
    /// result be cached too.
    /// </summary>
    public JsonNode FirstAncestorWithValue
    {
        get
        {
            if (firstAncestorWithValueLoaded == false)
            {
                firstAncestorWithValueLoaded = true;
                if (parent == null)
                {
                    firstAncestorWithValue = null;
                }
                else
                {
                    if (parent.IsKeyValuePair || parent.IsPrimitive) firstAncestorWithValue = parent;
                    else firstAncestorWithValue = parent.FirstAncestorWithValue;
                }
            }
            return firstAncestorWithValue;
        }
    }

    /// <summary>
    /// The parent first, then its ancestors outward to the root; empty for the root, and cached.
    /// </summary>
    public List<JsonNode> Ancestors
    {
        get
        {
            if (ancestors == null)
            {
                ancestors = new List<JsonNode>();
                if (parent == null)
                {

                }
                else
                {
                    ancestors.Add(parent);
                    ancestors.AddRange(parent.Ancestors);
                }
            }
            return ancestors;
        }
    }

    /// <summary>
    /// True for a node that is neither concatenated nor expanded and is either an item of a list or
    /// array or a pair written on rows. Such nodes stack vertically in MatrixHeight and
    /// MatrixLineIndex.
    /// </summary>
    public bool EnumerableThatExtendsDownwards
    {
        get
        {
            return (!ConcatenatedValue && parent != null && !ExpandedEnumerableItem &&
                    ((KeyValuePairWrittenOnRows || parent.TypeOfStructure == TypeOfItem.ArrayList) || parent.TypeOfStructure == TypeOfItem.Object));

        }
    }
    /// <summary>
    /// Throws InvalidOperationException before LoadJSON has classified the value.
    /// </summary>
    public TypeOfItem TypeOfStructure
    {
        get
        {
            return typeOfStructure.Value;
        }
    }

    /// <summary>
    /// A key/value pair is classified as Other, so it never counts as a collection here.
    /// </summary>
    public bool SomeTypeOfCollection
    {
        get
        {
            return TypeOfStructure == JsonNode.TypeOfItem.ArrayList || TypeOfStructure == JsonNode.TypeOfItem.Object || TypeOfStructure == JsonNode.TypeOfItem.Dictionary;
        }
    }

    /// <summary>
    /// True for a list or array item that gets a numbered prefix instead of extending downwards. It
    /// requires a list parent, and expansion must be enabled by NestedDataType 1 or 2 or chosen by
    /// ExpandedItemAnywhere for the parent's group. It also needs an ancestor inside a multi-item
    /// list or row-written pair, and some node in the parent's group with more than one child.
    /// Cached after the first evaluation.
    /// </summary>
    public bool ExpandedEnumerableItem
    {
        get
        {
            if (expandedEnumerableItem == null)
            {
                expandedEnumerableItem = (parent != null &&
                    (parent.TypeOfStructure == JsonNode.TypeOfItem.ArrayList || parent.TypeOfStructure == JsonNode.TypeOfItem.Object) &&
                    (settings.NestedDataType == 1 || settings.NestedDataType == 2 || RootNode.ExpandedItemAnywhere(parent.DepthFromRoot, parent.path)) &&
                    Ancestors.Exists(a => a.parent != null && (a.parent.TypeOfStructure == JsonNode.TypeOfItem.ArrayList || a.parent.TypeOfStructure == JsonNode.TypeOfItem.Object || a.KeyValuePairWrittenOnRows) && a.parent.Children.Count > 1) && RootNode.GetNodesByDepthFromRootComprehensive(parent.DepthFromRoot, parent.path).Exists(n=>n.Children.Count()>1));
            }
            return expandedEnumerableItem.Value;
        }
    }

    public int TotalEnumerableItems
    {
        get
        {
            return m_totalEnumberableItems;
        }
    }

    /// <summary>
    /// True when no node in the (depth, path) group has more than 20 primitive descendants or any
    /// grandchildren, so by default only small flat groups expand; an empty group gives true.
    /// Cached on the root.
    /// </summary>
    private bool ExpandedItemAnywhere(int depth, string path)
    {
        bool output = false;
        if (RootNode.expandedItems.ContainsKey(Tuple.Create(depth, path)))
        {
            output = RootNode.expandedItems[Tuple.Create(depth, path)];
        }
        else
        {
            output = (RootNode.GetNodesByDepthFromRootComprehensive(depth, path).Where(n => n.AllPrimitiveChildren.Count() > 20 || !(n.AllChildren.Count() == n.Children.Count())).Count() == 0);
            RootNode.expandedItems.Add(Tuple.Create(depth, path), output);
        }
        return output;
    }

    /// <summary>
    /// Whether any node in the (depth, path) group is primitive; cached on the root.
    /// </summary>
    private bool AnyPrimitivesComprehensive(int depth, string path)
    {
        bool output = false;
        if (RootNode.anyPrimitives.ContainsKey(Tuple.Create(depth, path)))
        {
            output = RootNode.anyPrimitives[Tuple.Create(depth, path)];
        }
        else
        {
            var x = RootNode.GetNodesByDepthFromRootComprehensive(depth, path);
            output = x.Exists(n => n.IsPrimitive);
            RootNode.anyPrimitives.Add(Tuple.Create(depth, path), output);
        }
        return output;
    }

    /// <summary>
    /// Nodes at the given depth whose parent's path equals path, with no type filter, unlike
    /// GetNodesByDepthFromRoot; cached per (depth, path) on the root.
    /// </summary>
    private List<JsonNode> GetNodesByDepthFromRootComprehensive(int depth, string path)
    {
        List<JsonNode> c = new List<JsonNode>();
        if (RootNode.nodesByDepthFromRootComprehensive.ContainsKey(Tuple.Create(depth, path)))
        {
            c = RootNode.nodesByDepthFromRootComprehensive[Tuple.Create(depth, path)];
        }
        else
        {
            c = RootNode.AllChildren.Where(n => n.DepthFromRoot == depth && n.parent.Path == path).ToList();
            RootNode.nodesByDepthFromRootComprehensive.Add(Tuple.Create(depth, path), c);
        }
        return c;
    }
    
    /// <summary>
    /// Pairs at the given depth under parentPath, excluding pairs whose only child is a primitive,
    /// so only pairs holding nested values remain; cached on the root.
    /// </summary>
    private List<JsonNode> GetNodesByDepthFromRootSimple(int depth, string parentPath)
    {
        List<JsonNode> c = new List<JsonNode>();
        if (RootNode.nodesByDepthFromRootSimple.ContainsKey(Tuple.Create(depth, parentPath)))
        {
            c = RootNode.nodesByDepthFromRootSimple[Tuple.Create(depth, parentPath)];
        }
        else
        {
            c = RootNode.AllChildren.Where(n => n.DepthFromRoot == depth && n.parent.Path == parentPath && n.IsKeyValuePair && !(n.Children.Count()==1 && n.Children[0].IsPrimitive)).ToList();
            RootNode.nodesByDepthFromRootSimple.Add(Tuple.Create(depth, parentPath), c);
        }
        return c;
    }

    /// <summary>
    /// True for a dictionary whose entries look like records of one kind. A child counts as similar
    /// when more than half of its primitive keys also appear in another child, and more than half
    /// of the children must be similar. Example: 4 children of which 3 are similar gives 0.75, so
    /// true. Other types, or a dictionary with no children, give false.
    /// </summary>
    private bool IDStyleDictionary
    {
        get
        {
            if (idStyleDictionary == null)
            {
            
                if (TypeOfStructure == TypeOfItem.Dictionary)
                {
                    int iChildrenThatSimilar = 0;
                    foreach (var c in Children)
                    {
                        int matchCount = 0;
                        foreach (var childPrefix in c.PrimitiveChildKeys)
                        {
                            if (Children.Exists(cc => cc != c && cc.PrimitiveChildKeys.Contains(childPrefix))) matchCount++;
                        }
                        if (c.PrimitiveChildKeys.Count > 0 && (Convert.ToDecimal(matchCount) / Convert.ToDecimal(c.PrimitiveChildKeys.Count)) > 0.5m) iChildrenThatSimilar++;
                    }
                    idStyleDictionary = Children.Count > 0 && (Convert.ToDecimal(iChildrenThatSimilar) / Convert.ToDecimal(Children.Count)) > 0.5m;
                    
                }
                else
                {
                idStyleDictionary = false;
                }

            }
            return idStyleDictionary.Value;
        }
    }
    private bool IsGuid(string value) //only ids can have their infomation spread across columns, otherwise data is lost
    {
        Guid x;
        // Guid.TryParse accepts the standard GUID text layouts, with or without braces and
        // hyphens.
        return Guid.TryParse(value, out x);
    }
    /// <summary>
    /// Decides whether a pair is laid out downwards (see EnumerableThatExtendsDownwards) and gets
    /// the "|" prefix. Settings force it, without caching, when the grandparent's prefix is listed
    /// in IDsOnrows or this depth is in LevelNumbersToAlwaysShowKeyValuesOnRows. Otherwise a cached
    /// rule applies: true for a GUID key, or, unless NestedDataType is 1 or 2, for a pair in an
    /// ID-style dictionary whose value is nested (or whose dictionary has over 20 plain-valued
    /// pairs). That second case also needs the dictionary to have more than one nested pair, or
    /// more than one multi-item collection ancestor.
    /// </summary>
    public bool KeyValuePairWrittenOnRows { 
        get {
            if ((settings.IDsOnrows.Count > 0 && parent != null && parent.parent!=null && parent.parent.ThisPrefix.Length>0 && settings.IDsOnrows.Contains(parent.parent.ThisPrefix)) || settings.LevelNumbersToAlwaysShowKeyValuesOnRows.Contains(DepthFromRoot))
            {
                return true;
            }
            else
            {
                if (keyValuePairWrittenOnRows == null)
                {
                    keyValuePairWrittenOnRows = IsKeyValuePair && (IsGuid(this.KeyValueKey) || (settings.NestedDataType!=1 && settings.NestedDataType != 2 && parent.IDStyleDictionary && (!Children[0].IsPrimitive || parent.DirectPrimitiveChildrenOfDictionary.Count > 20) &&
                                        (parent.Children.Count - parent.DirectPrimitiveChildrenOfDictionary.Count > 1 || (Ancestors.Where(a => a.SomeTypeOfCollection && a.Children.Count > 1).Count() > 1))));
                }
                return keyValuePairWrittenOnRows.Value;
            }
        } 
    }
    /// <summary>
    /// True when the parent's path is listed in ConcatenatedColumns, or, with NestedDataType 2,
    /// when any ancestor is concatenated or this node is an expanded item; cached after the first
    /// evaluation.
    /// </summary>
    public bool ConcatenatedValue
    {
        get {

            if (concatenatedValue == null)
            {
                concatenatedValue = (parent != null && parent.Path.Length > 0 && RootNode.settings.ConcatenatedColumns.Contains(parent.Path)) || (settings.NestedDataType == 2 && (Ancestors.Exists(a => a.ConcatenatedValue) || ExpandedEnumerableItem));
            }
            return concatenatedValue.Value;
        }

    }

    string thisPrefix = null;
    public string ThisPrefix //the key to prepend to the child to generate the child's path
    {
        get
        {
            if (thisPrefix == null)
            {
                // The root returns an empty prefix without caching it.
                if (parent == null) return string.Empty;

                // The rules are tried in order and the first match wins. An expanded list item
                // gets its one-based position as three digits, so the item at index 2 gets "003";
                // with NestedDataType 2 it gets an empty prefix.
                if (ExpandedEnumerableItem)
                {
                    thisPrefix = settings.NestedDataType != 2 ? (this.IndexOfEnumerable + 1).ToString("000") : string.Empty;
                }
                else if (this.IsPrimitive && (parent.KeyValuePairWrittenOnRows || (parent.TypeOfStructure == JsonNode.TypeOfItem.ArrayList && parent.Children.Count == 1) || Ancestors.Exists(a => a.KeyValuePairWrittenOnRows && a.Path == parent.Path)))
                {
                    thisPrefix = settings.columnValueSuffixForNonKeyValue;
                }
                else if (this.IsPrimitive && parent.Path == string.Empty)
                {
                    // A primitive whose parent sits at the empty top path gets the fixed marker
                    // "####".
                    thisPrefix = "####";
                }
                else
                if (KeyValuePairWrittenOnRows)
                {
                    // Row-written pairs get "|", which Path does not add after a path that already
                    // ends in '|'.
                    thisPrefix = "|";
                }
                else if (IsKeyValuePair && !RedundantBaseNode)
                {
                    // Other pairs use their key, with "~" for an empty key; redundant base pairs
                    // fall through to the empty prefix.
                    thisPrefix = string.IsNullOrEmpty(KeyValueKey) ? "~" : KeyValueKey;
                }
                else
                {
                    thisPrefix = string.Empty;
                }
            }
            return thisPrefix;
        }
    }
    /// <summary>
    /// First collapses each backslash-backslash-quote into a bare quote, then escapes every quote.
    /// Examples: a"b becomes a\"b, and a\\"b also becomes a\"b.
    /// </summary>
    private string EnsureQuotesAreEscaped(string value)
    {
        return value.Replace("\\\\\"", "\"").Replace("\"", "\\\"");
    }
}
