// Stand-in for the vendor's theme manager (DevExpress.XamarinForms.Core.Themes): it keeps the
// theme name, calls the registered loaders on a change, and gives style objects the values of
// their type's Style in the application's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DevExpress.XamarinForms.Core.Themes {
    public interface IThemeChangingHandler {
        void OnThemeChanged();
    }
    public interface IThemeElement {
    }

    public static class ThemeManager {
        static string themeName = "Light";
        static readonly List<IThemeChangingHandler> handlers = new List<IThemeChangingHandler>();
        static readonly List<WeakReference<Element>> elements = new List<WeakReference<Element>>();

        /// <summary>
        /// A new name reaches the loaders first, then every live style object takes the new
        /// theme's values.
        /// </summary>
        public static string ThemeName {
            get { return themeName; }
            set {
                if(themeName == value) return;
                themeName = value;
                foreach(IThemeChangingHandler handler in handlers.ToList())
                    handler.OnThemeChanged();
                elements.RemoveAll(e => !e.TryGetTarget(out _));
                foreach(WeakReference<Element> reference in elements.ToList()) {
                    if(reference.TryGetTarget(out Element element))
                        Apply(element);
                }
            }
        }
        public static void AddThemeChangedHandler(IThemeChangingHandler handler) {
            handlers.Add(handler);
        }
        /// <summary>
        /// Replaces the previous theme's dictionary in the current application's resources with
        /// a new instance of the theme and gives back the theme's type.
        /// </summary>
        public static Type LoadTheme(Type theme, Type previousTheme) {
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            var loaded = (ResourceDictionary)Activator.CreateInstance(theme);
            ResourceDictionary previous = dictionaries.FirstOrDefault(d => d.GetType() == previousTheme);
            if(previous != null)
                dictionaries.Remove(previous);
            dictionaries.Add(loaded);
            return theme;
        }
        public static void Initialize(IThemeElement element) {
            var bindable = (Element)element;
            elements.Add(new WeakReference<Element>(bindable));
            Apply(bindable);
        }
        /// <summary>
        /// A DynamicResource setter makes the element follow its key, as in the application's
        /// element tree: the element hears the application's resources.
        /// </summary>
        static void Apply(Element element) {
            ResourceDictionary resources = Application.Current?.Resources;
            if(resources == null || !resources.TryGetValue(element.GetType().FullName, out object found) || !(found is Style style))
                return;
            element.Parent = Application.Current;
            foreach(Setter setter in style.Setters) {
                if(setter.Value is DynamicResource dynamicResource)
                    element.SetDynamicResource(setter.Property, dynamicResource.Key);
                else
                    element.SetValue(setter.Property, ResolvePlatformValue(setter.Value));
            }
        }
        /// <summary>
        /// OnIdiom and OnPlatform values turn into the value for the running device through their
        /// implicit conversion.
        /// </summary>
        static object ResolvePlatformValue(object value) {
            Type type = value?.GetType();
            if(type == null || !type.IsGenericType || (type.GetGenericTypeDefinition() != typeof(OnIdiom<>) && type.GetGenericTypeDefinition() != typeof(OnPlatform<>)))
                return value;
            MethodInfo conversion = type.GetMethods(BindingFlags.Public | BindingFlags.Static).First(m => m.Name == "op_Implicit" && m.ReturnType == type.GetGenericArguments()[0]);
            return ResolvePlatformValue(conversion.Invoke(null, new[] { value }));
        }
    }
}
