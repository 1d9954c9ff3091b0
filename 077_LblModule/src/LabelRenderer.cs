using System;
using System.Collections.Generic;
using System.Drawing;
using LblModule;

/// <summary>
/// Draws a label with the chosen fields into a bitmap.
/// </summary>
internal interface LabelRenderer
{
  Bitmap CreateLabelImage(LabelBase label, List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, String> labelItemsContent);
}
