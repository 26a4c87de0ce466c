// Stand-in for the Windows Runtime platform's Windows.UI.Xaml.Markup on plain .NET, with the loader behind
// Application.LoadComponent: it reads a screen's .xaml from the assembly's embedded resources, builds the stand-in
// control tree from its elements and plain attributes, and hands each element that has a name or an event to the
// component's IComponentConnector.Connect, numbered 1, 2, ... in document order, as the XAML compiler numbers them.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Markup
{
    public interface IComponentConnector
    {
        void Connect(int connectionId, object target);
    }

    public interface IComponentConnector2
    {
        IComponentConnector GetBindingConnector(int connectionId, object target);
    }

    public interface IXamlType
    {
        string FullName { get; }
        Type UnderlyingType { get; }
        object ActivateInstance();
    }

    public interface IXamlMetadataProvider
    {
        IXamlType GetXamlType(Type type);
        IXamlType GetXamlType(string fullName);
        XmlnsDefinition[] GetXmlnsDefinitions();
    }

    public struct XmlnsDefinition
    {
        public string XmlNamespace;
        public string Namespace;
    }

    public static class XamlReader
    {
        const string X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] DefaultNamespaces = { "Windows.UI.Xaml.Controls", "Windows.UI.Xaml.Controls.Primitives", "Windows.UI.Xaml.Documents", "Windows.UI.Xaml.Shapes", "Windows.UI.Xaml.Media", "Windows.UI.Xaml.Media.Animation", "Windows.UI.Xaml" };

        internal static void LoadInto(object component, Uri resourceLocator)
        {
            string suffix = "." + resourceLocator.AbsolutePath.TrimStart('/').Replace('/', '.');
            var assembly = component.GetType().Assembly;
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("No XAML resource for " + resourceLocator);
            XDocument doc;
            using (var stream = assembly.GetManifestResourceStream(name)) doc = XDocument.Load(stream);
            int id = 0;
            Fill(component, doc.Root, component as IComponentConnector, ref id);
        }

        static void Fill(object target, XElement element, IComponentConnector connector, ref int id)
        {
            bool connect = false;
            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration) continue;
                string local = attribute.Name.LocalName;
                if (attribute.Name.Namespace == X)
                {
                    if (local == "Name") { if (target.GetType().GetProperty("Name") != null) SetProperty(target, "Name", attribute.Value); connect = true; }
                    continue;
                }
                if (attribute.Name.Namespace != XNamespace.None) continue;
                if (local.Contains('.')) { SetAttached(element, local, target, attribute.Value); continue; }
                if (target.GetType().GetEvent(local) != null) { connect = true; continue; }
                SetProperty(target, local, attribute.Value);
            }
            if (connect && element.Parent != null) connector?.Connect(++id, target);

            foreach (var child in element.Elements())
            {
                string local = child.Name.LocalName;
                if (local.Contains('.'))
                {
                    var prop = target.GetType().GetProperty(local.Substring(local.IndexOf('.') + 1));
                    var current = prop.GetValue(target);
                    foreach (var inner in child.Elements())
                    {
                        var value = Create(inner, connector, ref id);
                        if (current is IList list && !(value is IList)) list.Add(value);
                        else prop.SetValue(target, value);
                    }
                    continue;
                }
                AddContent(target, Create(child, connector, ref id));
            }
            if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value) && target.GetType().GetProperty("Text") is PropertyInfo text)
            {
                text.SetValue(target, element.Value);
            }
        }

        static object Create(XElement element, IComponentConnector connector, ref int id)
        {
            var instance = Activator.CreateInstance(FindType(element.Name));
            Fill(instance, element, connector, ref id);
            return instance;
        }

        static Type FindType(XName name)
        {
            string ns = name.NamespaceName;
            var candidates = ns.StartsWith("using:") ? new[] { ns.Substring(6) } : DefaultNamespaces;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var candidate in candidates)
                {
                    var type = assembly.GetType(candidate + "." + name.LocalName);
                    if (type != null) return type;
                }
            }
            throw new InvalidOperationException("Unknown XAML element " + name);
        }

        static void AddContent(object parent, object child)
        {
            switch (parent)
            {
                case Panel p: p.Children.Add((UIElement)child); break;
                case ContentControl c: c.Content = child; break;
                case UserControl u: u.Content = (UIElement)child; break;
                case Border b: b.Child = (UIElement)child; break;
                case Windows.UI.Xaml.Controls.Primitives.Popup pop: pop.Child = (UIElement)child; break;
                case TextBlock t: t.Inlines.Add((Documents.Inline)child); break;
                case Documents.Span s: s.Inlines.Add((Documents.Inline)child); break;
                case ComboBox combo: combo.Items.Add(child); break;
                default: throw new InvalidOperationException(parent.GetType().Name + " holds no content");
            }
        }

        static void SetAttached(XElement element, string name, object target, string value)
        {
            string owner = name.Substring(0, name.IndexOf('.')), property = name.Substring(name.IndexOf('.') + 1);
            var type = FindType(XName.Get(owner, element.Name.NamespaceName.StartsWith("using:") ? "" : element.Name.NamespaceName));
            var setter = type.GetMethod("Set" + property, BindingFlags.Public | BindingFlags.Static);
            // An attached property whose owner has no public static Set method is skipped silently
            // here, whereas the platform's XAML parser reports such a member as an error.
            if (setter == null) return;
            var parameters = setter.GetParameters();
            setter.Invoke(null, new[] { target, Convert(value, parameters[1].ParameterType) });
        }

        static void SetProperty(object target, string name, string value)
        {
            var prop = target.GetType().GetProperty(name);
            if (prop == null || !prop.CanWrite) throw new InvalidOperationException(target.GetType().Name + " has no property " + name);
            if (value.StartsWith("{"))
            {
                // {StaticResource key} and {ThemeResource key} read the app's resources; bindings are not evaluated.
                var parts = value.Trim('{', '}').Split(' ', 2);
                // A StaticResource or ThemeResource key that the app's resources lack leaves the
                // property unset here, whereas the platform's parser fails on an unresolved
                // resource.
                if ((parts[0] == "StaticResource" || parts[0] == "ThemeResource") && parts.Length == 2 && Application.Current.Resources.TryGetValue(parts[1], out var resource))
                {
                    prop.SetValue(target, resource);
                }
                return;
            }
            prop.SetValue(target, Convert(value, prop.PropertyType));
        }

        internal static object Convert(string value, Type type)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type == typeof(double)) return value == "Auto" ? double.NaN : double.Parse(value, inv);
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Uri)) return new Uri(value, UriKind.RelativeOrAbsolute);
            if (type == typeof(Thickness))
            {
                var n = value.Split(',', ' ').Where(s => s.Length > 0).Select(s => double.Parse(s, inv)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                if (value == "Auto") return GridLength.Auto;
                if (value.EndsWith("*")) return new GridLength(value == "*" ? 1 : double.Parse(value.TrimEnd('*'), inv), GridUnitType.Star);
                return new GridLength(double.Parse(value, inv));
            }
            // Only the first comma-separated value is used, so every corner gets it, whereas
            // platform XAML also accepts four values, one per corner.
            if (type == typeof(CornerRadius)) return new CornerRadius(double.Parse(value.Split(',')[0], inv));
            if (typeof(Brush).IsAssignableFrom(type)) return new SolidColorBrush(ParseColor(value));
            if (typeof(ImageSource).IsAssignableFrom(type)) return new Media.Imaging.BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            if (type == typeof(FontFamily)) return new FontFamily(value);
            // The path string is kept as text and not parsed, whereas the platform turns path
            // markup into figures and segments.
            if (type == typeof(Geometry)) return new Geometry { Data = value };
            throw new InvalidOperationException("No conversion of \"" + value + "\" to " + type.Name);
        }

        static Windows.UI.Color ParseColor(string value)
        {
            if (value.StartsWith("#"))
            {
                string hex = value.Substring(1);
                if (hex.Length == 6) hex = "FF" + hex;
                uint argb = uint.Parse(hex, NumberStyles.HexNumber);
                return Windows.UI.Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            var named = typeof(Windows.UI.Colors).GetProperty(value, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            // A color name that Colors lacks becomes Transparent here instead of failing as in
            // platform XAML, and this stub's Colors has only eight named colors.
            return named != null ? (Windows.UI.Color)named.GetValue(null) : Windows.UI.Colors.Transparent;
        }
    }
}
