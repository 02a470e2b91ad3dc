// Stands in for the phone: Microsoft.Phone, the phone toolkit and the Marketplace licence, plain and non-drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public Shell.ApplicationBar ApplicationBar { get; set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        // Returns whether the page cancelled the hardware Back key.
        internal bool RaiseBackKeyPress()
        {
            var e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            return e.Cancel;
        }
    }

    // Navigates as the phone does: "/Name.xaml?query" is the page packaged under that name at the app's root.
    public class PhoneApplicationFrame : Control
    {
        private readonly Stack<Tuple<PhoneApplicationPage, Uri>> backStack = new Stack<Tuple<PhoneApplicationPage, Uri>>();

        public PhoneApplicationFrame()
        {
            if (Application.Current.Frame == null) Application.Current.Frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public object Content { get; private set; }
        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }

        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.Split('?');
            var package = Application.Current.GetType().Assembly;
            var xaml = package.GetManifestResourceStream(parts[0].TrimStart('/'));
            if (xaml == null)
            {
                var e = new NavigationFailedEventArgs(source, new InvalidOperationException("No XAML was found at the location '" + source + "'."));
                NavigationFailed?.Invoke(this, e);
                if (!e.Handled) throw e.Exception;
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(package.GetType(XamlLoader.ClassOf(xaml)));
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext((parts.Length > 1 ? parts[1].Split('&') : new string[0])
                .Select(pair => pair.Split('=')).ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "")));
            if (Content != null) backStack.Push(Tuple.Create((PhoneApplicationPage)Content, CurrentSource));
            Show(page, source);
            return true;
        }

        public void GoBack()
        {
            if (backStack.Count == 0) throw new InvalidOperationException("There is no page to go back to.");
            var entry = backStack.Pop();
            Show(entry.Item1, entry.Item2);
        }

        private void Show(PhoneApplicationPage page, Uri source)
        {
            Content = page;
            CurrentSource = source;
            Navigated?.Invoke(this, new NavigationEventArgs(page, source));
            // The page gets no OnNavigatedTo or OnNavigatedFrom call here, as it would from the
            // phone's frame; Loaded is raised at once, right after Navigated.
            page.RaiseLoaded();
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }

    public class PhoneTextBox : TextBox { }

    public class ContextMenu : ItemsControl { }

    public class MenuItem : ItemsControl
    {
        public object Header { get; set; }
    }

    public static class ContextMenuService
    {
        private static readonly ConditionalWeakTable<DependencyObject, ContextMenu> menus = new ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject element) { return menus.TryGetValue(element, out var menu) ? menu : null; }
        public static void SetContextMenu(DependencyObject element, ContextMenu value) { menus.AddOrUpdate(element, value); }
    }

    public static class TiltEffect
    {
        // The tilt is only drawn; the stand-in draws nothing.
        public static void SetIsTiltEnabled(DependencyObject element, bool value) { }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public sealed class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// Only Launching and Closing can be raised here; Activated and Deactivated never fire, so
        /// the app is never deactivated and resumed as it is on the phone.
        /// </summary>
        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; } = "";
        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public string BackContent { get; set; }
        public string BackTitle { get; set; }
    }

    public sealed class ShellTile
    {
        // Pins a tile to Start: here it is printed, with the link that starting from it opens.
        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            // There is no check for a tile already pinned with this link, which the phone rejects
            // with InvalidOperationException.
            Console.WriteLine("tile: " + initialData.Title + " -> " + navigationUri);
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        // The stand-in answers trial; only a test's own call may set it otherwise.
        internal static bool Trial = true;

        public bool IsTrial() { return Trial; }
    }
}
