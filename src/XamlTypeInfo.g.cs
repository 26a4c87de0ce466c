/*
 * The type information provider that the XAML compiler writes beside the screens: it answers, for a
 * type or its full name, the XAML type that creates it, for the types of this assembly that XAML
 * names.
 */
using System;
using System.Collections.Generic;

namespace SeldaLor.SeldaLor2_8_4_1_XamlTypeInfo
{
    internal sealed class XamlTypeInfoProvider
    {
        private readonly Dictionary<string, Windows.UI.Xaml.Markup.IXamlType> _Types = new Dictionary<string, Windows.UI.Xaml.Markup.IXamlType>();

        public Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(Type type)
        {
            return (type == null) ? null : this.GetXamlTypeByName(type.FullName);
        }

        public Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            lock (this._Types)
            {
                Windows.UI.Xaml.Markup.IXamlType xamlType;
                if (!this._Types.TryGetValue(typeName, out xamlType))
                {
                    Type type = typeof(XamlTypeInfoProvider).Assembly.GetType(typeName);
                    if (type != null && typeof(Windows.UI.Xaml.DependencyObject).IsAssignableFrom(type))
                    {
                        xamlType = new XamlUserType(type);
                    }
                    this._Types[typeName] = xamlType;
                }
                return xamlType;
            }
        }
    }

    internal sealed class XamlUserType : Windows.UI.Xaml.Markup.IXamlType
    {
        internal XamlUserType(Type type)
        {
            this.UnderlyingType = type;
        }

        public string FullName { get { return this.UnderlyingType.FullName; } }

        public Type UnderlyingType { get; private set; }

        public object ActivateInstance()
        {
            return Activator.CreateInstance(this.UnderlyingType, true);
        }
    }
}
