namespace ObdeVex.Modules.Kiosk.Model
{
    /// <summary>
    /// Value type, so assigning it copies the three string references, not the strings themselves.
    /// </summary>
    public struct DisplayNameAndValuePair
    {
        public string DisplayName { get; set; }
        public string Value { get; set; }
        public string InputName { get; set; }


        /// <summary>
        /// Use this when you need to pass values to the objects and you don't want these strings to reference to
        /// constant strings. We can read from the config file NOT const static values. When we need two separate
        /// strings we need to make a shallow copy.
        /// </summary>
        /// <param name="parent">value to copy</param>
        /// <returns>Returned copy. The assigned strings are separate to the source string references.</returns>
        public static DisplayNameAndValuePair GetShallowCopy(DisplayNameAndValuePair parent)
        {
            // string.Copy gives each field its own string instance. It throws on a null field, so
            // every field of the source must be set before calling this.
            return new DisplayNameAndValuePair()
                   {
                       DisplayName = string.Copy(parent.DisplayName),
                       Value = string.Copy(parent.Value),
                       InputName = string.Copy(parent.InputName),
                   };
        }
    }
}
