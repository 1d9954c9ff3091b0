// Placeholder for the label's hidden constant table: the real values are not in the source, so
// each read gives back the index it was asked for.
internal static class TableAccessor
{
  internal static int ReadInt(int index)
  {
    return index;
  }

  internal static float ReadFloat(int index)
  {
    return index;
  }
}
