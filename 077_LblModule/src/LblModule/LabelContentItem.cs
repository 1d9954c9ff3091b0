namespace LblModule
{
  /// <summary>
  /// The fields a label can show. Each value is the index the label reads from TableAccessor for
  /// that field: the QR code, six text lines from top to bottom, and the NPN line.
  /// </summary>
  public enum LabelContentItem
  {
    Line4 = 0,
    Npn = 1,
    Line2 = 2,
    Line3 = 3,
    QrCode = 4,
    Line1 = 5,
    Line5 = 6,
    Line6 = 7
  }
}
