// Stand-in for the Acr.UserDialogs package, which no registry here serves: questions go to the
// current page's DisplayAlert, so the platform answers them; the rest is written to standard output.
// The loading overlay stays up from its Show to its Hide, and the platform shows it over the page.
using System;
using System.Threading.Tasks;
using Stubs;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        IProgressDialog Loading(string title = null);
        void ShowSuccess(string message, int timeoutMillis);
        void ShowError(string message, int timeoutMillis);
        Task<bool> ConfirmAsync(ConfirmConfig config);
        Task AlertAsync(string message, string title = null);
    }

    public interface IProgressDialog
    {
        void Show();
        void Hide();
    }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// The loading overlay's title while it is up, else null.
        /// </summary>
        public static string LoadingShown { get; private set; }

        public void ShowLoading(string title = null)
        {
            LoadingShown = title ?? string.Empty;
            Console.WriteLine($"(loading) {title}");
        }

        public void HideLoading()
        {
            LoadingShown = null;
        }

        public IProgressDialog Loading(string title = null)
        {
            var dialog = new ProgressDialog { Title = title };
            dialog.Show();
            return dialog;
        }

        public void ShowSuccess(string message, int timeoutMillis)
        {
            Console.WriteLine($"(success) {message}");
        }

        public void ShowError(string message, int timeoutMillis)
        {
            Console.WriteLine($"(error) {message}");
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            return ConsolePlatform.CurrentPage.DisplayAlert(null, config.Message, config.OkText, config.CancelText);
        }

        public Task AlertAsync(string message, string title = null)
        {
            return ConsolePlatform.CurrentPage.DisplayAlert(title, message, "OK");
        }

        private class ProgressDialog : IProgressDialog
        {
            public string Title;

            public void Show()
            {
                Instance.ShowLoading(Title);
            }

            public void Hide()
            {
                Instance.HideLoading();
            }
        }
    }
}
