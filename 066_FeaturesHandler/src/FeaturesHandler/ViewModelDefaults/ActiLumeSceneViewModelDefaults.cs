namespace FeaturesHandler.ViewModelDefaults
{ 
	/// <summary>
	/// Fixed bounds for the dimming level on the scene screen, read from resources each time they
	/// are used.
	/// </summary>
	public static  class ActiLumeSceneViewModelDefaults
    {
		/// <summary>
		/// To DimmingLevel for ActiLume Scene
		/// </summary>
		public static  int MinDimLevel => ResourceReader.GetInt(0);

		/// <summary>
		/// To Display Setoint Value for ActiLume Scene
		/// </summary>
		public static  int MaxDimLevel => ResourceReader.GetInt(86);
    }
}
