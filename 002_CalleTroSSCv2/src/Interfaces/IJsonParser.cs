/*
 * Fills a caller-supplied string dictionary from JSON, or a list of dictionaries from a JSON
 * array.
 */
using System.Collections.Generic;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IJsonParser
    {
        void Parse(string json, Dictionary<string, string> dictionary);
        void ParseArray(string json, List<Dictionary<string, string>> jsonList);
    }
}
