namespace file_finder__test.DataBaseModules
{
    /// <summary>
    /// The login form's database. The form creates it and calls nothing on it yet, so it has no
    /// members.
    /// </summary>
    public class DataBase
    {
    }
}
