// Stand-in for Zenject's container (dependency injection for Unity): [Inject], DiContainer with
// Bind/To/FromInstance/FromComponentInHierarchy/AsSingle/NonLazy/BindInterfacesAndSelfTo, Resolve and Inject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Has no Optional or Id settings, unlike Zenject's attribute, so every marked member must
    /// resolve or Resolve throws.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute { }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly DiContainer parent;
        private readonly IReadOnlyList<GameObject> roots;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>(); // AsSingle: one per concrete type

        internal DiContainer(DiContainer parent, IReadOnlyList<GameObject> roots)
        {
            this.parent = parent;
            this.roots = roots;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() =>
            new ConcreteIdBinderGeneric<TContract>(Add(new[] { typeof(TContract) }, typeof(TContract)));

        public FromBinderGeneric<T> BindInterfacesAndSelfTo<T>() =>
            new FromBinderGeneric<T>(Add(typeof(T).GetInterfaces().Append(typeof(T)).ToArray(), typeof(T)));

        private Binding Add(Type[] contracts, Type concrete)
        {
            var b = new Binding { Contracts = contracts, Concrete = concrete };
            bindings.Add(b);
            return b;
        }

        // Looks in this container, then in its parents; the owning container builds the instance.
        public object Resolve(Type contract)
        {
            for (var c = this; c != null; c = c.parent)
            {
                // The first binding that lists the contract wins, whereas Zenject's Resolve throws
                // when a contract has several matches.
                var b = c.bindings.Find(x => Array.IndexOf(x.Contracts, contract) >= 0);
                if (b != null) return c.Provide(b);
            }
            // Throws InvalidOperationException here, where Zenject throws its own
            // ZenjectException.
            throw new InvalidOperationException($"Unable to resolve '{contract}': no binding.");
        }

        internal void ResolveNonLazy()
        {
            foreach (var b in bindings.ToArray()) if (b.NonLazy) Provide(b);
        }

        private object Provide(Binding b)
        {
            if (b.Single && singletons.TryGetValue(b.Concrete, out var single)) return single;
            object o = b.FromInstance ? b.Instance : b.FromHierarchy ? FindInHierarchy(b.Concrete) : Create(b.Concrete);
            if (b.Single) singletons[b.Concrete] = o;
            return o;
        }

        private object FindInHierarchy(Type type)
        {
            foreach (var root in roots)
                if (root != null)
                    foreach (var c in root.GetComponentsInChildren<Component>(true))
                        if (type.IsInstanceOfType(c)) return c;
            throw new InvalidOperationException($"Unable to resolve '{type}': no such component in the scene.");
        }

        // Constructor injection: the [Inject] constructor, else the public one with the most parameters.
        private object Create(Type type)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new InvalidOperationException($"'{type}' has no constructor.");
            var o = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveAll(ctor.GetParameters()), null);
            Inject(o);
            return o;
        }

        private object[] ResolveAll(ParameterInfo[] ps) => ps.Select(p => Resolve(p.ParameterType)).ToArray();

        // [Inject] fields and properties, then [Inject] methods; base classes first; private members too.
        public void Inject(object injectable)
        {
            var chain = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Members))
                    if (f.IsDefined(typeof(InjectAttribute))) f.SetValue(injectable, Resolve(f.FieldType));
                foreach (var p in t.GetProperties(Members))
                    if (p.IsDefined(typeof(InjectAttribute))) p.SetValue(injectable, Resolve(p.PropertyType));
            }
            foreach (var t in chain)
                foreach (var m in t.GetMethods(Members))
                    if (m.IsDefined(typeof(InjectAttribute)))
                        m.Invoke(injectable, BindingFlags.DoNotWrapExceptions, null, ResolveAll(m.GetParameters()), null);
        }
    }

    internal sealed class Binding
    {
        public Type[] Contracts;
        public Type Concrete;
        public object Instance;
        public bool FromInstance, FromHierarchy, Single, NonLazy;
    }

    public class NonLazyBinder
    {
        internal readonly Binding Binding;
        internal NonLazyBinder(Binding binding) { Binding = binding; }

        // Resolved when the installers have run, instead of on first use.
        public NonLazyBinder NonLazy() { Binding.NonLazy = true; return this; }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding) : base(binding) { }
        public NonLazyBinder AsSingle() { Binding.Single = true; return this; }
    }

    public class FromBinderGeneric<TContract> : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding) { }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            Binding.FromInstance = true;
            Binding.Instance = instance;
            if (instance != null) Binding.Concrete = instance.GetType();
            return this;
        }

        // The first component of that type in the scene, inactive objects included.
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInHierarchy()
        {
            Binding.FromHierarchy = true;
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding) { }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }
    }
}
