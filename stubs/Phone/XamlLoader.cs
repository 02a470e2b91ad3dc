// Stands in for the phone: Silverlight's run-time XAML loader behind Application.LoadComponent. It builds the
// elements that the stand-in holds, sets the attributes they hold, joins event attributes to the named handlers,
// and skips theme resources ({StaticResource ...}) and whatever else it doesn't hold.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces = { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows" };
        private static readonly string[] ContentProperties = { "Children", "Content", "Buttons" };

        internal static string ClassOf(Stream xaml) { return (string)XDocument.Load(xaml).Root.Attribute(X + "Class"); }

        // resourceLocator is "/Assembly;component/Name.xaml": the XAML packaged under Name.xaml in the component's assembly.
        internal static void Load(object component, Uri resourceLocator)
        {
            var path = resourceLocator.OriginalString;
            var name = path.Substring(path.IndexOf(";component/") + ";component/".Length);
            using (var xaml = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                if (xaml == null) throw new IOException("Cannot locate resource '" + name + "'.");
                var names = new Dictionary<string, object>();
                if (component is FrameworkElement element) element.NameScope = names;
                Build(component, XDocument.Load(xaml).Root, component, names);
            }
        }

        private static void Build(object target, XElement element, object root, Dictionary<string, object> names)
        {
            var type = target.GetType();
            // Attribute values go through Convert.ChangeType, so strings, numbers and bools set,
            // but an enum, brush or other value Silverlight converts with a type converter throws
            // InvalidCastException here.
            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || attribute.Value.StartsWith("{")) continue;
                var local = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement named) named.Name = attribute.Value;
                }
                else if (attribute.Name.Namespace != XNamespace.None) continue;
                else if (type.GetEvent(local) is EventInfo handler)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                else if (type.GetProperty(local) is PropertyInfo property && property.CanWrite)
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (var child in element.Elements())
            {
                var local = child.Name.LocalName;
                var dot = local.IndexOf('.');
                // The content property is the first of Children, Content and Buttons that the type
                // has, where Silverlight reads the type's ContentProperty attribute.
                var property = type.GetProperty(dot < 0 ? ContentProperties.FirstOrDefault(p => type.GetProperty(p) != null) ?? "" : local.Substring(dot + 1));
                if (property == null) continue;
                foreach (var item in dot < 0 ? new[] { child } : child.Elements())
                {
                    var value = Create(item, root, names);
                    if (value == null) continue;
                    if (property.GetValue(target) is IList list) list.Add(value);
                    else property.SetValue(target, value);
                }
            }
        }

        private static object Create(XElement element, object root, Dictionary<string, object> names)
        {
            var ns = element.Name.NamespaceName;
            var namespaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] } : PresentationNamespaces;
            var type = namespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + element.Name.LocalName)).FirstOrDefault(t => t != null);
            // Silverlight's parser throws XamlParseException for an unknown element type.
            if (type == null) return null;
            var created = Activator.CreateInstance(type);
            Build(created, element, root, names);
            return created;
        }
    }
}
