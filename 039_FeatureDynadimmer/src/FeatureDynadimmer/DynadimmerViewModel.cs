/*
 * Adds a demo light level to the Dynadimmer view model data and raises DemoPowerLevelChanged with
 * that level each time it is set. Subscribing to the base is guarded by a flag, so the
 * constructor, Copy and outside callers can subscribe or unsubscribe repeatedly while the base
 * methods run only on a real change of state. Copy drops the subscription while the base copies
 * values in, then restores it and signals a change.
 */
using System;
using System.Threading;
using FeatureGenerics.ViewModel;

namespace FeatureDynadimmer
{
    public sealed class DynadimmerViewModel : DynadimmerViewModelData
    {
        public DynadimmerViewModel(string featureId, string readableName,
            int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// True from the constructor's SubscribeEvents until an UnsubscribeEvents; it keeps a
        /// second subscribe or unsubscribe from reaching the base.
        /// </summary>
        private bool _subscribed = false;

        public int DemoLightLevel
        {
            get { return _demoLightLevel; }
            // Raises DemoPowerLevelChanged on every assignment, even one that repeats the current
            // value.
            set
            {
                _demoLightLevel = value;
                OnDemoPowerLevelChanged();
            }
        }
        private int _demoLightLevel;

        private EventHandler<DemoEventArgs> _demoPowerLevelChanged;
        public event EventHandler<DemoEventArgs> DemoPowerLevelChanged
        {
            add
            {
                EventHandler<DemoEventArgs> prevHandler;
                EventHandler<DemoEventArgs> currentHandler = _demoPowerLevelChanged;
                // Lock-free add: combine onto a snapshot and publish it only if the field still
                // holds that snapshot; if another thread changed it meanwhile, retry with the
                // newer list so no handler is lost.
                do
                {
                    prevHandler = currentHandler;
                    EventHandler <DemoEventArgs> newHandler = (EventHandler<DemoEventArgs>)Delegate.Combine(prevHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _demoPowerLevelChanged,
                        newHandler, prevHandler);
                } while (currentHandler != prevHandler);
            }
            remove
            {
                EventHandler<DemoEventArgs> prevHandler;
                EventHandler<DemoEventArgs> currentHandler = _demoPowerLevelChanged;
                // Same compare-and-swap retry as add, removing from whichever list is current.
                do
                {
                    prevHandler = currentHandler;
                    EventHandler <DemoEventArgs> newHandler = (EventHandler<DemoEventArgs>)Delegate.Remove(prevHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _demoPowerLevelChanged,
                        newHandler, prevHandler);
                } while (currentHandler != prevHandler);
            }
        }
        /// <summary>
        /// Copy this viewmodel
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }

        public override void SubscribeEvents()
        {
            if (!_subscribed)
            {
                base.SubscribeEvents();
                _subscribed = true;
            }
        }

        public override void UnsubscribeEvents()
        {
            if (_subscribed)
            {
                base.UnsubscribeEvents();
                _subscribed = false;
            }
        }

        void OnDemoPowerLevelChanged()
        {
            // The field is read once into a local, so a concurrent remove between the null check
            // and the call cannot leave a null to invoke.
            EventHandler<DemoEventArgs> handler = _demoPowerLevelChanged;
            if (null == handler) return;
            handler(this, new DemoEventArgs() { LightLevel = this.DemoLightLevel });
        }
    }
}
