using Microsoft.Practices.ServiceLocation;
using GalaSoft.MvvmLight.Ioc;

namespace MKey.ViewModel
{
    class ViewModelLocator
    {
        /// <summary>
        /// Runs once, before any static member is first used, so the view-models are registered
        /// before a getter resolves them.
        /// </summary>
        static ViewModelLocator()
        {
            // The getters resolve through ServiceLocator.Current, which this line points at
            // SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Register view-models
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<ActivationViewModel>();
            SimpleIoc.Default.Register<BindingViewModel>();
        }

        /// <summary>
        ///     Gets the <see cref="MainViewModel" /> view-model instance.
        /// </summary>
        public static MainViewModel Main
        {
            // SimpleIoc returns the same cached instance on every call, so screens share one
            // view-model.
            get { return ServiceLocator.Current.GetInstance<MainViewModel>(); }
        }

        /// <summary>
        ///     Gets the <see cref="ActivationViewModel" /> view-model instance.
        /// </summary>
        public static ActivationViewModel Activation
        {
            get { return ServiceLocator.Current.GetInstance<ActivationViewModel>(); }
        }

        /// <summary>
        ///     Gets the <see cref="BindingViewModel" /> view-model instance.
        /// </summary>
        public static BindingViewModel Binding
        {
            get { return ServiceLocator.Current.GetInstance<BindingViewModel>(); }
        }

        /// <summary>
        ///     Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
            
        }
    }
}
