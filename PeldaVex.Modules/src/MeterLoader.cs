/*
 * Holds a container passed in at construction and lists devices through its GetAll lookup.
 */
using System.Collections.Generic;
using PeldaVex.Interfaces;

namespace PeldaVex.Modules
{
    public class MeterLoader
    {
        private IContainer _container;
        public MeterLoader(IContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Returns GetAll's sequence for T directly, with no filtering here.
        /// </summary>
        public IEnumerable<T> GetDevices<T>()
        {
            return _container.GetAll<T>();
        }
    }
}
