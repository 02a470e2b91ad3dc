// Stands in for the phone's shell: starts the app on the manifest's start page, or on a link as a pinned tile
// does, then reads one command a line and prints the page shown after the start and after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

/// <summary>
/// Main raises Launching and navigates to args[0] or the manifest's DefaultTask page, then hands
/// each non-blank input line to Command, which resolves its target on the current page up front, so
/// a bad name or number prints "? " and the line instead of acting. Dispatch runs each action,
/// passing an escaping exception to RaiseUnhandledException, whose false result makes Main return
/// 1. Print then lists the page link, fields, list rows and app bar; Back sets the shared ended
/// flag.
/// </summary>
public static class Program
{
    private static bool ended;

    public static int Main(string[] args)
    {
        var app = new SecurityCard.App();
        var frame = app.Frame;
        var service = PhoneApplicationService.Current;
        ended = false;
        var start = args.Length > 0 ? args[0] : "/" + XDocument.Load(app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
            .Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
        if (!Dispatch(app, () => { service.RaiseLaunching(); frame.Navigate(new Uri(start, UriKind.Relative)); })) return 1;
        Print(frame);
        for (string line; (line = Console.ReadLine()) != null; )
        {
            if (line.Trim() == "") continue;
            Action command;
            try { command = Command(frame, line.Trim()); }
            catch (Exception) { Console.WriteLine("? " + line); continue; }
            if (!Dispatch(app, command)) return 1;
            if (ended) return 0;
            Print(frame);
        }
        service.RaiseClosing();
        return 0;
    }

    // Runs what the app does; an exception that escapes it goes to Application.UnhandledException, and unless
    // the app handles it, the app ends.
    private static bool Dispatch(Application app, Action action)
    {
        try { action(); return true; }
        catch (Exception e) { return app.RaiseUnhandledException(e); }
    }

    // Finds what a command acts on, and returns the action.
    private static Action Command(PhoneApplicationFrame frame, string line)
    {
        var page = (PhoneApplicationPage)frame.Content;
        var words = line.Split(' ');
        string Rest(int from) => string.Join(" ", words.Skip(from));
        T Find<T>(string name) where T : class => page.FindName(name) as T ?? throw new ArgumentException(name);
        UIElement Item(string list, string n) => (UIElement)Find<ItemsControl>(list).Items[int.Parse(n) - 1];
        switch (words[0])
        {
            case "type":
                if (page.FindName(words[1]) is PasswordBox password) return () => password.Password = Rest(2);
                var box = Find<TextBox>(words[1]);
                return () => box.Text = Rest(2);
            case "slide":
                var slider = Find<Slider>(words[1]);
                var value = double.Parse(words[2]);
                return () => slider.Value = value;
            case "click":
                var item = page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Concat(page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).First(b => b.Text == Rest(1));
                return item.RaiseClick;
            case "tap":
                return Item(words[1], words[2]).RaiseTap;
            case "hold":
                var menu = ContextMenuService.GetContextMenu(Item(words[1], words[2]));
                return menu.Items.Cast<MenuItem>().First(m => (string)m.Header == Rest(3)).RaiseTap;
            case "back":
                return () => ended = Back(frame);
            case "show":
                return () => { };
        }
        throw new ArgumentException(line);
    }

    // The hardware Back key: the page may cancel it; on the first page it ends the app. Returns whether the app ended.
    private static bool Back(PhoneApplicationFrame frame)
    {
        if (((PhoneApplicationPage)frame.Content).RaiseBackKeyPress()) return false;
        if (frame.CanGoBack) { frame.GoBack(); return false; }
        PhoneApplicationService.Current.RaiseClosing();
        return true;
    }

    private static void Print(PhoneApplicationFrame frame)
    {
        var page = (PhoneApplicationPage)frame.Content;
        Console.WriteLine(frame.CurrentSource);
        foreach (var element in Tree(page.Content))
        {
            var name = (element as FrameworkElement)?.Name;
            if (element is TextBlock text) Console.WriteLine(name == "" ? text.Text : name + ": " + text.Text);
            else if (element is TextBox box) Console.WriteLine(name + ": " + box.Text);
            else if (element is PasswordBox password) Console.WriteLine(name + ": " + new string('*', password.Password.Length));
            else if (element is Slider slider) Console.WriteLine(name + ": " + slider.Value);
            else if (element is ListBox list)
                for (int i = 0; i < list.Items.Count; i++)
                    Console.WriteLine(name + " " + (i + 1) + ": " + string.Join(" ", Tree(list.Items[i]).OfType<TextBlock>().Select(t => t.Text)));
        }
        if (page.ApplicationBar == null) return;
        foreach (ApplicationBarMenuItem button in page.ApplicationBar.Buttons) Console.WriteLine("button: " + button.Text);
        foreach (ApplicationBarMenuItem item in page.ApplicationBar.MenuItems) Console.WriteLine("menu: " + item.Text);
    }

    private static IEnumerable<object> Tree(object element)
    {
        var children = element is Panel panel ? panel.Children : element is UserControl control && control.Content != null ? new[] { control.Content } : new UIElement[0];
        return new[] { element }.Concat(children.SelectMany(Tree));
    }
}
