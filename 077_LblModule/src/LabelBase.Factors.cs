internal abstract partial class LabelBase
{
  /// <summary>
  /// Per-label factors that WidthPixels and HeightPixels multiply by the shared table value.
  /// </summary>
  internal abstract float WidthFactor { get; }

  internal abstract float HeightFactor { get; }
}
