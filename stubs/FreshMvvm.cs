// Stand-in for the FreshMvvm package, which no registry here serves: only the members that
// LPGFinderApp calls, written from those calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    /// <summary>
    /// The container: registered types are built with constructor injection, and an unregistered
    /// concrete class is built the same way.
    /// </summary>
    public class FreshIOC
    {
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        public static FreshIOC Container { get; } = new FreshIOC();

        public Registration Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            return _registrations[typeof(TInterface)] = new Registration(() => Build(typeof(TImplementation)));
        }

        public Registration Register<T>(T instance)
        {
            return _registrations[typeof(T)] = new Registration(() => instance);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            return _registrations.TryGetValue(type, out var registration) ? registration.Create() : Build(type);
        }

        private object Build(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new InvalidOperationException($"Nothing is registered for {type}.");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        public class Registration
        {
            internal Func<object> Create;

            internal Registration(Func<object> create)
            {
                Create = create;
            }

            public Registration AsSingleton()
            {
                var instance = new Lazy<object>(Create);
                Create = () => instance.Value;
                return this;
            }
        }
    }

    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public PageModelCoreMethods CoreMethods { get; private set; }

        /// <summary>
        /// The page model that pushed this one; it gets ReverseInit when this one is popped.
        /// </summary>
        internal FreshBasePageModel PreviousPageModel { get; set; }

        public virtual void Init(object initData)
        {
        }

        public virtual void ReverseInit(object returnedData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void Attach(Page page)
        {
            CoreMethods = new PageModelCoreMethods(page, this);
            page.BindingContext = this;
            page.Appearing += ViewIsAppearing;
        }
    }

    public class PageModelCoreMethods
    {
        private readonly Page _page;
        private readonly FreshBasePageModel _pageModel;

        internal PageModelCoreMethods(Page page, FreshBasePageModel pageModel)
        {
            _page = page;
            _pageModel = pageModel;
        }

        public async Task PushPageModel<T>(object data = null) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            ((FreshBasePageModel)page.BindingContext).PreviousPageModel = _pageModel;
            await _page.Navigation.PushAsync(page);
        }

        public Task PopPageModel(bool modal = false)
        {
            return PopPageModel(null, modal);
        }

        /// <summary>
        /// The modal flag is ignored, so only the navigation stack is popped, where FreshMvvm pops
        /// the modal stack when the flag is true.
        /// </summary>
        public async Task PopPageModel(object data, bool modal = false)
        {
            await _page.Navigation.PopAsync();
            _pageModel.PreviousPageModel?.ReverseInit(data);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return _page.DisplayActionSheet(title, cancel, destruction, buttons);
        }
    }

    public static class FreshPageModelResolver
    {
        /// <summary>
        /// Finds the page by name: LPGFinderApp.PageModels.XPageModel gives LPGFinderApp.Pages.XPage.
        /// </summary>
        public static Page ResolvePageModel<T>(object initData = null) where T : FreshBasePageModel
        {
            var pageModel = FreshIOC.Container.Resolve<T>();
            var pageType = typeof(T).Assembly.GetType(typeof(T).FullName.Replace("PageModel", "Page"), true);
            var page = (Page)Activator.CreateInstance(pageType);
            pageModel.Attach(page);
            pageModel.Init(initData);
            return page;
        }
    }

    /// <summary>
    /// Only a NavigationPage here, where FreshMvvm's container also registers itself in the
    /// container as the navigation service.
    /// </summary>
    public class FreshNavigationContainer : NavigationPage
    {
        public FreshNavigationContainer(Page page) : base(page)
        {
        }
    }
}
