// Stand-in for WpfRxControls (not served here), written from its callers: what the user typed.
namespace WpfRxControls
{
    public class AutoCompleteQuery
    {
        public AutoCompleteQuery(string term)
        {
            Term = term;
        }

        public string Term { get; }
    }

    /// <summary>
    /// One suggestion; the control shows its <see cref="object.ToString"/> or, when it has one, its
    /// Title.
    /// </summary>
    public interface IAutoCompleteQueryResult
    {
    }
}
