/*
 * Add inserts a provider in front of a type's existing one. Each descriptor it hands out wraps the
 * parent's and caches one HyperPropertyDescriptor per property. Each of those compiles a getter
 * and, for reference types, a setter from an expression tree once, then serves GetValue and
 * SetValue through them. Every case it cannot compile, and every attribute-filtered query, goes to
 * the parent descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;

namespace Vision.Expression.Elements.Functions
{
    /// <summary>
    /// Stands in for the HyperDescriptor type description provider the code was written against
    /// (no registry serves it). Add registers, once per type, a provider whose property descriptors
    /// read and write through compiled delegates instead of reflection. Behaviour is otherwise that
    /// of the framework's descriptors.
    /// </summary>
    public sealed class HyperTypeDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Guarded by the lock in Add, so concurrent registrations of one type still install only
        /// one provider.
        /// </summary>
        private static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void Add(Type type)
        {
            lock (registered)
            {
                // HashSet.Add returns false for a type seen before, so a repeated Add leaves the
                // provider chain unchanged.
                if (!registered.Add(type))
                    return;
                // The provider current at registration becomes the parent, so everything this
                // class does not override goes to it.
                TypeDescriptionProvider parent = TypeDescriptor.GetProvider(type);
                TypeDescriptor.AddProvider(new HyperTypeDescriptionProvider(parent), type);
            }
        }

        private HyperTypeDescriptionProvider(TypeDescriptionProvider parent) : base(parent)
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // A new descriptor is created on every call, so the property cache below lives only as
            // long as the descriptor a caller holds.
            return new HyperTypeDescriptor(base.GetTypeDescriptor(objectType, instance));
        }

        private sealed class HyperTypeDescriptor : CustomTypeDescriptor
        {
            private PropertyDescriptorCollection properties;

            public HyperTypeDescriptor(ICustomTypeDescriptor parent) : base(parent)
            {
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                if (this.properties == null)
                {
                    List<PropertyDescriptor> list = new List<PropertyDescriptor>();
                    foreach (PropertyDescriptor pd in base.GetProperties())
                        list.Add(new HyperPropertyDescriptor(pd));
                    // The true argument makes the cached collection read-only, so callers cannot
                    // add or remove entries in the shared instance.
                    this.properties = new PropertyDescriptorCollection(list.ToArray(), true);
                }
                return this.properties;
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // A filtered request bypasses the cache and returns the parent's own descriptors,
                // without compiled access.
                return attributes == null || attributes.Length == 0 ? this.GetProperties() : base.GetProperties(attributes);
            }
        }

        private sealed class HyperPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor parent;
            private readonly Func<object, object> getter;
            private readonly Action<object, object> setter;

            public HyperPropertyDescriptor(PropertyDescriptor parent) : base(parent)
            {
                this.parent = parent;
                System.Reflection.PropertyInfo pi = parent.ComponentType.GetProperty(parent.Name, parent.PropertyType);
                // A property not found on the component type by name and type, or an indexer, gets
                // no delegates. Both stay null, and every call falls back to the parent.
                if (pi == null || pi.GetIndexParameters().Length > 0)
                    return;
                ParameterExpression obj = LinqExpression.Parameter(typeof(object), "obj");
                // A static getter takes no instance, so the target is null; otherwise the object
                // argument is cast to the component type.
                System.Linq.Expressions.Expression target = pi.GetGetMethod() != null && pi.GetGetMethod().IsStatic ? null : LinqExpression.Convert(obj, parent.ComponentType);
                if (pi.CanRead && pi.GetGetMethod() != null)
                    this.getter = LinqExpression.Lambda<Func<object, object>>(LinqExpression.Convert(LinqExpression.Property(target, pi), typeof(object)), obj).Compile();
                // Value-type components get no setter, since the cast unboxes a copy and an
                // assignment to it would not reach the boxed component.
                if (pi.CanWrite && pi.GetSetMethod() != null && !parent.ComponentType.IsValueType)
                {
                    ParameterExpression value = LinqExpression.Parameter(typeof(object), "value");
                    System.Linq.Expressions.Expression setTarget = pi.GetSetMethod().IsStatic ? null : LinqExpression.Convert(obj, parent.ComponentType);
                    // The value is cast to the property type, so a value of another type throws
                    // InvalidCastException from the delegate.
                    this.setter = LinqExpression.Lambda<Action<object, object>>(LinqExpression.Assign(LinqExpression.Property(setTarget, pi), LinqExpression.Convert(value, pi.PropertyType)), obj, value).Compile();
                }
            }

            public override Type ComponentType { get { return this.parent.ComponentType; } }

            public override bool IsReadOnly { get { return this.parent.IsReadOnly; } }

            public override Type PropertyType { get { return this.parent.PropertyType; } }

            public override bool CanResetValue(object component) { return this.parent.CanResetValue(component); }

            public override void ResetValue(object component) { this.parent.ResetValue(component); }

            public override bool ShouldSerializeValue(object component) { return this.parent.ShouldSerializeValue(component); }

            public override object GetValue(object component)
            {
                return this.getter != null ? this.getter(component) : this.parent.GetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                // Null values take the parent path, because casting null to a value-type property
                // type throws.
                if (this.setter == null || value == null)
                {
                    this.parent.SetValue(component, value);
                    return;
                }
                this.setter(component, value);
                // The compiled path skips the parent, so this descriptor raises ValueChanged
                // itself for handlers subscribed to it.
                this.OnValueChanged(component, EventArgs.Empty);
            }
        }
    }
}
