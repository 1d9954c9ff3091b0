namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// The program that made a project file (<see cref="ProjectFile.ToolName"/>); the feature file
    /// names the same tool in its ToolType.
    /// </summary>
    public enum ToolName
    {
        LMT
    }
}
