using LblModule;

/// <summary>
/// Standard label type. Its width and height factors come from TableAccessor slots 4 and 5 and
/// scale LabelBase's pixel dimensions.
/// </summary>
internal class StandardLabel : LabelBase
{
  internal StandardLabel(string name, LabelSettings labelSettings) 
    : base(name, labelSettings)
  {
    
  }

  internal override float WidthFactor
  {
    get { return TableAccessor.ReadFloat(4); }
  }

  internal override float HeightFactor
  {
    get { return TableAccessor.ReadFloat(5); }
  }
}
