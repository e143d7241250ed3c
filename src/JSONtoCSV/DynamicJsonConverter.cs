/*
 * Turns each JSON object that JavaScriptSerializer hands over for the target type object into a
 * DynamicJsonObject wrapping its key/value dictionary, and turns such a wrapper back into that
 * dictionary when serializing. Any other target type gets null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web.Script.Serialization;

public class DynamicJsonObject
{
    private readonly Dictionary<string, object> dictionary;

    public DynamicJsonObject(Dictionary<string, object> dictionary)
    {
        this.dictionary = dictionary;
    }

    public Dictionary<string, object> GetDictionary()
    {
        return dictionary;
    }
}

public class DynamicJsonConverter : JavaScriptConverter
{
    public override IEnumerable<Type> SupportedTypes
    {
        get { return new ReadOnlyCollection<Type>(new List<Type>(new[] { typeof(object) })); }
    }

    public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
    {
        // A dictionary that is not already a Dictionary<string, object> is copied into one, so the
        // wrapper always holds that concrete type.
        return type == typeof(object) ? new DynamicJsonObject(dictionary as Dictionary<string, object> ?? new Dictionary<string, object>(dictionary)) : null;
    }

    public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
    {
        return ((DynamicJsonObject)obj).GetDictionary();
    }
}
