namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Messages of the errors a view model throws.
    /// </summary>
    public static class ExceptionMessages
    {
        public const string InValidModelType = "The model is not of the correct type.";
    }
}
