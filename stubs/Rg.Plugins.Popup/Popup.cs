// Stand-in for Rg.Plugins.Popup (not served here): same assembly name and namespaces as the XAML
// names. Popup pages are kept on a stack that the device stand-in shows over the current page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        internal static bool Inicializado { get; private set; }

        /// <summary>
        /// Only sets the flag that Instance checks; the library's Init also sets up its Android
        /// platform support.
        /// </summary>
        public static void Init(Android.Content.Context context)
        {
            Inicializado = true;
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        /// <summary>
        /// Only Center is defined here; the library also has Top, Bottom, Left and Right.
        /// </summary>
        Center
    }

    public interface IPopupAnimation
    {
    }

    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        public IPopupAnimation Animation { get; set; }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        private static readonly IPopupNavigation instancia = new NavegacionPopup();

        public static IPopupNavigation Instance
        {
            get
            {
                if (!Popup.Inicializado)
                    throw new InvalidOperationException("You MUST call Rg.Plugins.Popup.Popup.Init(); prior to using it.");
                return instancia;
            }
        }

        private sealed class NavegacionPopup : IPopupNavigation
        {
            private readonly List<PopupPage> pila = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => pila.AsReadOnly();

            /// <summary>
            /// animate is ignored and nothing is shown or animated; the library displays the page
            /// above the current one.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (pila.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                page.Parent = Application.Current;
                pila.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (pila.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                var pagina = pila[pila.Count - 1];
                pila.RemoveAt(pila.Count - 1);
                pagina.SendDisappearing();
                pagina.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}
