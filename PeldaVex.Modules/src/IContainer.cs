/*
 * A container contract: Add registers an implementation type under a name, and the Get overloads
 * resolve instances by type alone, by name, or with typed parameters or extra injection objects.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.Modules
{
    public interface IContainer
    {
        void Add<T>(Type imp, string name);
        IEnumerable<T> GetAll<T>();
        T Get<T>();
        TModel Get<TModel>(params object[] injections);
        TModel Get<TModel>(string name, params object[] injections);
        TModel Get<TModel, TParameter>(TParameter parameter);
        TModel Get<TModel, TParameter, TSecondParameter>(TParameter parameter, TSecondParameter secondParameter);
        TModel Get<TModel, TParameter>(TParameter parameter, params object[] injections);
  
    }
}
