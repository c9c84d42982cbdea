// Stand-in for MVVM Light: GalaSoft.MvvmLight.ViewModelBase (property-change helpers and design-mode flag).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GalaSoft.MvvmLight
{
    /// <summary>
    /// Offers only Set and IsInDesignModeStatic, while MVVM Light's ViewModelBase also has
    /// RaisePropertyChanged, Cleanup and MessengerInstance.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static bool IsInDesignModeStatic { get; } =
            LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }
            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            return Set(ref field, newValue, propertyName);
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must be a property access, e.g. () => Name.", nameof(propertyExpression));
            }
            return Set(ref field, newValue, member.Member.Name);
        }
    }
}
