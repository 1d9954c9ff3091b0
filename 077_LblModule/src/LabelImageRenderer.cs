/*
 * Puts a label image together from an optional square barcode on the left and the text bitmap from
 * LabelBase.RenderLabel. Both are drawn onto a bitmap from CreateBitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using LblModule;

internal class LabelImageRenderer : LabelRenderer
{

  public Bitmap CreateLabelImage(LabelBase label, List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, String> labelItemsContent)
  {
    // A null label or an empty display list yields null, and no bitmap is created.
    if (label == null || !labelItemsToDisplay.Any())
    {
      return null;
    }

      try
      {
        var labelBitmap = label.CreateBitmap();
        using (var labelGraphics = Graphics.FromImage(labelBitmap))
        {
          Bitmap barcodeBitmap;
          var showBarcode = labelItemsToDisplay.Contains((LabelContentItem)TableAccessor.ReadInt(4));

          if (showBarcode)
          {
            // The barcode is a square whose side equals the label height. If the barcode item is
            // displayed but has no dictionary entry, the indexer throws and the catch returns
            // null.
            barcodeBitmap = BarcodeGenerator.CreateBarcode(labelItemsContent[(LabelContentItem)TableAccessor.ReadInt(4)], label.HeightPixels, label.HeightPixels);
            labelGraphics.DrawImage(barcodeBitmap, TableAccessor.ReadInt(4), TableAccessor.ReadInt(4), label.HeightPixels, label.HeightPixels);
            barcodeBitmap.Dispose();
          }

          // The text starts one label height from the left, which clears the barcode square,
          // whenever a barcode is shown or KeepLeftMargin is set.
          var labelTextLeft = showBarcode || label.Settings.KeepLeftMargin
            ? label.HeightPixels
            : TableAccessor.ReadInt(4);

          var textBitmap = label.RenderLabel(labelItemsToDisplay, labelItemsContent);        
          labelGraphics.DrawImage(textBitmap, new Point(labelTextLeft, TableAccessor.ReadInt(4)));
          textBitmap.Dispose();
        }

        return labelBitmap;
      }
      catch (Exception)
      {
        // Any failure during drawing is reported as null.
        return null;
      }
    }
}
