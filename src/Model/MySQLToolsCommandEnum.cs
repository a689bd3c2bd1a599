namespace BRADEZO.Model
{
    /// <summary>
    /// The mysql command, for example check, repair
    /// </summary>
    public enum MySQLToolsCommandEnum
    {
        /// <summary>
        /// verify selects the mysqlcheck check command, since the window treats it as check.
        /// </summary>
        verify,
        repair,
        update
    }
}
