using System;
using System.Collections.Generic;
using System.Linq;
using LblModule;
using Xunit;
using ZXing;

namespace Tests.LblModule
{
  public class LabelModuleTests
  {
    [Fact]
    public void CreateLabel_HandsTheRegisteredLabelToTheRenderer_AndNoOtherName()
    {
      var module = new LabelModule(new LabelSettings());
      var values = new Dictionary<LabelContentItem, string> { { LabelContentItem.QrCode, "LBL-0042" } };

      var name = module.GetLabels().Single();

      // An unknown or null name is refused before the item list is read.
      Assert.Null(module.CreateLabel(name + "x", null, values));
      Assert.Null(module.CreateLabel(null, null, values));
      // The registered name reaches the renderer, which reads the item list before its try.
      Assert.Throws<ArgumentNullException>(() => module.CreateLabel(name, null, values));
    }

    [Fact]
    public void CreateBarcode_EncodesTheContent()
    {
      using (var barcode = BarcodeGenerator.CreateBarcode("LBL-0042", 120, 240))
      {
        var result = new BarcodeReader().Decode(barcode);

        Assert.NotNull(result);
        Assert.Equal("LBL-0042", result.Text);
      }
    }

    [Fact]
    public void CreateBarcode_WithoutContent_GivesABlankBitmapOfTheRequestedSize()
    {
      using (var barcode = BarcodeGenerator.CreateBarcode("", 30, 50))
      {
        Assert.Equal(50, barcode.Width);
        Assert.Equal(30, barcode.Height);
      }
    }
  }
}
