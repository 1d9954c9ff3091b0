namespace CommLayerInterface
{
    using System.Data;

    public partial class Commands
    {
        /// <summary>
        /// An empty command set: a communication layer without commands hands this on, and its
        /// callers count the rows.
        /// </summary>
        public Commands()
        {
            CommandsTable = new DataTable();
        }

        /// <summary>
        /// Creates the command set over the given command table.
        /// </summary>
        public Commands(DataTable commands)
        {
            CommandsTable = commands;
        }
    }
}
