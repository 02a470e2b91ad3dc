// Stands in for the phone: Silverlight's System.Windows.Controls, plain and non-drawing.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// Always true here; Silverlight's Focus returns false when the control cannot take focus.
        /// </summary>
        public bool Focus() { return true; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public IList<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextChangedEventArgs : RoutedEventArgs { }

    public class TextBox : Control
    {
        private string text = "";

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                if (text == value) return;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    public class Slider : Control
    {
        private double value;

        public event EventHandler<RoutedPropertyChangedEventArgs<double>> ValueChanged;

        /// <summary>
        /// Changing Minimum or Maximum does not re-clamp Value here, unlike Silverlight's
        /// RangeBase, which coerces Value into the new range.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;

        public double Value
        {
            get { return value; }
            set
            {
                var old = this.value;
                this.value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (this.value != old) ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, this.value));
            }
        }
    }

    public class ItemCollection : Collection<object> { }

    public class ItemsControl : Control
    {
        public ItemCollection Items { get; } = new ItemCollection();
    }

    public class ListBox : ItemsControl { }
}
