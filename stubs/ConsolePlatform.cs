// Stand-in for the phone's Xamarin.Forms platform (its renderers and UI thread), which cannot run
// here: the current page is shown as text and taps are typed. The thread that calls Init is the UI
// thread; what the app posts to it runs until the app is idle or waits for a dialog's answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public class ConsolePlatform : SynchronizationContext, IPlatformServices, ISystemResourcesProvider
    {
        private readonly Queue<Action> _work = new Queue<Action>();
        private readonly Thread _uiThread = Thread.CurrentThread;
        private readonly List<Action<string>> _targets = new List<Action<string>>();
        private int _operations;
        private Page _shownPage;
        private string _dialog;
        private string[] _dialogButtons;
        private Action<string> _answerDialog;

        static ConsolePlatform()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(ConsolePlatform), Page.AlertSignalName, (page, alert) =>
                Instance.Ask(string.Join(": ", new[] { alert.Title, alert.Message }.Where(text => !string.IsNullOrEmpty(text))), answer => alert.SetResult(answer != null && answer == alert.Accept), alert.Accept, alert.Cancel));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(ConsolePlatform), Page.ActionSheetSignalName, (page, sheet) =>
                Instance.Ask(sheet.Title, sheet.SetResult, sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).ToArray()));
        }

        private static ConsolePlatform Instance => (ConsolePlatform)Device.PlatformServices;

        public static Page CurrentPage
        {
            get
            {
                var page = Application.Current.MainPage;
                while (page is IPageContainer<Page> container)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        public static ConsolePlatform Init()
        {
            var platform = new ConsolePlatform();
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            SetSynchronizationContext(platform);
            return platform;
        }

        public void LoadApplication(Application application)
        {
            Application.Current = application;
            Show();
        }

        /// <summary>
        /// Typed lines until "quit" or the end of the input.
        /// </summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                Type(line);
            }
        }

        /// <summary>
        /// A number taps that button or row (or picks that answer of a dialog), "N text" types into
        /// entry N, "back" goes back and an empty line shows the screen again.
        /// </summary>
        public void Type(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var isNumber = int.TryParse(words[0], out var number) && number > 0;
            if (words[0].Length == 0)
            {
            }
            else if (_answerDialog != null)
            {
                var answer = _answerDialog;
                _answerDialog = null;
                answer(isNumber && number <= _dialogButtons.Length ? _dialogButtons[number - 1] : null);
            }
            else if (words[0] == "back")
            {
                _shownPage.Navigation.PopAsync();
            }
            else if (isNumber && number <= _targets.Count)
            {
                _targets[number - 1](words.Length > 1 ? words[1] : string.Empty);
            }
            Show();
        }

        private void Show()
        {
            Settle();
            _targets.Clear();
            if (UserDialogs.LoadingShown != null)
            {
                Console.WriteLine($"-- (loading) {UserDialogs.LoadingShown}");
            }
            if (_answerDialog != null)
            {
                Console.WriteLine($"-- {_dialog}");
                Console.WriteLine(string.Join("  ", _dialogButtons.Select((button, i) => $"[{i + 1}] {button}")));
                return;
            }
            Console.WriteLine($"== {_shownPage.Title} ==");
            foreach (var line in Describe(_shownPage))
            {
                Console.WriteLine(line);
            }
        }

        private IEnumerable<string> Describe(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        yield return label.Text;
                    }
                    yield break;
                case Button button:
                    yield return Target(_ => button.SendClicked()) + button.Text;
                    yield break;
                case Entry entry:
                    yield return Target(text => entry.Text = text) + $"{entry.Placeholder}: {entry.Text}";
                    yield break;
                case ListView list:
                    var cells = list.TemplatedItems.Cast<Cell>().ToList();
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var row = i;
                        var selected = Equals(cells[row].BindingContext, list.SelectedItem) ? "* " : string.Empty;
                        yield return Target(_ => list.NotifyRowTapped(row, cells[row])) + selected + string.Join(" | ", Describe(cells[row]));
                    }
                    yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var line in Describe(child))
                {
                    yield return line;
                }
            }
        }

        private string Target(Action<string> tap)
        {
            _targets.Add(tap);
            return $"[{_targets.Count}] ";
        }

        private void Ask(string dialog, Action<string> answer, params string[] buttons)
        {
            _dialog = dialog;
            _dialogButtons = buttons.Where(button => button != null).ToArray();
            _answerDialog = answer;
        }

        /// <summary>
        /// Runs the posted work until no operation of the app is running, or one waits for a dialog.
        /// </summary>
        private void Settle()
        {
            while (true)
            {
                Action next = null;
                lock (_work)
                {
                    if (_work.Count > 0)
                    {
                        next = _work.Dequeue();
                    }
                }
                if (next != null)
                {
                    next();
                    continue;
                }
                if (ShowCurrentPage())
                {
                    continue;
                }
                lock (_work)
                {
                    if (_work.Count == 0)
                    {
                        if (_operations == 0 || _answerDialog != null)
                        {
                            return;
                        }
                        Monitor.Wait(_work);
                    }
                }
            }
        }

        /// <summary>
        /// Sends Disappearing and Appearing as a platform does when the current page changes.
        /// </summary>
        private bool ShowCurrentPage()
        {
            var page = CurrentPage;
            if (page == _shownPage)
            {
                return false;
            }
            _shownPage?.SendDisappearing();
            _shownPage = page;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            return true;
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (_work)
            {
                _work.Enqueue(() => callback(state));
                Monitor.Pulse(_work);
            }
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            Post(_ => { }, null);
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _uiThread;

        /// <summary>
        /// Always reports Android, so code that branches on the platform takes the Android path
        /// here.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Unspecified, where a device reports its own light or dark theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action)
        {
            Post(_ => action(), null);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Gives 14 for every named size, where a real platform gives a different size for each
            // NamedSize.
            return 14;
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Returns an empty request without measuring anything, where a platform measures the
            // native view.
            return new SizeRequest();
        }

        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }

        /// <summary>
        /// Throws, whereas a real platform gives a ticker that drives Xamarin.Forms animations, so
        /// an animation fails here.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Throws, whereas Device.OpenUri on a device hands the URI to the browser or another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        /// <summary>
        /// Throws, whereas Device.StartTimer on a device runs the callback again after each
        /// interval for as long as it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();
    }
}
