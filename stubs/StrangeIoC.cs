// Stand-in for StrangeIoC (strange.extensions.*): the Inject attribute, an injection binder with
// singleton bindings, the context and its view, views that get their [Inject] properties, and signals.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute { }

namespace strange.extensions.injector.impl
{
    public class InjectionBinder
    {
        private readonly Dictionary<Type, InjectionBinding> _bindings = new Dictionary<Type, InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            return _bindings[typeof(T)] = new InjectionBinding(this, typeof(T));
        }

        /// <summary>Sets every [Inject] property of the target from its binding.</summary>
        public void Inject(object target)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties())
            {
                if (!property.IsDefined(typeof(Inject), true)) continue;
                if (!_bindings.TryGetValue(property.PropertyType, out InjectionBinding binding))
                {
                    throw new InvalidOperationException("No binding for " + property.PropertyType + " in " + target.GetType());
                }
                property.SetValue(target, binding.GetInstance());
            }
        }
    }

    public class InjectionBinding
    {
        private readonly InjectionBinder _binder;
        private Type _concrete;
        private bool _singleton;
        private object _instance;

        internal InjectionBinding(InjectionBinder binder, Type type)
        {
            _binder = binder;
            _concrete = type;
        }

        public InjectionBinding To<T>()
        {
            _concrete = typeof(T);
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            _singleton = true;
            return this;
        }

        /// <summary>A singleton is made at first use; every instance gets its own [Inject] properties.</summary>
        internal object GetInstance()
        {
            if (_singleton && _instance != null) return _instance;
            object instance = Activator.CreateInstance(_concrete);
            if (_singleton) _instance = instance;
            _binder.Inject(instance);
            return instance;
        }
    }
}

namespace strange.extensions.context.impl
{
    public class MVCSContext
    {
        public static MVCSContext firstContext;
        public InjectionBinder injectionBinder { get; } = new InjectionBinder();

        public MVCSContext(MonoBehaviour view)
        {
            firstContext ??= this;
            mapBindings();
        }

        protected virtual void mapBindings() { }
    }

    public class ContextView : MonoBehaviour
    {
        public MVCSContext context { get; set; }
    }
}

namespace strange.extensions.mediation.impl
{
    /// <summary>Gets its [Inject] properties from the context at Awake, or at Start when there was none at Awake.</summary>
    public class View : MonoBehaviour
    {
        private bool _registered;

        protected virtual void Awake() { Register(); }
        protected virtual void Start() { Register(); }
        protected virtual void OnDestroy() { }

        private void Register()
        {
            if (_registered || MVCSContext.firstContext == null) return;
            _registered = true;
            MVCSContext.firstContext.injectionBinder.Inject(this);
        }
    }
}

namespace strange.extensions.signal.impl
{
    public class Signal
    {
        private Action _listeners;
        public void AddListener(Action callback) { _listeners += callback; }
        public void RemoveListener(Action callback) { _listeners -= callback; }
        public void Dispatch() { _listeners?.Invoke(); }
    }

    public class Signal<T>
    {
        private Action<T> _listeners;
        public void AddListener(Action<T> callback) { _listeners += callback; }
        public void RemoveListener(Action<T> callback) { _listeners -= callback; }
        public void Dispatch(T value) { _listeners?.Invoke(value); }
    }
}
