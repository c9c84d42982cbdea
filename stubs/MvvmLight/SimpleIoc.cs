// Stand-in for MVVM Light: GalaSoft.MvvmLight.Ioc.SimpleIoc (a small constructor-injecting container behind IServiceLocator).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc : IServiceLocator
    {
        private readonly object sync = new object();
        private readonly Dictionary<Type, Type> registrations = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private readonly HashSet<Type> building = new HashSet<Type>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TInterface, TClass>() where TClass : class, TInterface
        {
            Register(typeof(TInterface), typeof(TClass));
        }

        public void Register<TClass>() where TClass : class
        {
            Register(typeof(TClass), typeof(TClass));
        }

        public void Reset()
        {
            lock (sync)
            {
                registrations.Clear();
                instances.Clear();
            }
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService));
        }

        public object GetInstance(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }
            lock (sync)
            {
                object instance;
                if (!instances.TryGetValue(serviceType, out instance))
                {
                    instance = Create(serviceType);
                    instances[serviceType] = instance;
                }
                return instance;
            }
        }

        public TService GetInstanceWithoutCaching<TService>()
        {
            lock (sync)
            {
                return (TService)Create(typeof(TService));
            }
        }

        // Keyed instances are not supported: a null key means the default instance.
        public TService GetInstance<TService>(string key)
        {
            return (TService)GetInstance(typeof(TService), key);
        }

        public object GetInstance(Type serviceType, string key)
        {
            if (key != null)
            {
                throw new ActivationException("SimpleIoc (stand-in) does not support keyed instances; key: " + key);
            }
            return GetInstance(serviceType);
        }

        public IEnumerable<TService> GetAllInstances<TService>()
        {
            return GetAllInstances(typeof(TService)).Cast<TService>().ToList();
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            lock (sync)
            {
                if (serviceType == null || !registrations.ContainsKey(serviceType))
                {
                    return new object[0];
                }
                return new[] { GetInstance(serviceType) };
            }
        }

        // IServiceProvider convention: null for a type that is not registered.
        public object GetService(Type serviceType)
        {
            lock (sync)
            {
                if (serviceType == null || !registrations.ContainsKey(serviceType))
                {
                    return null;
                }
                return GetInstance(serviceType);
            }
        }

        /// <summary>
        /// A repeated registration replaces the class and drops any cached instance, while MVVM
        /// Light's SimpleIoc throws if another class is already registered for that type.
        /// </summary>
        private void Register(Type serviceType, Type classType)
        {
            lock (sync)
            {
                registrations[serviceType] = classType;
                instances.Remove(serviceType);
            }
        }

        // Called with the lock held (Monitor is re-entrant, so dependencies resolve recursively).
        private object Create(Type serviceType)
        {
            Type classType;
            if (!registrations.TryGetValue(serviceType, out classType))
            {
                throw new ActivationException("SimpleIoc: type not registered: " + serviceType.FullName);
            }
            if (!building.Add(serviceType))
            {
                throw new ActivationException("SimpleIoc: circular dependency while creating " + serviceType.FullName);
            }
            try
            {
                // Takes the public constructor with the most parameters, while MVVM Light's
                // SimpleIoc uses the one marked PreferredConstructor or the only public one, and
                // throws when there are several and none is marked.
                ConstructorInfo constructor = classType.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault();
                if (constructor == null)
                {
                    throw new ActivationException("SimpleIoc: no public constructor on " + classType.FullName);
                }
                object[] arguments = constructor.GetParameters()
                    .Select(p => GetInstance(p.ParameterType))
                    .ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            finally
            {
                building.Remove(serviceType);
            }
        }
    }
}
