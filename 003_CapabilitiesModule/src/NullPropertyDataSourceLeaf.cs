/// <summary>
/// Property data source without property data.
/// </summary>
internal class NullPropertyDataSourceLeaf : NullPropertyDataSourceChild
{
}
