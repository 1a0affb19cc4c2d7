// Stands in for CSLA.NET (namespace Csla, plus Csla.Extensions/Csla.WeakEvents and the namespaces the
// project only imports): business base classes, the child list, property descriptors, the local data
// portal, criteria, attributes and weak event handlers, written from how the project calls them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using Csla.Core;

namespace Csla
{
    public enum RelationshipTypes
    {
        None = 0,
        Child = 1
    }

    public class PropertyInfo<T> : IPropertyInfo
    {
        public PropertyInfo(string name) : this(name, null) { }
        public PropertyInfo(string name, string friendlyName) : this(name, friendlyName, default(T), RelationshipTypes.None) { }
        public PropertyInfo(string name, string friendlyName, T defaultValue) : this(name, friendlyName, defaultValue, RelationshipTypes.None) { }
        public PropertyInfo(string name, string friendlyName, RelationshipTypes relationship) : this(name, friendlyName, default(T), relationship) { }

        public PropertyInfo(string name, string friendlyName, T defaultValue, RelationshipTypes relationship)
        {
            Name = name;
            FriendlyName = friendlyName ?? name;
            DefaultValue = defaultValue;
            RelationshipType = relationship;
        }

        public string Name { get; private set; }
        public string FriendlyName { get; private set; }
        public T DefaultValue { get; private set; }
        public RelationshipTypes RelationshipType { get; private set; }
        public Type Type { get { return typeof(T); } }
        object IPropertyInfo.DefaultValue { get { return DefaultValue; } }
    }

    [Serializable]
    public abstract class BusinessBase<T> : Core.BusinessBase where T : BusinessBase<T>
    {
        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            PropertyInfoManager.Register(typeof(T), info);
            return info;
        }

        /// <summary>Inserts, updates or deletes through the DataPortal_ methods; the object comes back old and clean.</summary>
        public virtual T Save()
        {
            return (T)SaveObject();
        }
    }

    [Serializable]
    public class ChildChangedEventArgs : EventArgs
    {
        public ChildChangedEventArgs(object childObject, PropertyChangedEventArgs propertyArgs, ListChangedEventArgs listArgs)
        {
            ChildObject = childObject;
            PropertyChangedArgs = propertyArgs;
            ListChangedArgs = listArgs;
        }

        public object ChildObject { get; private set; }
        public PropertyChangedEventArgs PropertyChangedArgs { get; private set; }
        public ListChangedEventArgs ListChangedArgs { get; private set; }
    }

    /// <summary>A list of child objects: removed old children are kept as deleted, removal without deletion leaves no trace.</summary>
    [Serializable]
    public abstract class BusinessListBase<T, C> : BindingList<C>, IBusinessNode
        where T : BusinessListBase<T, C>
        where C : Core.BusinessBase
    {
        private List<C> _deleted = new List<C>();
        [NonSerialized] private Stack<List<C>[]> _undo;
        [NonSerialized] private bool _noDeletion;

        [field: NonSerialized]
        public event EventHandler<ChildChangedEventArgs> ChildChanged;

        protected List<C> DeletedList { get { return _deleted; } }

        public bool IsDirty { get { return _deleted.Count > 0 || this.Any(c => c.IsDirty); } }
        public bool IsValid { get { return this.All(c => c.IsValid); } }

        public void AddRange(IEnumerable<C> range)
        {
            foreach (var item in range.ToList()) Add(item);
        }

        public void RemoveWithoutDeletion(C item)
        {
            _noDeletion = true;
            try { Remove(item); }
            finally { _noDeletion = false; }
        }

        protected override void InsertItem(int index, C item)
        {
            Hook(item, true);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Drop(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) Drop(item);
            base.ClearItems();
        }

        protected override object AddNewCore()
        {
            var item = DataPortal.CreateChild<C>();
            Add(item);
            return item;
        }

        private void Drop(C item)
        {
            Hook(item, false);
            if (_noDeletion || item.IsNew) return;
            item.MarkDeletedChild();
            _deleted.Add(item);
        }

        private void Hook(C item, bool on)
        {
            if (on)
            {
                item.PropertyChanged += Item_PropertyChanged;
                item.ChildChanged += Item_ChildChanged;
            }
            else
            {
                item.PropertyChanged -= Item_PropertyChanged;
                item.ChildChanged -= Item_ChildChanged;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChildChanged(new ChildChangedEventArgs(sender, e, null));
        }

        private void Item_ChildChanged(object sender, ChildChangedEventArgs e)
        {
            OnChildChanged(e);
        }

        protected virtual void OnChildChanged(ChildChangedEventArgs e)
        {
            var handler = ChildChanged;
            if (handler != null) handler(this, e);
        }

        [OnDeserialized]
        private void OnDeserializedHandler(StreamingContext context)
        {
            foreach (var item in this) Hook(item, true);
        }

        private IEnumerable<IBusinessNode> Nodes(List<C>[] state)
        {
            return state[0].Concat(state[1]).Cast<IBusinessNode>();
        }

        public void BeginEdit()
        {
            var state = new[] { this.ToList(), new List<C>(_deleted) };
            foreach (var node in Nodes(state)) node.BeginEdit();
            (_undo ?? (_undo = new Stack<List<C>[]>())).Push(state);
        }

        public void CancelEdit()
        {
            if (_undo == null || _undo.Count == 0) return;
            var state = _undo.Pop();
            foreach (var node in Nodes(state)) node.CancelEdit();
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            _noDeletion = true;
            try
            {
                Clear();
                foreach (var item in state[0]) Add(item);
            }
            finally
            {
                _noDeletion = false;
                RaiseListChangedEvents = raise;
            }
            _deleted = state[1];
            ResetBindings();
        }

        public void ApplyEdit()
        {
            if (_undo == null || _undo.Count == 0) return;
            foreach (var node in Nodes(_undo.Pop())) node.ApplyEdit();
        }

        void IBusinessNode.AcceptSaved()
        {
            _deleted.Clear();
            foreach (IBusinessNode item in this.ToList()) item.AcceptSaved();
        }
    }

    internal interface ICriteria
    {
        Type ObjectType { get; }
    }

    [Serializable]
    public class SingleCriteria<TBusiness, TKey> : ICriteria
    {
        public SingleCriteria(TKey value) { Value = value; }
        public TKey Value { get; private set; }
        Type ICriteria.ObjectType { get { return typeof(TBusiness); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NotUndoableAttribute : Attribute { }

    /// <summary>Marks a data portal method to run on the client; here everything runs locally.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RunLocalAttribute : Attribute { }

    /// <summary>Local data portal: builds objects through their non-public constructors and calls their non-public DataPortal_/Child_ methods.</summary>
    public static class DataPortal
    {
        public static T Create<T>()
        {
            var obj = New<T>();
            Call(obj, Find(typeof(T), "DataPortal_Create", 0));
            return obj;
        }

        public static T Create<T>(object criteria)
        {
            var obj = New<T>();
            var method = Find(typeof(T), "DataPortal_Create", 1);
            if (method != null) Call(obj, method, criteria);
            else Call(obj, Find(typeof(T), "DataPortal_Create", 0));
            return obj;
        }

        public static T CreateChild<T>(params object[] parameters)
        {
            var obj = New<T>();
            parameters = parameters ?? new object[0];
            var method = Methods(typeof(T), "Child_Create").FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]));
            if (method != null) Call(obj, method, new object[] { parameters });
            else if ((method = Find(typeof(T), "Child_Create", parameters.Length)) != null) Call(obj, method, parameters);
            else if ((method = Find(typeof(T), "Child_Create", 0)) != null) Call(obj, method);
            else if (obj is Core.BusinessBase) ((Core.BusinessBase)(object)obj).CheckAllRules();
            return obj;
        }

        public static void Delete(object criteria)
        {
            var c = criteria as ICriteria;
            var type = c != null ? c.ObjectType : criteria == null ? null : criteria.GetType().DeclaringType;
            if (type == null) throw new ArgumentException("Critério sem tipo de objeto.", "criteria");
            var method = Find(type, "DataPortal_Delete", 1);
            if (method == null) throw new NotSupportedException(type.Name + ": DataPortal_Delete não implementado.");
            Call(Activator.CreateInstance(type, true), method, criteria);
        }

        private static T New<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        private static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) yield return m;
        }

        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            return Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == parameterCount);
        }

        private static void Call(object target, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}

namespace Csla.WeakEvents
{
    /// <summary>A handler made by MakeWeak: it keeps the subscriber only weakly.</summary>
    public interface IWeakEventHandler<E> where E : EventArgs
    {
        MethodInfo TargetHandler { get; }
        object OriginalTarget { get; }
    }

    internal sealed class WeakEventHandler<E> : IWeakEventHandler<E> where E : EventArgs
    {
        private readonly WeakReference _target; // null for a static handler
        private readonly MethodInfo _method;
        private Action<EventHandler<E>> _unregister;
        internal readonly EventHandler<E> Handler;

        public WeakEventHandler(EventHandler<E> eventHandler, Action<EventHandler<E>> unregister)
        {
            _target = eventHandler.Target == null ? null : new WeakReference(eventHandler.Target);
            _method = eventHandler.Method;
            _unregister = unregister;
            Handler = Invoke;
        }

        public MethodInfo TargetHandler { get { return _method; } }
        public object OriginalTarget { get { return _target == null ? null : _target.Target; } }

        private void Invoke(object sender, E e)
        {
            object target = OriginalTarget;
            if (_target != null && target == null)
            {
                // the subscriber is gone: take this handler off the event
                if (_unregister != null) _unregister(Handler);
                _unregister = null;
                return;
            }
            try
            {
                _method.Invoke(target, new object[] { sender, e });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}

namespace Csla.Extensions
{
    using Csla.WeakEvents;

    public static class WeakEventExtensions
    {
        /// <summary>A handler that calls <paramref name="eventHandler"/> while its target lives, then unregisters itself.</summary>
        public static EventHandler<E> MakeWeak<E>(this EventHandler<E> eventHandler, Action<EventHandler<E>> unregister) where E : EventArgs
        {
            if (eventHandler == null) throw new ArgumentNullException("eventHandler");
            return new WeakEventHandler<E>(eventHandler, unregister).Handler;
        }
    }
}

// Namespaces the project imports but takes nothing from.
namespace Csla.Data { internal static class NamespacePlaceholder { } }
namespace Csla.Serialization { internal static class NamespacePlaceholder { } }
namespace Csla.Server { internal static class NamespacePlaceholder { } }
namespace Csla.Security { internal static class NamespacePlaceholder { } }
