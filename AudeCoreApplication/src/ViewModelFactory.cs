/*
 * Builds view models by picking the constructor with the fewest parameters and resolving each of
 * its parameter types from the Unity container.
 */
using Unity;
using System;
using System.Linq;

namespace Aude.CoreApplication {
    public class ViewModelFactory {
        IUnityContainer _container;
        public ViewModelFactory(IUnityContainer container) {
            _container = container;
        }
        public T CreateNew<T>() where T : ViewModel {
            // Parameters are resolved in declaration order; for example, an IEventAggregator
            // parameter receives the container's aggregator. A type with no public constructor
            // makes First throw.
            return (T)Activator.CreateInstance(typeof(T), 
                typeof(T)
                .GetConstructors()
                .OrderBy(c => c.GetParameters().Length)
                .First()
                .GetParameters().OrderBy(pinfo => pinfo.Position)
                .Select(pinfo => _container.Resolve(pinfo.ParameterType))
                .ToArray()
            );
        }
    }
}
