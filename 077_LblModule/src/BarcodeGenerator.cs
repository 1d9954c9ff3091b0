/*
 * Renders a string as a barcode bitmap through ZXing's BarcodeWriter and BitmapRenderer, with the
 * format taken from TableAccessor slot 8 and the size from the given height and width.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Rendering;

internal static class BarcodeGenerator
{
  internal static Bitmap CreateBarcode(string content, int height, int width)
  {
    if (string.IsNullOrEmpty(content))
    {
      // Null or empty content gives a blank bitmap of the requested size, and the writer is never
      // called.
      return new Bitmap(width, height);
    }
    
    var barcodeWriter = new BarcodeWriter();
    var bitmapRenderer = new BitmapRenderer();

    barcodeWriter.Renderer = bitmapRenderer;
    barcodeWriter.Format = (BarcodeFormat)TableAccessor.ReadInt(8);
    barcodeWriter.Options = new ZXing.QrCode.QrCodeEncodingOptions { Height = height, Width = width };
    
    return barcodeWriter.Write(content);
  }

}
