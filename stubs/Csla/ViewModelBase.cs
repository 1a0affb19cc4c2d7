// Stands in for CSLA.NET (namespace Csla.Wpf): the view model base that the project's view models
// derive from, written from how the project calls it. It manages the model's edit level: a model
// put in Model is put in edit (BeginEdit); DoSave saves and commits, DoCancel undoes and edits again.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Csla.Core;

namespace Csla.Wpf
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception error) { Error = error; }
        public Exception Error { get; private set; }
    }

    public class ExecuteEventArgs : EventArgs
    {
        public object MethodParameter { get; set; }
    }

    [Serializable]
    public class ViewModelBase<T> : INotifyPropertyChanged
    {
        private T _model;
        private Exception _error;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        public T Model
        {
            get { return _model; }
            set { if (!ReferenceEquals(_model, value)) SetModel(value); }
        }

        private void SetModel(T value)
        {
            _model = value;
            var undoable = value as ISupportUndo;
            if (undoable != null) undoable.BeginEdit();
            OnPropertyChanged("Model");
        }

        /// <summary>The exception of the last DoSave, or null when it succeeded.</summary>
        public Exception Error
        {
            get { return _error; }
            protected set
            {
                _error = value;
                OnPropertyChanged("Error");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void DoSave()
        {
            try
            {
                Error = null;
                T model = Model;
                var result = (T)((ISavable)model).Save();
                var undoable = model as ISupportUndo;
                if (undoable != null) undoable.ApplyEdit();
                SetModel(result);
            }
            catch (Exception ex)
            {
                Error = ex;
                var handler = ErrorOccurred;
                if (handler != null) handler(this, new ErrorEventArgs(ex));
            }
        }

        protected virtual void DoCancel()
        {
            var undoable = Model as ISupportUndo;
            if (undoable == null) return;
            undoable.CancelEdit();
            undoable.BeginEdit();
        }

        protected virtual void DoAddNew()
        {
            var list = Model as IBindingList;
            if (list != null) list.AddNew();
        }

        protected virtual void DoRemove(object item)
        {
            var list = Model as IList;
            if (list != null) list.Remove(item);
        }

        protected virtual void DoDelete()
        {
            var obj = Model as BusinessBase;
            if (obj != null) obj.Delete();
        }

        /// <summary>The friendly name registered for the property a binding path (such as "Model.Company") ends in; else the name.</summary>
        public string GetPropertyFriendlyName(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            var parts = path.Split('.').Select(p => (p.IndexOf('[') >= 0 ? p.Substring(0, p.IndexOf('[')) : p).Trim('(', ')', ' ')).ToArray();
            Type type = GetType();
            for (int i = 0; i < parts.Length - 1 && type != null; i++)
            {
                var property = type.GetProperties().FirstOrDefault(p => p.Name == parts[i]);
                type = property == null ? null : property.PropertyType;
                if (type != null && path.Split('.')[i].Contains("["))
                {
                    var indexer = type.GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 1);
                    type = indexer == null ? null : indexer.PropertyType;
                }
            }
            string name = parts[parts.Length - 1];
            return (type == null ? null : PropertyInfoManager.FriendlyName(type, name)) ?? name;
        }
    }
}
