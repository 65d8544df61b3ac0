// Stand-in for MvvmCross 5's data binding as the Android views call it (MvvmCross.Binding.*): a binding
// context holding the view model, fluent binding sets (Bind(view).For(...).To(...).WithConversion(...)),
// which set the view's property, or a named custom target binding, from the view model's value through a
// value converter found by name or type, follow the view model's changes of the path's first step, and
// hand a text view's edits back; the layout inflating of a binding context, and the registries a setup fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Logging;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void RegisterBinding(object target, IDisposable binding);
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Holds the view model the bindings read; a new one is handed to each binding.</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null) { _dataContext = dataContext; }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.DataContext = value;
            }
        }

        public void RegisterBinding(object target, IDisposable binding)
        {
            var mvxBinding = binding as MvxBinding;
            if (mvxBinding == null)
                return;
            _bindings.Add(mvxBinding);
            mvxBinding.DataContext = _dataContext;
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }

        /// <summary>Inflates a layout in the owner's binding context.</summary>
        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, false);
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<IMvxFluentBindingDescription> _descriptions = new List<IMvxFluentBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner) { _owner = owner; }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
                _owner.BindingContext.RegisterBinding(description.Target, description.CreateBinding());
        }
    }

    public interface IMvxFluentBindingDescription
    {
        object Target { get; }
        IDisposable CreateBinding();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxFluentBindingDescription where TTarget : class
    {
        private string _targetName;
        private string[] _sourcePath = new string[0];
        private IMvxValueConverter _converter;
        private string _converterName;
        private object _converterParameter;

        public MvxFluentBindingDescription(TTarget target) { Target = target; }

        public object Target { get; }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _targetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            _targetName = string.Join(".", MvxBinding.Path(targetPropertyPath));
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
        {
            _sourcePath = MvxBinding.Path(sourcePropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _converterName = converterName;
            _converterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
        {
            _converter = new TValueConverter();
            _converterParameter = converterParameter;
            return this;
        }

        public IDisposable CreateBinding()
        {
            var converter = _converter ?? (_converterName == null ? null
                : Mvx.Resolve<IMvxValueConverterRegistry>().Find(_converterName) ?? throw new InvalidOperationException("No value converter " + _converterName));
            return new MvxBinding(MvxTargetBindingFactoryRegistry.Create(Target, _targetName), _sourcePath, converter, _converterParameter);
        }
    }

    /// <summary>One binding: the view model's value at the path, converted, set on the target, and back.</summary>
    public sealed class MvxBinding : IDisposable
    {
        private readonly IMvxTargetBinding _target;
        private readonly string[] _path;
        private readonly IMvxValueConverter _converter;
        private readonly object _parameter;
        private object _dataContext;
        private bool _updatingTarget;

        public MvxBinding(IMvxTargetBinding target, string[] path, IMvxValueConverter converter, object parameter)
        {
            _target = target;
            _path = path;
            _converter = converter;
            _parameter = parameter;
            _target.ValueChanged += OnTargetChanged;
        }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                if (_dataContext is INotifyPropertyChanged old)
                    old.PropertyChanged -= OnSourceChanged;
                _dataContext = value;
                if (_dataContext is INotifyPropertyChanged source)
                    source.PropertyChanged += OnSourceChanged;
                UpdateTarget();
            }
        }

        public void Dispose()
        {
            DataContext = null;
            _target.ValueChanged -= OnTargetChanged;
            _target.Dispose();
        }

        /// <summary>The member names of a path such as vm => vm.Item.QrCode.Code.</summary>
        internal static string[] Path(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            return names.ToArray();
        }

        /// <summary>The value at the end of the names from <paramref name="value"/>, or null where one is missing.</summary>
        private static object Follow(object value, IEnumerable<string> names)
        {
            foreach (var name in names)
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            return value;
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the first step of the path, or a change with no property name,
            // refreshes the target, because the stub listens on the data context alone; a change
            // further along the chain, such as Item raising QrCode, is not followed here, unlike
            // MvvmCross, which watches each object along the path.
            if (_path.Length == 0 || string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _path[0])
                UpdateTarget();
        }

        private void UpdateTarget()
        {
            if (_dataContext == null)
                return;
            var value = Follow(_dataContext, _path);
            if (_converter != null)
                value = _converter.Convert(value, _target.TargetType, _parameter, CultureInfo.CurrentUICulture);
            else if (_target.TargetType == typeof(string) && value != null && !(value is string))
                value = Convert.ToString(value, CultureInfo.CurrentUICulture);
            _updatingTarget = true;
            try
            {
                _target.SetValue(value);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        /// <summary>The view's value goes back to the view model's property at the end of the path.</summary>
        private void OnTargetChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_updatingTarget || _dataContext == null || _path.Length == 0)
                return;
            try
            {
                var owner = Follow(_dataContext, _path.Take(_path.Length - 1));
                var property = owner?.GetType().GetProperty(_path[_path.Length - 1]);
                if (property == null || !property.CanWrite)
                    return;
                var value = _converter != null ? _converter.ConvertBack(e.Value, property.PropertyType, _parameter, CultureInfo.CurrentUICulture) : e.Value;
                property.SetValue(owner, value == null || property.PropertyType.IsInstanceOfType(value) ? value
                    : Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.CurrentUICulture));
            }
            catch (Exception ex)
            {
                IMvxLog log;
                if (Mvx.TryResolve(out log))
                    log.Warn(() => "Binding of " + string.Join(".", _path) + " could not update its source: " + ex.Message);
            }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value) { Value = value; }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        void SetValue(object value);
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) { Target = target; }

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        protected void FireValueChanged(object newValue) { ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue)); }

        public virtual void Dispose() { }
    }

    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) : base(target) { }

        public override void SetValue(object value) { SetValueImpl(Target, value); }

        protected abstract void SetValueImpl(object target, object value);
    }

    /// <summary>A property of the target; a text view's Text hands back what is typed in it.</summary>
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            _property = property;
            if (target is TextView text && property.Name == nameof(TextView.Text))
                text.TextChanged += OnTextChanged;
        }

        public override Type TargetType { get { return _property.PropertyType; } }

        public override void SetValue(object value) { _property.SetValue(Target, value); }

        public override void Dispose()
        {
            if (Target is TextView text)
                text.TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e) { FireValueChanged(((TextView)Target).Text); }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void AddOrOverwrite(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory);
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator)
            where TView : class
        {
            registry.AddOrOverwrite(typeof(TView), customName, target => creator((TView)target));
        }
    }

    /// <summary>Custom target bindings by view type and name; any other name is the view's property.</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<Tuple<Type, string, Func<object, IMvxTargetBinding>>> _factories = new List<Tuple<Type, string, Func<object, IMvxTargetBinding>>>();

        public void AddOrOverwrite(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory)
        {
            _factories.RemoveAll(f => f.Item1 == targetType && f.Item2 == targetName);
            _factories.Add(Tuple.Create(targetType, targetName, factory));
        }

        internal static IMvxTargetBinding Create(object target, string name)
        {
            IMvxTargetBindingFactoryRegistry registered;
            var factory = Mvx.TryResolve(out registered) && registered is MvxTargetBindingFactoryRegistry registry
                ? registry._factories.LastOrDefault(f => f.Item2 == name && f.Item1.IsInstanceOfType(target))?.Item3 : null;
            if (factory != null)
                return factory(target);
            // A view with no property of the given name throws here and the binding set fails to
            // apply, unlike MvvmCross, which logs a warning and goes on with a binding that does
            // nothing.
            var property = target.GetType().GetProperty(name) ?? throw new InvalidOperationException("No target " + name + " on " + target.GetType().Name);
            return new MvxPropertyInfoTargetBinding(target, property);
        }
    }
}

namespace MvvmCross.Binding.Binders
{
    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        IMvxValueConverter Find(string name);
    }

    /// <summary>Value converters by name; filled from assemblies, each converter under its class name less
    /// "ValueConverter" or "Converter" (DateToLongDateConverter is DateToLongDate).</summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) { _converters[name] = converter; }

        public IMvxValueConverter Find(string name)
        {
            IMvxValueConverter converter;
            return _converters.TryGetValue(name, out converter) ? converter : null;
        }

        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxValueConverter).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                var name = type.Name.EndsWith("ValueConverter") ? type.Name.Substring(0, type.Name.Length - "ValueConverter".Length)
                    : type.Name.EndsWith("Converter") ? type.Name.Substring(0, type.Name.Length - "Converter".Length) : type.Name;
                AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }
    }
}

namespace MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        /// <summary>The index of the item in the list, or -1.</summary>
        public static int GetPosition(this IEnumerable items, object item)
        {
            var index = 0;
            foreach (var each in items)
            {
                if (Equals(each, item))
                    return index;
                index++;
            }
            return -1;
        }

        public static int Count(this IEnumerable items) { return items?.Cast<object>().Count() ?? 0; }

        public static object ElementAt(this IEnumerable items, int position) { return items.Cast<object>().ElementAt(position); }
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : MvvmCross.Binding.BindingContext.IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public interface IMvxAndroidBindingContextOwner : MvvmCross.Binding.BindingContext.IMvxBindingContextOwner
    {
    }

    public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflaterHolder(LayoutInflater inflater) { LayoutInflater = inflater; }

        public LayoutInflater LayoutInflater { get; }
    }

    public class MvxAndroidBindingContext : MvvmCross.Binding.BindingContext.MvxBindingContext, IMvxAndroidBindingContext
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> _inflating;
        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        /// <summary>The binding context whose layout is being inflated on this thread, if any.</summary>
        public static IMvxAndroidBindingContext Current { get { return _inflating != null && _inflating.Count > 0 ? _inflating.Peek() : null; } }

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(_context);
            (_inflating ?? (_inflating = new Stack<IMvxAndroidBindingContext>())).Push(this);
            try
            {
                return inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
            finally
            {
                _inflating.Pop();
            }
        }
    }
}

namespace MvvmCross.Binding.Droid.Target
{
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target) { }
    }

    /// <summary>An image view's picture, set from a bitmap.</summary>
    public class MvxImageViewBitmapTargetBinding : MvxAndroidTargetBinding
    {
        public MvxImageViewBitmapTargetBinding(ImageView target) : base(target) { }

        public override Type TargetType { get { return typeof(Android.Graphics.Bitmap); } }

        protected override void SetValueImpl(object target, object value) { ((ImageView)target).SetImageBitmap((Android.Graphics.Bitmap)value); }
    }
}
