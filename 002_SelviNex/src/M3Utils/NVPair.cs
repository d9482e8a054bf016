namespace SelviNex.M3Utils
{
    /// <summary>
    /// Name and value both start empty instead of null, so serialising a fresh pair yields empty
    /// strings.
    /// </summary>
    public class NVPair
    {
        string _name = "";
        string _value = "";

        /// <summary>
        /// Return the name
        /// </summary>
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// Return the Value
        /// </summary>
        public string Value { get => _value; set => _value = value; }
    }
}
