// Stand-in for Android.Views.LayoutInflater and menus: builds views and menu items from the app's layout and menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Util;

namespace Android.Host
{
    /// <summary>The attributes of one layout element; custom views read theirs through TypedArray.</summary>
    sealed class LayoutAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;

        public LayoutAttributes(XElement element)
        {
            this.element = element;
        }

        /// <summary>An android: attribute as written.</summary>
        public string Get(string name) => (string)element.Attribute(AppResources.AndroidNs + name);

        /// <summary>An android: text attribute with string references resolved.</summary>
        public string GetText(string name) => Content.Res.Resources.ResolveText(Get(name));

        public int? GetIdAttribute(string name) => Host.AppResources.IdOfReference(Get(name));

        /// <summary>An app (non-android) attribute by name.</summary>
        public string GetCustom(string name) => (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace != AppResources.AndroidNs && a.Name.Namespace != XNamespace.None);
    }
}

namespace Android.Views
{
    public abstract class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new HostInflater(context);

        public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = Resource.Layout.Framework(resource) ?? Host.Host.AppResources.File("layout", resource);
            // When the root is a merge, the children are always added to root and root is
            // returned; Android throws InflateException when root is null or attachToRoot is
            // false.
            if (xml.Name.LocalName == "merge")
            {
                AddChildren(root, xml);
                return root;
            }
            var view = Create(xml, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement e, ViewGroup parent)
        {
            if (e.Name.LocalName == "include")
            {
                var included = Inflate(Host.Host.AppResources.IdOfReference((string)e.Attribute("layout")).Value, parent, false);
                // Only the include's id is carried over; Android also lets the include's
                // layout_width and layout_height replace those of the included root.
                if (new LayoutAttributes(e).GetIdAttribute("id") is int id)
                {
                    included.Id = id;
                }
                return included;
            }
            var attrs = new LayoutAttributes(e);
            var type = ViewType(e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { Context, attrs }) : Activator.CreateInstance(type, Context));
            if (view.LayoutParameters == null)
            {
                // With no parent the view still gets plain params from its width and height;
                // Android leaves a view inflated without a root with no layout params.
                view.LayoutParameters = parent?.NewLayoutParams(Dimension(attrs.Get("layout_width")), Dimension(attrs.Get("layout_height")))
                    ?? new ViewGroup.LayoutParams(Dimension(attrs.Get("layout_width")), Dimension(attrs.Get("layout_height")));
            }
            if (view is ViewGroup group)
            {
                AddChildren(group, e);
            }
            return view;
        }

        void AddChildren(ViewGroup group, XElement e)
        {
            foreach (var child in e.Elements().Where(c => c.Name.LocalName != "requestFocus"))
            {
                group.AddView(Create(child, group));
            }
        }

        static int Dimension(string value) => value switch
        {
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            "wrap_content" or null => ViewGroup.LayoutParams.WrapContent,
            _ => int.TryParse(new string(value.TakeWhile(char.IsDigit).ToArray()), out var n) ? n : 0,
        };

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>
        /// The view class for a layout tag: a framework widget by simple name, a custom view by full
        /// (Java-style lower-case or .NET) name from the app assembly, or a stand-in library view by its class name.
        /// </summary>
        static Type ViewType(string tag)
        {
            lock (types)
            {
                if (types.TryGetValue(tag, out var known))
                {
                    return known;
                }
                var views = typeof(View).Assembly.GetTypes().Where(t => typeof(View).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract).ToList();
                var appViews = Host.Host.AppAssembly.GetTypes().Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
                var simple = tag.Substring(tag.LastIndexOf('.') + 1);
                var type = tag.Contains('.')
                    ? appViews.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(t => t.Name == simple)
                        ?? appViews.FirstOrDefault(t => t.Name == simple)
                    : views.FirstOrDefault(t => t.Name == tag && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit"));
                return types[tag] = type ?? throw new InflateException("Binary XML file: Error inflating class " + tag);
            }
        }

        sealed class HostInflater : LayoutInflater
        {
            public HostInflater(Context context) : base(context)
            {
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public abstract partial class ViewGroup
    {
        /// <summary>The layout params class of this kind of parent, for inflated children.</summary>
        internal virtual LayoutParams NewLayoutParams(int width, int height) => new MarginLayoutParams(width, height);
    }

    public interface IMenu : Java.Lang.IJavaObject
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem : Java.Lang.IJavaObject
    {
        int ItemId { get; }

        IMenuItem SetVisible(bool visible);

        IMenuItem SetTitle(string title);
    }

    sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title)
        {
            ItemId = id;
            Title = title;
        }

        public int ItemId { get; }

        public string Title { get; private set; }

        public bool IsVisible { get; private set; } = true;

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public virtual void Inflate(int menuRes, IMenu menu)
        {
            // Descendants adds items of submenus flat into the top menu, and only id and title are
            // read, so android:visible and the other item attributes have no effect here.
            foreach (var item in Host.Host.AppResources.File("menu", menuRes).Descendants("item"))
            {
                var attrs = new LayoutAttributes(item);
                ((Menu)menu).Items.Add(new MenuItem(attrs.GetIdAttribute("id") ?? 0, attrs.GetText("title")));
            }
        }
    }
}
