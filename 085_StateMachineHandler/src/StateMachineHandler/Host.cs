namespace StateMachineHandler
{
    /// <summary>
    /// The program that hosts the workflow. The Basic flow's steps take ExternallyTriggered as
    /// their wait-for-user flag; the host sets it when another machine starts its runs.
    /// </summary>
    public class Host
    {
        public static readonly Host WF_HOST = new Host();

        public bool ExternallyTriggered { get; set; }
    }
}
