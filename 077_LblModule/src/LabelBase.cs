/*
 * Lays out and draws the text part of a label. Subclasses supply WidthFactor and HeightFactor. The
 * pixel properties multiply these by a TableAccessor value to size the bitmap that CreateBitmap
 * makes. RenderLabel then draws the chosen content items onto that bitmap as one multi-line string
 * in the settings font. Rendering modes, alignment, the draw offset and which item goes on each
 * line are all read from TableAccessor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using LblModule;

internal abstract partial class LabelBase
{
  private readonly LabelSettings _labelSettings;
  
  internal const int DPI = 900;
  internal const int TOP_OFFSET = 74;
  private string _name;

  protected LabelBase(string name, LabelSettings settings)
  {
    LabelName = name;
    _labelSettings = settings;
  }

  internal LabelSettings Settings
  {
    get { return this._labelSettings; }
  }

  public string LabelName
  {
    get { return _name; }
    set { _name = value; }
  }
  
  /// <summary>
  /// Convert.ToInt32 rounds the float product to the nearest integer, with halves going to the even
  /// neighbour: 12.5 becomes 12 and 13.5 becomes 14.
  /// </summary>
  internal int WidthPixels
  {
    get { return Convert.ToInt32(WidthFactor * TableAccessor.ReadFloat(0)); }
  }

  internal int HeightPixels
  {
    get { return Convert.ToInt32(HeightFactor * TableAccessor.ReadFloat(0)); }
  }

  /// <summary>
  /// Returns null instead of throwing if the Bitmap cannot be built, for example when a computed
  /// dimension is zero or negative.
  /// </summary>
  public Bitmap CreateBitmap()
  {
    Bitmap result;

    try
    {
      var img = new Bitmap(WidthPixels, HeightPixels);
      // The resolution uses the same table value that scales the pixel size, so the image keeps
      // the physical size the factors describe.
      img.SetResolution(TableAccessor.ReadFloat(0), TableAccessor.ReadFloat(0));

      result = img;
    }
    catch (Exception)
    {
      result = null;
    }
    
    return result;
  }

  /// <summary>
  /// Builds a fresh bitmap and draws every item as one string inside a rectangle. The rectangle is
  /// offset by TableAccessor slots 1 and 2 and has the bitmap's full size. The caller owns the
  /// returned bitmap and must dispose it.
  /// </summary>
  public Bitmap RenderLabel(List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, String> labelItemsContent)
  {
    var frame = CreateBitmap();
    var drawFrame = new RectangleF(TableAccessor.ReadFloat(1), TableAccessor.ReadFloat(2), frame.Width, frame.Height);
    using (var bitmapGraphicsText = Graphics.FromImage(frame))
    {
      bitmapGraphicsText.SmoothingMode = (SmoothingMode)TableAccessor.ReadInt(0);
      bitmapGraphicsText.InterpolationMode = (InterpolationMode)TableAccessor.ReadInt(1);
      bitmapGraphicsText.PixelOffsetMode = (PixelOffsetMode)TableAccessor.ReadInt(2);
      bitmapGraphicsText.TextRenderingHint = (TextRenderingHint)TableAccessor.ReadInt(3);
      
      StringFormat format = new StringFormat()
      {
        Alignment = (StringAlignment)TableAccessor.ReadInt(4), 
        LineAlignment = (StringAlignment)TableAccessor.ReadInt(4)
      };
      
      var frameToDraw = new StringBuilder();
      
      // Each line is one content item picked by a TableAccessor slot, so the line order follows
      // slots 5, 2, 3, 0, 6 and 7, then the NPN item from slot 1.
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(5), labelItemsToDisplay, labelItemsContent));
      frameToDraw.Append(Environment.NewLine);
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(2), labelItemsToDisplay, labelItemsContent));
      frameToDraw.Append(Environment.NewLine);
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(3), labelItemsToDisplay, labelItemsContent));
      frameToDraw.Append(Environment.NewLine);
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(0), labelItemsToDisplay, labelItemsContent));
      frameToDraw.Append(Environment.NewLine);
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(6), labelItemsToDisplay, labelItemsContent));
      frameToDraw.Append(Environment.NewLine);
      frameToDraw.Append(GetLabelItem((LabelContentItem)TableAccessor.ReadInt(7), labelItemsToDisplay, labelItemsContent));
      // The NPN prefix is always written, even when the item behind it resolves to an empty
      // string.
      frameToDraw.Append("NPN: " + GetLabelItem((LabelContentItem)TableAccessor.ReadInt(1), labelItemsToDisplay, labelItemsContent));

      bitmapGraphicsText.DrawString(frameToDraw.ToString(), Settings.Font, Brushes.Black, drawFrame, format);
      bitmapGraphicsText.Flush();
    }

    return frame;
  }

  /// <summary>
  /// Gives an empty string when the item is not selected for display or has no content. A missing
  /// dictionary key therefore never throws here.
  /// </summary>
  private static string GetLabelItem(LabelContentItem item, List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, string> labelItemsContent)
  {
    if (!labelItemsToDisplay.Contains(item) || !labelItemsContent.ContainsKey(item))
    {
      return string.Empty;
    }
    return labelItemsContent[item];
  }
}
