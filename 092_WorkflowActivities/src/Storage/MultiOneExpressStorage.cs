using WorkflowDataHandler;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// The storage of the Express program: its step and the label options.
    /// </summary>
    public class MultiOneExpressStorage : MultiOneBasicStorage
    {
        public Step CurrentStep { get; set; }

        public bool UseLocalPreferences { get; set; }

        public bool CheckUniqueId { get; set; }

        public bool LabelPrintingPrintLanralinCurrent { get; set; }

        public bool LabelPrintingPrintMinDimLevel { get; set; }

        public bool LabelPrintingPrintDate { get; set; }
    }
}
