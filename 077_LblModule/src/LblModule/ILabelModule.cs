using System.Collections.Generic;
using System.Drawing;

namespace LblModule
{
  /// <summary>
  /// Public interface to control the labels module
  /// </summary>
  public interface ILabelModule
  {
    List<string> GetLabels();

    Bitmap CreateLabel(string labelName, List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, string> labelItemsContent);
  }
}
