/*
 * Module kinds for start-up. All combines Aud and Tym bitwise, giving 3.
 */
namespace ObdeVex.Common.DatabaseProviders
{
    public enum ModuleType
    {
        None = 0,
        Aud = 1,
        Tym = 2,
        All = Aud | Tym
    }
}
