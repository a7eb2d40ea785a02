namespace OBROVIK.utility.datamodel.service
{
    /// <summary>A key and its text, as an operation's result is reported (serialized to JSON).</summary>
    public class StringKeyValuePair
    {
        public StringKeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
