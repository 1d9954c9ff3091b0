/// <summary>
/// Property data source with the default properties.
/// </summary>
internal class BasePropertyDataSource : PropertyDataSource
{
}
