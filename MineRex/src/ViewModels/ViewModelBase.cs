/*
 * Base for screen models that tracks new, dirty, child-changed and deleted state, offers an edit
 * session with undo, runs rule-based validation and keeps a dictionary of UI errors that controls
 * report. Rules are built once by CreateRules on first lookup and evaluated again on every
 * GetBrokenRules call; the indexer, Error, IsValid and AllErrors are all derived from them plus
 * the UI error dictionary. BeginEdit serializes the object, CancelEdit copies the serialized
 * fields back, and ApplyEdit drops the snapshot only when the object is valid. Fields marked
 * NonSerialized are rebuilt by MyInitializeThis, which both the constructor and deserialization
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using MineRex.Interactions;
using System.Data.OleDb;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Base clas for ViewModels (MVVM).
    /// Includes Object and UI validations, INotifyPropertyChanged, IDataErrorInfo, Clone, Edit and it's serializable.
    /// </summary>
    [Serializable]
    public  abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo, IGetPropertyFriendlyName
    {        
        /// <summary>
        /// Filled from CreateRules on the first GetBrokenRules call and kept afterwards; not
        /// serialized, so a deserialized copy builds its own list on its first check.
        /// </summary>
        [NonSerialized]
        List<Rule> _rules;

        /// <summary>
        /// UI errors keyed by UIValidationError.Key; created by MyInitializeThis, which must have
        /// run before any UI error method or property is used.
        /// </summary>
        [NonSerialized]
        Dictionary<string, UIValidationError> _objUIValidationErrorDictionary;

        /// <summary>
        /// Snapshot taken by BeginEdit and read by CancelEdit; null means there is nothing to undo.
        /// Being NonSerialized keeps an earlier snapshot out of a new one.
        /// </summary>
        [NonSerialized]
        byte[] m_OldProperties; //older values before edit

        /// <summary>
        /// Both interaction objects are rebuilt after deserialization, so subscriptions made on an
        /// original do not carry over to a copy.
        /// </summary>
        [NonSerialized]
        GenericInteractionRequestObj genericInteractionNotification;

        [NonSerialized]
        GenericInteractionRequestObj closeNotification;

        /// <summary>
        /// Gate read by GetBrokenRules: only while it is true does a rule check set
        /// rulesNotFirstRun.
        /// </summary>
        [NonSerialized]
        bool m_CanSetRulesNotFirstRun;

        [NonSerialized]
        bool rulesNotFirstRun;

        [NonSerialized]
        bool inEdition;

        /// <summary>
        /// These flags are serialized, so they travel with BeginEdit snapshots and CancelEdit
        /// restores them.
        /// </summary>
        protected bool isNew;
        protected bool isChildChanged;
        bool isDirty;
        protected bool isDeleted;

        [NonSerialized]
        Object model;

        ModalityType modality;

        [NonSerialized]
        object owner;

        /// <summary>
        /// Backing delegate for the PropertyChanged event; subscribing and unsubscribing lock on
        /// objlock, and every raise copies it into a local before calling it.
        /// </summary>
        [NonSerialized]
        PropertyChangedEventHandler PropertyChangedHandlers;

        object objlock = new object();


        public byte[] OldProperties
        {
            get
            {
                return m_OldProperties;
            }
            set
            {
                if (m_OldProperties != value)
                {
                    // Assigning the snapshot raises no notification and does not change InEdition.
                    m_OldProperties = value;
                }
            }
        }

        public GenericInteractionRequestObj GenericInteractionNotification
        {
            get { return genericInteractionNotification; }
        }

        public GenericInteractionRequestObj CloseNotification
        {
            get { return closeNotification; }
        }

        /// <summary>
        /// Libera a validação dos RULES, somente depois  RulesNotFirstRun = TRUE
        /// </summary>
        public bool CanSetRulesNotFirstRun
        {
            get
            {
                return m_CanSetRulesNotFirstRun;
            }
            set
            {
                if (m_CanSetRulesNotFirstRun != value)
                {
                    // No notification is raised for this flag.
                    m_CanSetRulesNotFirstRun = value;
                }
            }
        }

        /// <summary>
        /// Verifica se a segunda execução dos RULES esta liberada, 
        /// Depois disso o objeto esta pronto para trabalhar junto com a Tela.
        /// </summary>
        public bool RulesNotFirstRun
        {
            get
            {
                return rulesNotFirstRun;
            }
            set
            {
                if (rulesNotFirstRun != value)
                {
                    rulesNotFirstRun = value;
                    // Unlike GetBrokenRules, which writes the field directly, this setter notifies
                    // and, because the name is not excluded in OnPropertyChanged, also marks the
                    // object dirty.
                    OnPropertyChanged("RulesNotFirstRun");
                }
            }
        }

        #region InEdition - IsChildChanged - IsDirty - IsDeleted - IsNew - Active - Inactive

        public bool InEdition
        {
            get
            {
                return inEdition;
            }
            protected set
            {
                if (inEdition != value)
                {
                    inEdition = value;
                    OnPropertyChanged("InEdition");
                }
            }
        }

        /// <summary>
        /// Retorna TRUE quando for um objeto novo, não foi salvo no Banco da dados
        /// Get status of Object , New on Database or not.
        /// </summary>
        public virtual bool IsNew
        {
            get
            {
                return isNew;
            }
        }

        /// <summary>
        /// O objeto filho teve algum campo alterado e deseja marcar o pai como foi alterado.
        /// </summary>
        public virtual bool IsChildChanged
        {
            get
            {
                return isChildChanged;
            }
        }

        /// <summary>
        /// Retorna TRUE quando o objeto foi alterado ( field ou objeto filho )
        /// Get whether the object or a child object is dirty or not
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                // True when the object's own fields changed or a child reported a change through
                // MarkChildChanged.
                return (isDirty || this.isChildChanged);
            }
        }

        /// <summary>
        /// Get whether or not this object is dirty in itself
        /// </summary>
        public virtual bool IsSelfDirty
        {
            get
            {
                return (isDirty);
            }
        }

        /// <summary>
        /// Return TRUE if the status of the Object is Deleted (Excluded)
        /// </summary>
        public virtual bool IsDeleted
        {
            get
            {
                return isDeleted;
            }
        }
        #endregion
        /// <summary>
        /// Underlying model object
        /// </summary>
        public Object Model
        {
            get { return model; }
            set
            {
                // Raises even when the same object is assigned again, and since "Model" is not an
                // excluded name, the assignment marks the object dirty.
                model = value;
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Defines if modal dialog or not modal dialog is openned through the interaction manager
        /// </summary>
        public virtual ModalityType Modality
        {
            get { return modality; }
            set
            {
                if (value != modality)
                {
                    modality = value;
                    OnPropertyChanged("Modality");
                }
            }        
        }

        /// <summary>
        ///  Stores a reference to the object's owner or if a list that contains
        /// </summary>
        public object Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // Like Model, every assignment notifies and marks the object dirty.
                owner = value;
                OnPropertyChanged("Owner");
            }
        }

        /// <summary>
        /// Indicate domain objects state based on broken domain properties
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                //get broken domain rules
                bool hasError = (this.Error != null);

                //return validity based on Error and UI Validation errors
                return !hasError && this.UIValidationErrorUserMessages.Length == 0;
            }
        }
                
        /// <summary>
        /// Object Validation Returns the concatenated strings of the broken rules for entire object.
        /// </summary>
        public virtual string Error
        {
            get
            {
                // An empty name makes the indexer check every rule of the object.
                var strError = this[string.Empty];
                if (strError != null)
                {
                    strError = strError.Trim();
                    if (strError.Length == 0)
                    {
                        //Return NULL instead of an empty string.
                        //The empty string is NOT recognized as no message and will actually stop the object from being saved.
                        strError = null;
                    }
                }
                return strError;
            }
        }

        /// <summary>
        /// Object Validation - returns the concatenated strings of the broken rules for the supplied Propertyname
        /// </summary>
        /// <param name="propertyName">Propertyname from the domain object to check for broken rules.  Set to null or string.empty to ignore the property name 
        /// and examine the entire object for broken rules.</param>
        /// <returns></returns>
        public virtual string this[string propertyName] {
            get
            {
                var sb = new StringBuilder();
                propertyName = CleanString(propertyName);
                // GetBrokenRules already filters by name; each failing rule's Description goes on
                // its own line, so two broken rules "A" and "B" give "A" and "B" on two lines
                // after trimming.
                foreach (Rule brokenRule in GetBrokenRules(propertyName))
                {
                    if (string.IsNullOrEmpty(propertyName) || brokenRule.PropertyName == propertyName)
                    {
                        sb.Append(brokenRule.Description);
                        sb.AppendLine();
                    }
                }

                string strReturnMessage = sb.ToString();
                strReturnMessage = strReturnMessage.Trim();
                // A property with no broken rules yields null rather than text.
                if (strReturnMessage.Length == 0)
                {
                    strReturnMessage = null;
                }

                return strReturnMessage;
            }
        }

        public int UIValidationErrorCount
        {
            get 
            {
                // Relies on MyInitializeThis having created the dictionary.
                return this._objUIValidationErrorDictionary.Count;
            }
        }

        /// <summary>
        /// Returns a String with all errors messages concatenated
        /// </summary>
        public string UIValidationErrorUserMessages
        {
            get
            {
                StringBuilder objMessageBuilder = new StringBuilder(1024);

                foreach (KeyValuePair<string, UIValidationError> objValidationErrorKVP in this._objUIValidationErrorDictionary)
                {
                    // Only the friendly name is shown, one line per entry; the message stored in
                    // each UIValidationError is not used here.
                    objMessageBuilder.AppendLine(string.Format("{0} tem um valor inválido.", objValidationErrorKVP.Value.PropertyName));
                }

                return objMessageBuilder.ToString();
            }
        }

        /// <summary>
        /// Returns Error + UIValidationErrorUserMessages
        /// </summary>
        public string AllErrors
        {
            get
            {
                // A null Error joins as empty text, and the trim removes the line break when
                // either part is empty.
                string strMsg = this.Error + System.Environment.NewLine + this.UIValidationErrorUserMessages;
                return strMsg.Trim();
            }
        }

        /// <summary>
        /// Every Domain Object is a INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Subscribing and unsubscribing are serialized on objlock; the raise paths read
                // the delegate without the lock.
                lock (objlock)
                {
                    this.PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (objlock)
                {
                    this.PropertyChangedHandlers -= value;
                }
            }
        }


        #region Constructors

        /// <summary>
        /// Initializes all values related to validation and rules only for this object.
        /// Do not Initializes any child objects.
        /// </summary>
        public ViewModelBase()
        {
            // The dictionary and notification objects are created first because the Mark calls
            // raise notifications; a new object starts as both new and dirty, and no handler can
            // be attached yet, so no events go out.
            MyInitializeThis();
            MarkNew(true);
            MarkDirty(true);
        }

        #endregion


        #region Edition

        /// <summary>
        /// Begins an edit session.  Use ApplyEdit to save or CancelEdit to restore the previous values.
        /// </summary>
        public virtual void BeginEdit()
        {
            //save previous property values first
            m_OldProperties = Util.SerializeObject(this);
            // The snapshot holds only serializable fields; calling BeginEdit again replaces the
            // earlier snapshot.
            InEdition = true;
        }

        public virtual void CancelEdit()
        {
            if (m_OldProperties != null)
            {
                // The copy is read back as a ViewModelBase, and only fields that are not
                // NonSerialized are copied from it.
                ViewModelBase objOldBase = Util.DesserializeObject<ViewModelBase>(this.OldProperties);

                //apply old properties
                for (Type type = this.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.DeclaredOnly
                                                              | BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (!field.IsNotSerialized)
                    {
                        object objOld = field.GetValue(objOldBase);
                        field.SetValue(this, objOld);
                    }
                }

                //when the object is loaded it fails to kick off any field changed events.  We do that now and set the dirty flags based on the old values
                m_OldProperties = null;
                // The dirty flags are read before the blanket notification because
                // OnPropertyChanged with an empty name sets isDirty to true; they are written back
                // right after it.
                bool blnIsDirty = this.IsSelfDirty;
                bool blnIsChildChanged = this.IsChildChanged;
                //Raise PropertyChanges on all fields since we couldn't kick those off when the object was loaded                
                this.OnPropertyChanged(string.Empty);//empty string kicks off UI binding.

                //Restore the dirty settings
                this.isChildChanged = blnIsChildChanged;
                this.isDirty = blnIsDirty;
            }

            // Runs even without a snapshot, so CancelEdit with no BeginEdit just clears InEdition.
            InEdition = false;
        }

        /// <summary>
        /// Finishes an edit session
        /// </summary>
        public virtual void ApplyEdit()
        {
            //apply edits

            //throw rule exceptions if apply edits is called when the object had uncommitted validation errors
            if (this.IsValid)
            {
                this.m_OldProperties = null;
                InEdition = false;
            }
            else
            {
                // Throwing leaves both the snapshot and InEdition as they were, so the caller can
                // correct the errors and retry or call CancelEdit.
                throw new LocalHandledException("Edição não pode ser aplicada, porque o objeto encontra-se com erros.");
            }
        }

        #endregion

        /// <summary>
        /// Empty in the base, so calling either Save on a model that does not override it has no
        /// effect.
        /// </summary>
        public virtual void Save(OleDbTransaction trs, bool OnClosing = false)
        {
        }

        public virtual void Save(bool OnClosing = false)
        {
        }


        #region Generic

        public string GetPropertyFriendlyName(string PropertyName)
        {
            Type objType;	
            PropertyInfo pi = null;
            int idxDot = PropertyName.IndexOf(".");
            objType = this.GetType();

            // A dotted path is resolved only when its first five characters read "model" in any
            // case, by asking the Model object for the part after the first dot: "Model.Name" asks
            // Model for "Name". Any other dotted path is returned unchanged.
            if (idxDot > 0)
            {
                var strModel = PropertyName.Substring(0, Math.Min(5, PropertyName.Length));

                if(strModel.ToUpper() == "MODEL")
                {
                    pi = objType.GetProperty("Model");

                    var iModel = pi.GetValue(this, null) as IGetPropertyFriendlyName;

                    // If Model is null or cannot name its properties, the raw path is returned.
                    if (iModel == null)
                    {
                        return PropertyName;
                    }

                    return iModel.GetPropertyFriendlyName(PropertyName.Substring(idxDot + 1));
                }
            }
            else
            {
                pi = objType.GetProperty(PropertyName);
            }

            MemberInfo mInf = pi;

            var friendlyName = PropertyName;

            // An unknown property keeps the path as given; otherwise FriendlyNameAttribute wins
            // over DisplayNameAttribute, and with neither the property's own name is used, so a
            // property with only [DisplayName("Data")] gives "Data".
            if (mInf != null)
            {
                friendlyName = mInf.Name;

                Object[] atts = mInf.GetCustomAttributes(typeof(FriendlyNameAttribute), true);
                if (atts.Length > 0)
                {
                    friendlyName = ((FriendlyNameAttribute)atts[0]).Name;
                }
                else
                {
                    atts = mInf.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
                    if (atts.Length > 0)
                    {
                        friendlyName = ((System.ComponentModel.DisplayNameAttribute)atts[0]).DisplayName;
                    }
                }
            }

            return friendlyName;
        }

        #endregion

        #region Mark methods (Não altera os Status de InEdition)
       
        /// <summary>
        /// Define o campo IsNew como informado.
        /// </summary>
        public void MarkNew(bool value)
        {
            // Notifies only on a real change; "IsNew" is excluded in OnPropertyChanged, so this
            // does not mark the object dirty.
            if (isNew != value)
            {
                isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        /// <summary>
        /// Define o campo IsDirty como informado.
        /// </summary>
        public void MarkDirty(bool value)
        {            
            // Always raises, even when the value does not change; "IsDirty" is excluded in
            // OnPropertyChanged, so MarkDirty(false) is not undone by its own notification.
            isDirty = value;
            OnPropertyChanged("IsDirty");
        }

        /// <summary>
        /// Define o campo IsChildChanged como informado.
        /// </summary>
        public void MarkChildChanged(bool value)
        {
            // Compares against the IsChildChanged property, which a subclass may override, rather
            // than against the field.
            if (this.IsChildChanged != value)
            {
                isChildChanged = value;
                OnPropertyChanged("IsChildChanged");
            }
        }

        /// <summary>
        /// Define o campo IsDeleted como informado.
        /// </summary>
        public void MarkDeleted(bool value)
        {
            if (isDeleted != value)
            {
                // Unlike IsNew, "IsDeleted" is not excluded in OnPropertyChanged, so marking
                // deletion also marks the object dirty.
                isDeleted = value;
                OnPropertyChanged("IsDeleted");
            }
        }

        #endregion

        protected virtual void OnPropertyChanged(string PropertyName)
        {
            try
            {

                //Se a propriedades não for as listadas abaixo marca o objeto como Dirty
                if (PropertyName != "IsDirty" && PropertyName != "InEdition" && PropertyName != "IsNew" && PropertyName != "IsSelected")
                {
                    this.isDirty = true;
                }

                PropertyChangedEventHandler handler = this.PropertyChangedHandlers;
                if (handler != null)
                {

                    // Every public property gets an event on each call so that all bindings
                    // refresh; SourceProperty is true only for the name passed in. On a model with
                    // 20 public properties, OnPropertyChanged("Name") sends 20 events with one
                    // flagged, and an empty name sends 20 with none flagged.
                    PropertyInfo[] pis = this.GetType().GetProperties();
                    for(int i = 0; i < pis.Length; i++)
                    {
                        if (pis[i].Name != PropertyName)
                        {
                            handler(this, new ExPropertyChangedEventArgs(pis[i].Name, false));
                        }
                        else
                        {
                            handler(this, new ExPropertyChangedEventArgs(pis[i].Name, true));
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Unlike OnPropertyChanged, sends a single event for the given name and leaves isDirty as
        /// it is.
        /// </summary>
        protected void RaisePropertyChanged(string PropertyName, bool fromProperty)
        {
            try
            {
                PropertyChangedEventHandler handler = this.PropertyChangedHandlers;

                    if (handler != null)
                    {
                        if (!fromProperty)
                        {
                            handler(this, new ExPropertyChangedEventArgs(PropertyName, false));
                        }
                        else
                        {
                            handler(this, new ExPropertyChangedEventArgs(PropertyName, true));
                        }
                    }
            }
            catch
            {

            }
        }

        #region Clone

        public T Clone<T>() where T : class
        {
            // this as T is null when T is neither this object's type nor one of its bases, and
            // that null is what Util.DeepCopy receives.
            return Util.DeepCopy<T>(this as T);
        }

        #endregion

        #region Validation Rules



        /// <summary>
        /// Returns a collection of all broken rules for the domain object
        /// </summary>
        /// <returns>Collection of rules that are broken for the domain object</returns>
        public virtual ReadOnlyCollection<Rule> GetBrokenRules()
        {
            return GetBrokenRules(string.Empty);
        }

        /// <summary>
        /// Returns a collection of all broken rules by property name
        /// </summary>
        /// <param name="property">The name of the property to search for broken rules</param>
        /// <returns>Collection of rules that are broken for the specified name</returns>
        public virtual ReadOnlyCollection<Rule> GetBrokenRules(string property)
        {
            property = CleanString(property);
            // CreateRules runs only on the first lookup, so later state changes never rebuild the
            // rule list.
            if (this._rules == null)
            {
                this._rules = new List<Rule>();
                this._rules.AddRange(CreateRules());
            }

            List<Rule> brokenRules = new List<Rule>();

            foreach (Rule rule in this._rules)
            {
                // An empty name selects every rule; otherwise names must match exactly after
                // trimming, including case.
                if (rule.PropertyName == property || property == string.Empty)
                {
                    // Every call runs each selected rule again, so reading IsValid and then Error
                    // evaluates all rules twice.
                    if (!rule.ValidateRule(this))
                        brokenRules.Add(rule);
                }
            }

            // Once CanSetRulesNotFirstRun is true, the first rule check sets the field directly,
            // with no notification and no dirty marking.
            if (this.CanSetRulesNotFirstRun)
            {
                this.rulesNotFirstRun = true;
            }
            return brokenRules.AsReadOnly();
        }

        /// <summary>
        /// Creation of the RULES rules.
        /// </summary>
        /// <returns>A collection of valid rules for this domain object.</returns>
        protected virtual List<Rule> CreateRules()
        {
            // The base returns no rules, so a model that does not override this always passes rule
            // validation.
            return new List<Rule>();
        }

        /// <summary>
        /// Removes all leading and trailing white spaces.
        /// </summary>
        /// <param name="s">String to clean for white spaces</param>
        /// <returns>The cleaned string</returns>
        protected string CleanString(string s)
        {
            return (s ?? string.Empty).Trim();
        }

        #endregion

        #region UI Validation

        public void AddUIValidationError(UIValidationError UIError)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key and the catch discards it, so the first
                // entry for a key stays and a later message for the same key is dropped; the
                // notifications below are raised either way.
                this._objUIValidationErrorDictionary.Add(UIError.Key, UIError);
            }
            catch
            {

            }            
            PropertyChangedEventHandler handler = this.PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("UIValidationErrorUserMessages"));
                handler(this, new PropertyChangedEventArgs("UIValidationErrorCount"));
                handler(this, new PropertyChangedEventArgs("AllErrors"));
            }
        }

        /// <summary>
        /// Clears all validation errors
        /// </summary>
        protected void ClearUIValidationErrors()
        {
            this._objUIValidationErrorDictionary.Clear();
            
            PropertyChangedEventHandler handler = this.PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("UIValidationErrorUserMessages"));
                handler(this, new PropertyChangedEventArgs("UIValidationErrorCount"));
                handler(this, new PropertyChangedEventArgs("AllErrors"));
            }
        }

        /// <summary>
        /// Removes the validation error from the IDataErrorInfo collection
        /// </summary>
        /// <param name="UIError"></param>
        public void RemoveUIValidationError(UIValidationError UIError)
        {
            // Removing a key that is not present does nothing, and the notifications are raised
            // anyway.
            this._objUIValidationErrorDictionary.Remove(UIError.Key);

            PropertyChangedEventHandler handler = this.PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("UIValidationErrorUserMessages"));
                handler(this, new PropertyChangedEventArgs("UIValidationErrorCount"));
                handler(this, new PropertyChangedEventArgs("AllErrors"));
            }
        }

        /// <summary>
        /// Removes the validation error from the IDataErrorInfo collection whose DataItemName and PropertyName match what is supplied
        /// </summary>
        /// <param name="DataItemName"></param>
        /// <param name="PropertyName"></param>
        public void RemoveUIValidationError(string DataItemName, string PropertyName)
        {
            //Dictionary can throw an InvalidOperationException if we try to remove items while iterating.  Get the keys first.
            KeyValuePair<string, UIValidationError>[] objValidationErrorKeyArray = new KeyValuePair<string, UIValidationError>[this._objUIValidationErrorDictionary.Count];
            ((ICollection<KeyValuePair<string, UIValidationError>>)this._objUIValidationErrorDictionary).CopyTo(objValidationErrorKeyArray, 0);

            int intLastIndex = this._objUIValidationErrorDictionary.Count - 1;
            for (int i = 0; i <= intLastIndex; i++)
            {
                KeyValuePair<string, UIValidationError> objValidationErrorKVP = objValidationErrorKeyArray[i];
                UIValidationError objValidationError = objValidationErrorKVP.Value;

                // Entries match on both the data item text and the friendly name, the same pair
                // ViewControlBase uses when it adds them.
                if (objValidationError.DataItemName == DataItemName && objValidationError.PropertyName == PropertyName)
                {
                    intLastIndex--;
                    this._objUIValidationErrorDictionary.Remove(objValidationErrorKVP.Key);
                    if (intLastIndex <= i)
                    {
                        break;
                    }
                }
            }

            PropertyChangedEventHandler handler = this.PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("UIValidationErrorUserMessages"));
                handler(this, new PropertyChangedEventArgs("UIValidationErrorCount"));
                handler(this, new PropertyChangedEventArgs("AllErrors"));
            }
        }

        #endregion

        protected virtual void InitializeThis()
        {
            // Lets a subclass run the setup again; the private method only creates what is
            // missing.
            MyInitializeThis();
        }

        private void MyInitializeThis()
        {
            // Each member is created only if it is null, so a second call keeps existing errors
            // and subscribers.
            if (this._objUIValidationErrorDictionary == null)
            {
                this._objUIValidationErrorDictionary = new Dictionary<string, UIValidationError>();
            }
            if (this.genericInteractionNotification == null)
            {
                this.genericInteractionNotification = new GenericInteractionRequestObj();
            }
            if (this.closeNotification == null)
            {
                this.closeNotification = new GenericInteractionRequestObj();
            }
        }

        /// <summary>
        /// Deserialization runs no constructor and leaves NonSerialized fields null, so this
        /// rebuilds the error dictionary and both notification objects before the copy is used.
        /// </summary>
        [OnDeserialized]
        void OnDesserialized(StreamingContext context)
        {
            this.MyInitializeThis();
        }
    }
}
