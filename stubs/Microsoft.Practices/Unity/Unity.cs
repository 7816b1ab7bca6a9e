// Stand-in for the Microsoft.Practices.Unity API of the Composite Application Library: a thin layer that hands
// every registration, resolution and build-up to the Unity container package (namespace Unity).
using System;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// The dependency injection container.
    /// </summary>
    public interface IUnityContainer : global::Unity.IUnityContainer
    {
    }

    /// <summary>
    /// A Unity container that also answers for <see cref="IUnityContainer"/>.
    /// </summary>
    public class UnityContainer : global::Unity.UnityContainer, IUnityContainer
    {
        public UnityContainer()
        {
            ((global::Unity.IUnityContainer)this).RegisterInstance(typeof(IUnityContainer), null, this, new global::Unity.Lifetime.ExternallyControlledLifetimeManager());
        }
    }

    /// <summary>
    /// One instance for the container's lifetime.
    /// </summary>
    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }

    /// <summary>
    /// The container calls that the application makes.
    /// </summary>
    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
        {
            return container.RegisterType<TFrom, TTo>((string)null, null);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, global::Unity.Lifetime.ITypeLifetimeManager lifetimeManager) where TTo : TFrom
        {
            return container.RegisterType<TFrom, TTo>((string)null, lifetimeManager);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, global::Unity.Lifetime.ITypeLifetimeManager lifetimeManager = null) where TTo : TFrom
        {
            container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager);
            return container;
        }

        public static T Resolve<T>(this IUnityContainer container, string name = null)
        {
            return (T)container.Resolve(typeof(T), name);
        }

        public static object Resolve(this IUnityContainer container, Type type)
        {
            return container.Resolve(type, null);
        }

        public static T BuildUp<T>(this IUnityContainer container, T existing)
        {
            return (T)container.BuildUp(typeof(T), existing, null);
        }
    }
}
