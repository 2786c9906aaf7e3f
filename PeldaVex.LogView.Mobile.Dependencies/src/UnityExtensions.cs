/*
 * Provides a Unity helper that registers a TFrom-to-TTo mapping named by TTo's simple type name.
 */
using Unity;

namespace PeldaVex.LogView.Mobile.Dependencies
{
    public static class UnityExtensions
    {
        public static IUnityContainer RegisterWithTypeName<TFrom, TTo>(this IUnityContainer ext) where TTo : TFrom
        {
            return ext.RegisterType<TFrom, TTo>(typeof(TTo).Name);
        }
    }
}
