// Stand-in for the vendor's BindableProperty helper (DevExpress.XamarinForms.Core.Internal): it
// takes the property name from the getter expression and hands on to Xamarin.Forms.
using System;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Core.Internal {
    public class BindingUtils {
        public static BindingUtils Instance { get; } = new BindingUtils();

        public BindableProperty CreateBindableProperty<TOwner, TValue>(Expression<Func<TOwner, TValue>> getter, TValue defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay,
            BindableProperty.ValidateValueDelegate validateValue = null, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindableProperty.BindingPropertyChangingDelegate propertyChanging = null,
            BindableProperty.CoerceValueDelegate coerceValue = null, BindableProperty.CreateDefaultValueDelegate defaultValueCreator = null) {
            return BindableProperty.Create(GetPropertyName(getter), typeof(TValue), typeof(TOwner), defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
        }
        public BindablePropertyKey CreateBindablePropertyReadOnly<TOwner, TValue>(Expression<Func<TOwner, TValue>> getter, TValue defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay,
            BindableProperty.ValidateValueDelegate validateValue = null, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindableProperty.BindingPropertyChangingDelegate propertyChanging = null) {
            return BindableProperty.CreateReadOnly(GetPropertyName(getter), typeof(TValue), typeof(TOwner), defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging);
        }
        static string GetPropertyName(LambdaExpression getter) {
            Expression body = getter.Body;
            if(body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
