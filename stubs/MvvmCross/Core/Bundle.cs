// Stand-in for MvvmCross 5's bundles (MvvmCross.Core.ViewModels): string values by name, written from
// and read into an object's properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
        void Write(object toStore);
        T Read<T>() where T : new();
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>Stores each public readable property of <paramref name="toStore"/> as a string.</summary>
        public void Write(object toStore)
        {
            if (toStore == null)
                return;
            foreach (var property in Properties(toStore.GetType()).Where(p => p.GetGetMethod() != null))
            {
                var value = property.GetValue(toStore);
                if (value != null)
                    Data[property.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>A new <typeparamref name="T"/> whose settable properties take the values stored under their names.</summary>
        public T Read<T>() where T : new()
        {
            object result = new T();
            foreach (var property in Properties(typeof(T)).Where(p => p.GetSetMethod(true) != null))
            {
                string text;
                if (!Data.TryGetValue(property.Name, out text) || text == null)
                    continue;
                var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                object value = target.IsEnum ? Enum.Parse(target, text)
                    : target == typeof(Guid) ? Guid.Parse(text)
                    : Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                property.SetValue(result, value);
            }
            return (T)result;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);
        }
    }
}
