using System.Data;
using System.Windows;

namespace FeatureLampSelection
{
    /// <summary>
    /// Provides a method for reporting changed properties back to the Main view model for event propagation.
    /// </summary>
    public class LampDataViewModel : FeatureGenerics.ViewModelBase
    {
        #region Fields

        public const string NetworkLayoutPropertyName = "NetworkLayout";

        #endregion

        #region Properties

        private DataTable _dataTable;

        public DataTable LampData
        {
            get { return _dataTable; }
            set
            {
                // Compares by reference, so assigning the same table again raises no change and
                // edits inside the table are not announced here.
                if (LampData != value)
                {
                    _dataTable = value;
                    // The name must match the property exactly or the screen will not refresh.
                    this.RaisePropertyChanged("LampData");
                }
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Default Ctor.  This is used when the compiler is in design mode.  Don't delete it!
        /// </summary>
        public LampDataViewModel()
        { 
        
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="data"></param>
        public LampDataViewModel(DataTable data)
        {
            // Goes through the setter, so a null table leaves LampData null and raises nothing.
            LampData = data;

        }

        #endregion
    }
}
