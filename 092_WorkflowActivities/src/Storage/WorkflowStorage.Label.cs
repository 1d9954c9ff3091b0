using System.Collections.Generic;
using System.Drawing;
using LblModule;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// The label of the device just configured: its data, the image printed and the printer.
    /// </summary>
    public partial class WorkflowStorage
    {
        /// <summary>
        /// Label data is generated and exported for each device.
        /// </summary>
        public bool LabelDataEnabled { get; set; }

        /// <summary>
        /// A label image is made for each device and printed; when off, the label image and
        /// printer steps pass without doing anything.
        /// </summary>
        public bool LabelPrintingEnablePrinter { get; set; }

        /// <summary>
        /// The printer the labels go to.
        /// </summary>
        public string LabelDataPrinter { get; set; }

        /// <summary>
        /// The folder the label data of each device is exported to.
        /// </summary>
        public string LabelDataFolder { get; set; }

        /// <summary>
        /// The text the user adds to every label of the batch.
        /// </summary>
        public string SpecificLabelData { get; set; }

        /// <summary>
        /// The label data of the last device, by the field of the label it fills.
        /// </summary>
        public Dictionary<LabelContentItem, string> LabelData { get; } = new Dictionary<LabelContentItem, string>();

        public Bitmap LabelImage { get; set; }
    }
}
