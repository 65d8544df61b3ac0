// Stand-in for MvvmCross 5's MvxNotifyPropertyChanged and its RaiseAndSetIfChanged extension.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores <paramref name="value"/> and raises PropertyChanged when it differs; true if it did.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression ?? (MemberExpression)((UnaryExpression)property.Body).Operand;
            RaisePropertyChanged(body.Member.Name);
        }

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            // PropertyChanged is raised on the calling thread in this stub, unlike MvvmCross,
            // whose base class by default raises it on the user interface thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
        }
    }

    public static class MvxNotifyPropertyChangedExtensions
    {
        public static TReturn RaiseAndSetIfChanged<TSource, TReturn>(this TSource source, ref TReturn backingField, TReturn newValue,
            [CallerMemberName] string propertyName = "") where TSource : MvxNotifyPropertyChanged
        {
            if (!EqualityComparer<TReturn>.Default.Equals(backingField, newValue))
            {
                backingField = newValue;
                source.RaisePropertyChanged(propertyName);
            }
            return newValue;
        }
    }
}
