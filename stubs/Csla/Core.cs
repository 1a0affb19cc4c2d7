// Stands in for CSLA.NET (namespaces Csla.Core and Csla.Core.FieldManager): the business-object core
// that the project calls, written from how the project calls it. Property storage, dirty/new/deleted
// flags, rules and broken rules, UI errors, n-level undo, child notification and Save.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Csla.Core.FieldManager;
using Csla.Validation;

namespace Csla.Core
{
    public interface IPropertyInfo
    {
        string Name { get; }
        string FriendlyName { get; }
        Type Type { get; }
        object DefaultValue { get; }
        RelationshipTypes RelationshipType { get; }
    }

    public interface ISupportUndo
    {
        void BeginEdit();
        void CancelEdit();
        void ApplyEdit();
    }

    public interface ISavable
    {
        object Save();
    }

    /// <summary>What a parent needs of a child object or child list.</summary>
    internal interface IBusinessNode : ISupportUndo
    {
        bool IsDirty { get; }
        bool IsValid { get; }
        void AcceptSaved();
        event EventHandler<ChildChangedEventArgs> ChildChanged;
    }

    /// <summary>A value the view could not push into the object; while present the object is invalid.</summary>
    [Serializable]
    public class UIValidationError
    {
        public UIValidationError(string dataItemName, string propertyName, string errorMessage)
        {
            DataItemName = dataItemName;
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
        }

        public string DataItemName { get; private set; }
        public string PropertyName { get; private set; }
        public string ErrorMessage { get; private set; }
        public string Key { get { return DataItemName + "." + PropertyName; } }
    }

    /// <summary>Registered properties per business type (for friendly names).</summary>
    internal static class PropertyInfoManager
    {
        private static readonly Dictionary<Type, List<IPropertyInfo>> _registry = new Dictionary<Type, List<IPropertyInfo>>();

        internal static void Register(Type type, IPropertyInfo info)
        {
            lock (_registry)
            {
                List<IPropertyInfo> list;
                if (!_registry.TryGetValue(type, out list)) _registry[type] = list = new List<IPropertyInfo>();
                list.Add(info);
            }
        }

        internal static string FriendlyName(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle); // static PropertyInfo fields register themselves
                lock (_registry)
                {
                    List<IPropertyInfo> list;
                    var info = _registry.TryGetValue(t, out list) ? list.FirstOrDefault(p => p.Name == name) : null;
                    if (info != null) return info.FriendlyName;
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class BusinessBase : IBusinessNode, ISavable, INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly FieldDataManager _fieldManager = new FieldDataManager();
        private bool _isNew = true, _isDirty = true, _isDeleted;
        private List<BrokenRule> _brokenRules = new List<BrokenRule>();
        [NonSerialized] private ValidationRules _validationRules;
        [NonSerialized] private List<UIValidationError> _uiErrors;
        [NonSerialized] private Stack<UndoState> _undo;
        [NonSerialized] private int _bypass;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler<ChildChangedEventArgs> ChildChanged;

        #region Properties

        protected FieldDataManager FieldManager { get { return _fieldManager; } }

        /// <summary>The object's rules; AddBusinessRules runs once per object, on first use.</summary>
        protected ValidationRules ValidationRules
        {
            get
            {
                if (_validationRules == null)
                {
                    _validationRules = new ValidationRules(this);
                    AddBusinessRules();
                }
                return _validationRules;
            }
        }

        protected virtual void AddBusinessRules() { }

        /// <summary>While the returned object is not disposed, SetProperty works as LoadProperty.</summary>
        protected IDisposable BypassPropertyChecks
        {
            get
            {
                _bypass++;
                return new Bypass(this);
            }
        }

        private sealed class Bypass : IDisposable
        {
            private BusinessBase _owner;
            public Bypass(BusinessBase owner) { _owner = owner; }
            public void Dispose()
            {
                if (_owner != null) _owner._bypass--;
                _owner = null;
            }
        }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo)
        {
            return ReadProperty(propertyInfo);
        }

        protected P ReadProperty<P>(PropertyInfo<P> propertyInfo)
        {
            object value;
            return _fieldManager.TryGet(propertyInfo.Name, out value) ? (P)value : propertyInfo.DefaultValue;
        }

        protected void LoadProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            Store(propertyInfo.Name, newValue);
        }

        protected void SetProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            if (_bypass > 0)
            {
                LoadProperty(propertyInfo, newValue);
                return;
            }
            if (_fieldManager.FieldExists(propertyInfo) && Equals(ReadProperty(propertyInfo), newValue)) return;
            Store(propertyInfo.Name, newValue);
            MarkDirty();
            ValidationRules.CheckRules(propertyInfo);
            OnPropertyChanged(propertyInfo.Name);
            OnPropertyChanged("BrokenRulesCollection");
        }

        internal object ReadValue(IPropertyInfo propertyInfo)
        {
            object value;
            return _fieldManager.TryGet(propertyInfo.Name, out value) ? value : propertyInfo.DefaultValue;
        }

        private void Store(string name, object value)
        {
            object old;
            bool existed = _fieldManager.TryGet(name, out old);
            _fieldManager.Set(name, value);
            if (existed && ReferenceEquals(old, value)) return;
            if (existed) Hook(old, false);
            Hook(value, true);
        }

        private IEnumerable<IBusinessNode> Children
        {
            get { return _fieldManager.Values.OfType<IBusinessNode>(); }
        }

        #endregion

        #region State

        public virtual bool IsNew { get { return _isNew; } }
        public virtual bool IsDeleted { get { return _isDeleted; } }
        public virtual bool IsSelfDirty { get { return _isDirty; } }
        public virtual bool IsDirty { get { return _isDirty || Children.Any(c => c.IsDirty); } }

        public virtual bool IsValid
        {
            get { return _brokenRules.Count == 0 && UIErrors.Count == 0 && Children.All(c => c.IsValid); }
        }

        public BrokenRulesCollection BrokenRulesCollection
        {
            get { return new BrokenRulesCollection(_brokenRules); }
        }

        protected void MarkNew()
        {
            _isNew = true;
            _isDeleted = false;
            MarkDirty();
        }

        protected void MarkOld()
        {
            _isNew = false;
            MarkClean();
        }

        protected void MarkClean() { _isDirty = false; }
        protected void MarkDirty() { _isDirty = true; }

        protected void MarkDeleted()
        {
            _isDeleted = true;
            MarkDirty();
        }

        /// <summary>Marks the object for deletion on the next Save.</summary>
        public void Delete() { MarkDeleted(); }

        internal void MarkDeletedChild() { MarkDeleted(); }

        public virtual object GetIdValue() { return null; }

        #endregion

        #region Rules and UI errors

        internal void CheckAllRules() { ValidationRules.CheckRules(); }

        internal void SetBrokenRule(string ruleName, string property, string description)
        {
            _brokenRules.RemoveAll(b => b.RuleName == ruleName);
            if (description != null) _brokenRules.Add(new BrokenRule(ruleName, property, description));
        }

        private List<UIValidationError> UIErrors
        {
            get { return _uiErrors ?? (_uiErrors = new List<UIValidationError>()); }
        }

        public void AddUIValidationError(UIValidationError error)
        {
            UIErrors.RemoveAll(e => e.Key == error.Key);
            UIErrors.Add(error);
        }

        public void RemoveUIValidationError(string dataItemName, string propertyName)
        {
            UIErrors.RemoveAll(e => e.DataItemName == dataItemName && e.PropertyName == propertyName);
        }

        string IDataErrorInfo.Error
        {
            get { return string.Join(Environment.NewLine, _brokenRules.Select(b => b.Description).Concat(UIErrors.Select(e => e.ErrorMessage))); }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get { return string.Join(Environment.NewLine, _brokenRules.Where(b => b.Property == columnName).Select(b => b.Description)); }
        }

        #endregion

        #region Notification

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnChildChanged(ChildChangedEventArgs e)
        {
            var handler = ChildChanged;
            if (handler != null) handler(this, e);
        }

        private void Hook(object value, bool on)
        {
            var node = value as IBusinessNode;
            if (node == null) return;
            var obj = value as BusinessBase;
            var list = value as IBindingList;
            if (on)
            {
                node.ChildChanged += Child_ChildChanged;
                if (obj != null) obj.PropertyChanged += Child_PropertyChanged;
                else if (list != null) list.ListChanged += Child_ListChanged;
            }
            else
            {
                node.ChildChanged -= Child_ChildChanged;
                if (obj != null) obj.PropertyChanged -= Child_PropertyChanged;
                else if (list != null) list.ListChanged -= Child_ListChanged;
            }
        }

        private void Child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChildChanged(new ChildChangedEventArgs(sender, e, null));
        }

        private void Child_ListChanged(object sender, ListChangedEventArgs e)
        {
            // an item's own change arrives through the list's ChildChanged
            if (e.ListChangedType != ListChangedType.ItemChanged) OnChildChanged(new ChildChangedEventArgs(sender, null, e));
        }

        private void Child_ChildChanged(object sender, ChildChangedEventArgs e)
        {
            OnChildChanged(e);
        }

        [OnDeserialized]
        private void OnDeserializedHandler(StreamingContext context)
        {
            foreach (var value in _fieldManager.Values) Hook(value, true);
            OnDeserialized(context);
        }

        protected virtual void OnDeserialized(StreamingContext context) { }

        #endregion

        #region Undo

        private sealed class UndoState
        {
            public KeyValuePair<string, object>[] Values;
            public object[] Fields;
            public bool IsNew, IsDirty, IsDeleted;
            public List<BrokenRule> BrokenRules;
            public List<IBusinessNode> Children;
        }

        private static readonly Dictionary<Type, System.Reflection.FieldInfo[]> _undoableFields = new Dictionary<Type, System.Reflection.FieldInfo[]>();

        /// <summary>The instance fields the project's classes declare, less [NotUndoable] ones and events.</summary>
        private static System.Reflection.FieldInfo[] UndoableFields(Type type)
        {
            lock (_undoableFields)
            {
                System.Reflection.FieldInfo[] fields;
                if (!_undoableFields.TryGetValue(type, out fields))
                {
                    var list = new List<System.Reflection.FieldInfo>();
                    for (var t = type; t != null && t != typeof(BusinessBase); t = t.BaseType)
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => !f.IsDefined(typeof(NotUndoableAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                    _undoableFields[type] = fields = list.ToArray();
                }
                return fields;
            }
        }

        private static object Copy(object value)
        {
            var array = value as Array;
            return array != null ? array.Clone() : value;
        }

        public void BeginEdit()
        {
            var state = new UndoState
            {
                Values = _fieldManager.GetState().Select(kv => new KeyValuePair<string, object>(kv.Key, Copy(kv.Value))).ToArray(),
                Fields = UndoableFields(GetType()).Select(f => Copy(f.GetValue(this))).ToArray(),
                IsNew = _isNew,
                IsDirty = _isDirty,
                IsDeleted = _isDeleted,
                BrokenRules = new List<BrokenRule>(_brokenRules),
                Children = Children.ToList()
            };
            foreach (var child in state.Children) child.BeginEdit();
            (_undo ?? (_undo = new Stack<UndoState>())).Push(state);
        }

        public void CancelEdit()
        {
            if (_undo == null || _undo.Count == 0) return;
            var state = _undo.Pop();
            // children first: their notifications may mark this object dirty before its flags come back
            foreach (var child in state.Children) child.CancelEdit();
            foreach (var value in _fieldManager.Values) Hook(value, false);
            _fieldManager.SetState(state.Values);
            foreach (var value in _fieldManager.Values) Hook(value, true);
            var fields = UndoableFields(GetType());
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(this, state.Fields[i]);
            _isNew = state.IsNew;
            _isDirty = state.IsDirty;
            _isDeleted = state.IsDeleted;
            _brokenRules = state.BrokenRules;
            OnPropertyChanged(string.Empty);
        }

        public void ApplyEdit()
        {
            if (_undo == null || _undo.Count == 0) return;
            foreach (var child in _undo.Pop().Children) child.ApplyEdit();
        }

        #endregion

        #region Save and data portal methods

        object ISavable.Save() { return SaveObject(); }

        internal object SaveObject()
        {
            if (IsDeleted)
            {
                if (!IsNew) DataPortal_DeleteSelf();
                MarkNew();
                return this;
            }
            if (!IsDirty) return this;
            if (!IsValid)
                throw new ValidationException("O objeto não é válido e não pode ser salvo." + Environment.NewLine + ((IDataErrorInfo)this).Error);
            if (IsNew) DataPortal_Insert();
            else DataPortal_Update();
            MarkOld();
            foreach (var child in Children.ToList()) child.AcceptSaved();
            return this;
        }

        void IBusinessNode.AcceptSaved()
        {
            MarkClean();
            foreach (var child in Children.ToList()) child.AcceptSaved();
        }

        protected virtual void DataPortal_Create() { ValidationRules.CheckRules(); }
        protected virtual void DataPortal_Insert() { throw new NotSupportedException(GetType().Name + ": DataPortal_Insert não implementado."); }
        protected virtual void DataPortal_Update() { throw new NotSupportedException(GetType().Name + ": DataPortal_Update não implementado."); }
        protected virtual void DataPortal_DeleteSelf() { throw new NotSupportedException(GetType().Name + ": DataPortal_DeleteSelf não implementado."); }
        protected virtual void DataPortal_Delete(object criteria) { throw new NotSupportedException(GetType().Name + ": DataPortal_Delete não implementado."); }

        #endregion
    }
}

namespace Csla.Core.FieldManager
{
    /// <summary>An object's property values, by property name (kept in lists so that they are whole in OnDeserialized).</summary>
    [Serializable]
    public class FieldDataManager
    {
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();

        public bool FieldExists(IPropertyInfo propertyInfo)
        {
            return _names.Contains(propertyInfo.Name);
        }

        internal bool TryGet(string name, out object value)
        {
            int i = _names.IndexOf(name);
            value = i < 0 ? null : _values[i];
            return i >= 0;
        }

        internal void Set(string name, object value)
        {
            int i = _names.IndexOf(name);
            if (i < 0)
            {
                _names.Add(name);
                _values.Add(value);
            }
            else _values[i] = value;
        }

        internal IEnumerable<object> Values { get { return _values; } }

        internal IEnumerable<KeyValuePair<string, object>> GetState()
        {
            return _names.Select((n, i) => new KeyValuePair<string, object>(n, _values[i]));
        }

        internal void SetState(KeyValuePair<string, object>[] state)
        {
            _names = state.Select(kv => kv.Key).ToList();
            _values = state.Select(kv => kv.Value).ToList();
        }
    }
}
