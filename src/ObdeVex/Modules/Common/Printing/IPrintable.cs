namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Implemented by classes that become the content of a printed document
    /// </summary>
    public interface IPrintable
    {
        /// <summary>
        /// Adds a visual representation of this object's data to the printing context in such a way that the page dimensions, orientation, etc are respected. The printing system will then decide if it needs to call <c>Print(PrintContext)</c> again.
        /// </summary>
        /// <remarks>
        /// See this post for advice regarding different pagination techniques: http://stackoverflow.com/a/613999/42135
        /// </remarks>
        void Print(PrintContext pc);
    }
}
