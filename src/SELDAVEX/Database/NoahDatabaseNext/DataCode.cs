namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// Noah data type codes of the actions the program stores (report actions have the code 256).
    /// Noah's own list of codes is not here: these values are the ones the Noah stand-in stores.
    /// </summary>
    public enum DataCode
    {
        AudiometricResults = 1,
        TympanometricResultsLeft = 2,
        TympanometricResultsRight = 3
    }
}
