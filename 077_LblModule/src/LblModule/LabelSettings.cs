/*
 * Holds the label options: the Arial font for label text, with its size and style read from
 * TableAccessor, and a left-margin flag.
 */
using System.Drawing;

namespace LblModule
{
  public class LabelSettings
  {
    public const string FONT_FAMILY = "Arial";
    public const int FONT_SIZE = 6;

    public Font Font { get; set; } = new Font(FONT_FAMILY, TableAccessor.ReadFloat(3), (FontStyle) TableAccessor.ReadInt(4));
    
    public bool KeepLeftMargin { get; set; }

  }
}
