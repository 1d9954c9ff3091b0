// Placeholder for the label's hidden text table: the real texts are not in the source, so each
// read gives back the member's name followed by the number asked for.
internal static class TextTable
{
  internal static string aw(int index)
  {
    return "aw" + index;
  }
}
