namespace CommLayerInterface
{
    using System.Data;

    public partial class Commands
    {
        public Commands()
        {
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
