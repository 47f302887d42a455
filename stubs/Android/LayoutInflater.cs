// Stand-in for Android.Views.LayoutInflater and Android.Util.IAttributeSet: builds view trees from the app's
// Resources/layout/*.xml. Each element becomes a view made by the inflater's factories (the hook MvvmCross uses)
// or by its class: short names are android.widget/android.view classes, dotted names are matched
// case-insensitively against C# full names and [Register] names of the loaded view classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeNamespace(int index);
        string GetAttributeValue(int index);
        /// <summary>The raw value of an attribute ("@string/x" stays a reference); a null namespace matches any.</summary>
        string GetAttributeValue(string namespaceURI, string name);
        bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue);
        int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);
        string PositionDescription { get; }
    }

    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> attributes;
        readonly string position;

        public XmlAttributeSet(XElement element, string file)
        {
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            position = file + ":" + ((System.Xml.IXmlLineInfo)element).LineNumber + " <" + element.Name.LocalName + ">";
        }

        public int AttributeCount => attributes.Count;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeNamespace(int index) => attributes[index].Name.NamespaceName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string GetAttributeValue(string namespaceURI, string name) =>
            attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI))?.Value;
        public bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            return v == null ? defaultValue : bool.Parse(ResourceTable.Resolve(v));
        }
        public int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            return v == null ? defaultValue : int.Parse(ResourceTable.Resolve(v));
        }
        public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            return v == null ? defaultValue : ResourceTable.ParseReference(v) is int id && id != 0 ? id : defaultValue;
        }
        public string PositionDescription => position;
    }
}

namespace Android.Views
{
    using Android.Util;

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly string[] prefixes = { "android.widget.", "android.view.", "android.webkit." };
        static readonly object typesGate = new object();
        static Dictionary<string, Type> viewTypes;
        static int scannedAssemblies;

        protected internal LayoutInflater(Context context) { Context = context; }
        protected LayoutInflater(LayoutInflater original, Context newContext)
        {
            Context = newContext;
            Factory = original.Factory;
            Factory2 = original.Factory2;
        }

        public Context Context { get; }
        public IFactory Factory { get; set; }
        public IFactory2 Factory2 { get; set; }
        /// <summary>
        /// Only sets both properties; Android throws IllegalStateException when a factory was
        /// already set on the inflater.
        /// </summary>
        public void SetFactory2(IFactory2 factory) { Factory2 = factory; Factory = factory; }

        /// <summary>
        /// When the service is missing this throws IllegalStateException, where Android throws an
        /// AssertionError.
        /// </summary>
        public static LayoutInflater From(Context context) =>
            (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService) ?? throw new Java.Lang.IllegalStateException("LayoutInflater not found.");

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the view tree of Resources/layout/&lt;name&gt;.xml. With a root, the tree gets the
        /// root's kind of layout parameters and, when attached, is added to it (the root is then returned).</summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceTable.Name(resource);
            if (name == null) throw new Resources.NotFoundException(resource);
            if (name.Framework) return InflateFramework(name, root, attachToRoot);
            var doc = ResourceTable.LoadXml(resource);
            return Inflate(doc.Root, name.Name, root, attachToRoot);
        }

        View Inflate(XElement element, string file, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new Java.Lang.IllegalArgumentException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, file, root);
                return root;
            }
            var attrs = new XmlAttributeSet(element, file);
            var view = CreateViewFromTag(root, element.Name.LocalName, attrs);
            // With no root, layout parameters are still read from the element and set on the view;
            // Android generates none then, so the view's LayoutParameters stay null.
            var lp = root != null ? root.GenerateLayoutParams(attrs) : ViewGroup.ReadLayoutParams(attrs, (w, h) => new ViewGroup.LayoutParams(w, h));
            if (!(attachToRoot && root != null)) view.LayoutParameters = lp;
            if (view is ViewGroup group) InflateChildren(element, file, group);
            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }
            return view;
        }

        void InflateChildren(XElement parentElement, string file, ViewGroup parent)
        {
            foreach (var element in parentElement.Elements())
            {
                var tag = element.Name.LocalName;
                // A requestFocus element is dropped here; Android makes the enclosing view take
                // focus.
                if (tag == "requestFocus")
                    continue;
                if (tag == "include")
                {
                    var attrs = new XmlAttributeSet(element, file);
                    int layout = ResourceTable.ParseReference(attrs.GetAttributeValue(null, "layout"));
                    var included = ResourceTable.LoadXml(layout);
                    if (included.Root.Name.LocalName == "merge")
                    {
                        InflateChildren(included.Root, ResourceTable.Name(layout).Name, parent);
                        continue;
                    }
                    var view = Inflate(included.Root, ResourceTable.Name(layout).Name, parent, false);
                    var id = attrs.GetAttributeValue(View.AndroidNs, "id");
                    if (id != null) view.Id = ResourceTable.ParseReference(id);
                    var vis = attrs.GetAttributeValue(View.AndroidNs, "visibility");
                    if (vis != null) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    if (attrs.GetAttributeValue(View.AndroidNs, "layout_width") != null)
                        view.LayoutParameters = parent.GenerateLayoutParams(attrs);
                    parent.AddView(view, view.LayoutParameters);
                    continue;
                }
                var childAttrs = new XmlAttributeSet(element, file);
                var child = CreateViewFromTag(parent, tag, childAttrs);
                var lp = parent.GenerateLayoutParams(childAttrs);
                if (child is ViewGroup group) InflateChildren(element, file, group);
                child.FinishInflate();
                parent.AddView(child, lp);
            }
        }

        /// <summary>The framework layouts the stand-in knows: one-line items (a TextView with id android:id/text1).</summary>
        View InflateFramework(Content.Res.ResourceName name, ViewGroup root, bool attachToRoot)
        {
            // Any framework layout, whatever its name, gives this one TextView.
            var view = new Android.Widget.TextView(Context) { Id = Android.Resource.Id.Text1 };
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            return view;
        }

        View CreateViewFromTag(View parent, string name, IAttributeSet attrs)
        {
            if (name == "view") name = attrs.GetAttributeValue(null, "class");
            if (name == "fragment") return CreateFragment(attrs);
            // If Factory2 gives null, Factory is still asked; Android asks Factory only when no
            // Factory2 is set.
            View view = Factory2?.OnCreateView(parent, name, Context, attrs) ?? Factory?.OnCreateView(name, Context, attrs);
            if (view == null)
                view = name.Contains('.') ? CreateView(name, null, attrs) : OnCreateView(parent, name, attrs);
            return view ?? throw new Android.Views.InflateException(attrs.PositionDescription + ": Error inflating class " + name);
        }

        /// <summary>A &lt;fragment&gt; of the platform's own kind: its class (android:name, a C# full or [Register] name) is
        /// created and kept by the activity's FragmentManager under the element's id; an empty frame with that id
        /// takes its place in the tree.</summary>
        View CreateFragment(IAttributeSet attrs)
        {
            var name = attrs.GetAttributeValue(View.AndroidNs, "name");
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
                .FirstOrDefault(t => typeof(Android.App.Fragment).IsAssignableFrom(t)
                    && string.Equals(t.GetCustomAttribute<RegisterAttribute>(false)?.Name.Replace('/', '.') ?? t.FullName, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new Android.Views.InflateException(attrs.PositionDescription + ": Didn't find class " + name);
            var fragment = (Android.App.Fragment)Activator.CreateInstance(type);
            fragment.Id = ResourceTable.ParseReference(attrs.GetAttributeValue(View.AndroidNs, "id"));
            ((Android.App.Activity)Context).FragmentManager.Add(fragment);
            return new Android.Widget.FrameLayout(Context) { Id = fragment.Id };
        }

        protected virtual View OnCreateView(View parent, string name, IAttributeSet attrs) => OnCreateView(name, attrs);

        protected virtual View OnCreateView(string name, IAttributeSet attrs)
        {
            foreach (var prefix in prefixes)
            {
                var view = CreateView(name, prefix, attrs);
                if (view != null) return view;
            }
            // A short name not found under the three prefixes is looked up bare, which
            // FindViewType matches against the short name of any loaded view class; Android
            // resolves short names only in its framework packages.
            return CreateView(name, string.Empty, attrs);
        }

        /// <summary>Creates the view of class prefix+name with its (Context, IAttributeSet) constructor; null when
        /// no loaded view class has that name.</summary>
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = FindViewType((prefix ?? string.Empty) + name);
            if (type == null)
                return prefix == null ? throw new Android.Views.InflateException(attrs.PositionDescription + ": Didn't find class " + name) : null;
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (ctor != null)
                return (View)Invoke(ctor, new object[] { Context, attrs });
            // A view class with only a (Context) constructor is still created, without the
            // attributes; Android requires the (Context, AttributeSet) constructor and throws
            // InflateException otherwise.
            ctor = type.GetConstructor(new[] { typeof(Context) })
                ?? throw new Android.Views.InflateException(attrs.PositionDescription + ": " + type.FullName + " has no (Context, IAttributeSet) constructor");
            return (View)Invoke(ctor, new object[] { Context });
        }

        static object Invoke(ConstructorInfo ctor, object[] args)
        {
            try { return ctor.Invoke(args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>A view class by its Java-style name: "android.widget.TextView", "techniciantool.droid.X",
        /// or, for a name with no namespace, by its short name among the loaded classes.</summary>
        internal static Type FindViewType(string name)
        {
            lock (typesGate)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (viewTypes == null || assemblies.Length != scannedAssemblies)
                {
                    scannedAssemblies = assemblies.Length;
                    var byName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    var shortNames = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (var assembly in assemblies.Where(a => !a.IsDynamic))
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (var t in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsPublic))
                        {
                            byName[t.FullName] = t;
                            var register = t.GetCustomAttribute<RegisterAttribute>(false)?.Name;
                            if (register != null) byName[register.Replace('/', '.')] = t;
                            if (!shortNames.ContainsKey(t.Name)) shortNames[t.Name] = t;
                        }
                    }
                    foreach (var kv in shortNames)
                        byName.TryAdd(kv.Key, kv.Value);
                    viewTypes = byName;
                }
                if (viewTypes.TryGetValue(name, out var type)) return type;
                // Java packages whose C# namespaces are named otherwise
                foreach (var (java, cs) in new[] { ("android.view.", "Android.Views."), ("android.inputmethodservice.", "Android.InputMethodServices.") })
                    if (name.StartsWith(java, StringComparison.OrdinalIgnoreCase) && viewTypes.TryGetValue(cs + name.Substring(java.Length), out type))
                        return type;
                return null;
            }
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        public interface IFactory2 : IFactory
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }
}
