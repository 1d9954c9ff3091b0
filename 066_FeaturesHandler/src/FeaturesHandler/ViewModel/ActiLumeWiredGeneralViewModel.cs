using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// ViewMmodel data bindable version of a ActiLume Wired General Features
    /// </summary>
    public sealed class ActiLumeWiredGeneralViewModel : ActiLumeWiredGeneralViewModelData
    {
        #region Constructors and Destructor

        /// <summary>
        /// Create an ActiLumeWiredGeneralViewModel
        /// </summary>
        /// <param name="featureId">Unique feature identifier</param>
        /// <param name="readableName">Readable name of the VM</param>
        /// <param name="featureVersion">Feature vesion, 1 if null</param>
        /// <param name="featureIdExtension">Extention of unique feature id, if 0 or null then no extention is used</param>
        /// <param name="availableModes">The available modes</param>
        public ActiLumeWiredGeneralViewModel(
            string featureId,
            string readableName,
            List<int> availableModes,
            int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, availableModes, featureVersion, featureIdExtension)
        {
            // Events are hooked only after the base constructor has built the data.
            SubscribeEvents();
        }
        
        #endregion ConstructorsAndDestructor
        #region Methods
        
        #region ViewModelGeneric

        /// <summary>
        /// Copy from generic viewModel to this
        /// </summary>
        /// <param name="model">Medel to copy from</param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached during the base copy so the copy itself raises no per-field
            // handling; one change notice is sent before they are hooked up again.
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
        
        #endregion VM
        #endregion
    }
}
