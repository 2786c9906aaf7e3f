/*
 * Wraps a Unity container behind IContainer: Add registers a type under a name, and the Get
 * overloads resolve. Arguments passed to Get become ParameterOverrides keyed by type, which
 * replace the constructor parameters of that type. Typed parameters use their generic type, and
 * params injections use each object's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Resolution;

namespace PeldaVex.Modules
{
	public class UnityWrapper : IContainer
	{
		private IUnityContainer _unityContainer;

		public UnityWrapper(IUnityContainer unityContainer)
		{
			_unityContainer = unityContainer;
		}

		public void Add<T>(Type imp, string name)
		{
			_unityContainer.RegisterType(typeof(T), imp, name);
		}

		public IEnumerable<T> GetAll<T>()
		{
			return _unityContainer.ResolveAll<T>();
		}

		public T Get<T>()
		{
			return _unityContainer.Resolve<T>();
		}

		public TModel Get<TModel, TParameter>(TParameter parameter)
		{
			// The override is keyed by typeof(TParameter), not by the argument's runtime type, so
			// it matches a parameter declared with that exact type.
			return _unityContainer.Resolve<TModel>(new ParameterOverride(typeof(TParameter), parameter));
		}

		public TModel Get<TModel>(params object[] injections)
		{
			// Each injection's runtime type picks the parameter it fills, so a null entry throws
			// NullReferenceException at o.GetType().
			var parameterOverrides = injections.Select(o => new ParameterOverride(o.GetType(), o)).Cast<ResolverOverride>();
			return _unityContainer.Resolve<TModel>(parameterOverrides.ToArray());
		}

		public TModel Get<TModel>(string name, params object[] injections)
		{
			var parameterOverrides = injections.Select(o => new ParameterOverride(o.GetType(), o)).Cast<ResolverOverride>();
			return _unityContainer.Resolve<TModel>(name, parameterOverrides.ToArray());
		}

		public TModel Get<TModel, TParameter, TSecondParameter>(TParameter parameter, TSecondParameter secondParameter)
		{
			return _unityContainer.Resolve<TModel>(new ParameterOverride(typeof(TParameter), parameter), new ParameterOverride(typeof(TSecondParameter), secondParameter));
		}

		public TModel Get<TModel, TParameter>(TParameter parameter, params object[] injections)
		{
			var injectList = new List<ResolverOverride>();
			var parameterOverrides = injections.Select(o => new ParameterOverride(o.GetType(), o)).Cast<ResolverOverride>().ToList();
			// The typed parameter goes first, ahead of the params injections.
			injectList.Add(new ParameterOverride(typeof(TParameter), parameter));
			injectList.AddRange(parameterOverrides);
			return _unityContainer.Resolve<TModel>(injectList.ToArray());
		}
	}
}
