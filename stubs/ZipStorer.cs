// Stand-in for the ZipStorer library: only the members that JsonNode.UnzipFile calls (and Dispose, for its using),
// handing the work to System.IO.Compression.ZipArchive.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public class ZipStorer : System.IDisposable
{
    public class ZipFileEntry
    {
        internal ZipArchiveEntry Entry;
    }

    private ZipArchive archive;

    public static ZipStorer Open(string filename, FileAccess access)
    {
        return new ZipStorer { archive = new ZipArchive(new FileStream(filename, FileMode.Open, access)) };
    }

    public List<ZipFileEntry> ReadCentralDir()
    {
        var entries = new List<ZipFileEntry>();
        foreach (var entry in archive.Entries)
        {
            if (!entry.FullName.EndsWith("/")) entries.Add(new ZipFileEntry { Entry = entry });
        }
        return entries;
    }

    /// <summary>
    /// Always returns true in this stub, whereas ZipStorer returns false for an entry it cannot
    /// extract.
    /// </summary>
    public bool ExtractFile(ZipFileEntry entry, string filename)
    {
        using (var input = entry.Entry.Open())
        using (var output = File.Create(filename))
        {
            input.CopyTo(output);
        }
        return true;
    }

    public void Close()
    {
        archive.Dispose();
    }

    public void Dispose()
    {
        Close();
    }
}
