/*
 * Lets view models ask the view to show or close windows through a request object. A view model
 * calls Raise on a GenericInteractionRequestObj with a GenericInteractionRequestEventArgs, and
 * each InteractionRequestTrigger subscribed to it runs its actions: CloseAction closes or hides
 * the associated element, and CLGenericInteractionAction builds and shows a dialog. An
 * Interactions control holds a TriggerCollection and passes its DataContext and AssociatedObject
 * down to every trigger, and each trigger passes the AssociatedObject on to its ActionCollection
 * and from there to every action. The Handled flag on the event args makes sure only one trigger
 * acts on a given request.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MineRex.Interactions
{
    /// <summary>
    /// Holds actions for one trigger and keeps each action's AssociatedObject equal to its own.
    /// </summary>
    public class ActionCollection : System.Collections.CollectionBase
    {
        public ActionCollection() : base()
        {
        }

        private DependencyObject associatedObject = null;
        public DependencyObject AssociatedObject { 
            get{
                return associatedObject;
            }
            // Pushes only when the reference changes; every item is cast to IInteractionAction
            // here, so an item that does not implement it makes this setter throw
            // InvalidCastException.
            set{
                if (value != associatedObject)
                {
                    associatedObject = value;
                    foreach (object current in this)
                    {
                        ((IInteractionAction)current).AssociatedObject = this.associatedObject;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through List, so CollectionBase calls OnInsert and the new item picks up the
        /// current AssociatedObject.
        /// </summary>
        public void Add(object item)
        {
            this.List.Add(item);
        }

        /// <summary>
        /// Items added after AssociatedObject was set would otherwise keep a null target; items
        /// that are not IInteractionAction are stored but left untouched here.
        /// </summary>
        protected override void OnInsert(int index, object value) {
            base.OnInsert(index, value);
            IInteractionAction tmpIInteractionAction = value as IInteractionAction;
            if (tmpIInteractionAction != null)
            {
                tmpIInteractionAction.AssociatedObject = this.AssociatedObject;
            }
        }

    }

    public class CloseAction : DependencyObject, IInteractionAction
    {
        public DependencyObject AssociatedObject
        {
            get;
            set;
        }

        /// <summary>
        /// The parameter is ignored: a Window is closed, any other Control is collapsed, and any
        /// other object is left as it is.
        /// </summary>
        public void Invoke(GenericInteractionRequestEventArgs parameter)
        {
            Window window = this.AssociatedObject as Window;
            if (window != null)
            {
                window.Close();
            }
            else
            {
                Control control = this.AssociatedObject as Control;
                if (control != null)
                {
                    control.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

    };

    public class CLGenericInteractionAction : DependencyObject, IInteractionAction
    {
        public DependencyObject AssociatedObject { get; set; }

        /// <summary>
        /// Only Dialog requests are handled; any other request type passes through without effect.
        /// </summary>
        public void Invoke(GenericInteractionRequestEventArgs parameter)
        {
            GenericInteractionRequestEventArgs args = parameter;
            switch (args.Type)
            {
                case InteractionRequestType.Dialog:
                    this.HandleDialogRequest(args);
                    break;
            }
        }

        private void HandleDialogRequest(GenericInteractionRequestEventArgs args)
        {
            // None and Global both open a window, and ShowWindow itself decides between modal and
            // modeless; the Local branch opens nothing.
            switch (args.Modal)
            {
                case ModalityType.None:
                    this.ShowWindow(args);
                    break;
                case ModalityType.Global:
                    this.ShowWindow(args);
                    break;
                case ModalityType.Local:
                    var status = AssociatedObject.GetType().Name;
                    break;
            }
        }

        private void SaveCurrentState(Dictionary<UIElement, bool> currentState, object container)
        {
        }
        /// <summary>
        /// Writes each saved IsEnabled value back to its element and then empties the map, so the
        /// same snapshot is not applied a second time.
        /// </summary>
        private void RestorePreviousState(Dictionary<UIElement, bool> currentState)
        {
            foreach (var key in currentState.Keys)
            {
                key.IsEnabled = currentState[key];
            }
            currentState.Clear();
        }

        /// <summary>
        /// UIType must name a Window type; otherwise the "as" cast gives null and setting Title
        /// throws NullReferenceException.
        /// </summary>
        private void ShowWindow(GenericInteractionRequestEventArgs args)
        {
            Window win = args.GetUI() as Window;
            win.Title = args.Caption;
            // Only a GenericDialog gets the entity as its Content, so the dialog's content shows
            // the view model; any other window type keeps the content from its own definition.
            if (win as MineRex.Views.GenericDialog != null)
                win.Content = args.Entity;

            if (args.Modal == ModalityType.Global)
            {
                // Global modality sets the application's main window as Owner and calls
                // ShowDialog, which blocks until the dialog closes; every other modality calls
                // Show, which returns at once.
                win.Owner = Util.App.MainWindow;
                win.DataContext = args.Entity;
                win.ShowDialog();
            }
            else
            {
                win.DataContext = args.Entity;
                win.Show();
            }
        }
    };

    public class GenericInteractionRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Every argument but the entity has a default: a non-modal Dialog request with an empty
        /// caption shown in a GenericDialog.
        /// </summary>
        public GenericInteractionRequestEventArgs(object _entity, ModalityType _modal = ModalityType.None, string _caption = "", InteractionRequestType _type = InteractionRequestType.Dialog, Type _UIType = null)
        {
            Entity = _entity;
            Modal = _modal;
            Caption = _caption;
            Type = _type;
            if (_UIType == null)
            {
                this.UIType = typeof(Views.GenericDialog);
            }
            else
            {
                this.UIType = _UIType;
            }
        }

        /// <summary>
        /// Set by the first trigger that receives these args, so other triggers listening to the
        /// same request skip it.
        /// </summary>
        public bool Handled { get; set; }
        public object Entity { get; private set; }
        public ModalityType Modal { get; private set; }
        public string Caption { get; private set; }
        public InteractionRequestType Type { get; private set; }
        public Type UIType { get; set; }
        /// <summary>
        /// Creates a new instance on each call through the type's public parameterless constructor,
        /// so every request gets its own window.
        /// </summary>
        public object GetUI()
        {
            return Activator.CreateInstance(this.UIType);
        }

    };


    public class GenericInteractionRequestObj : IGenericInteractionRequest
    {
        public event EventHandler<GenericInteractionRequestEventArgs> Raised;

        /// <summary>
        /// Calls the subscribed triggers synchronously, in subscription order; when nothing is
        /// subscribed the request is dropped without error.
        /// </summary>
        public void Raise(GenericInteractionRequestEventArgs args)
        {
            if (this.Raised != null) this.Raised(this, args);
        }
    };

    public class InteractionRequestException : Exception
    {
        public InteractionRequestException(string message): base(message)
        {

        }
    };

    public class InteractionRequestTrigger:FrameworkElement
    {
        
        /// <summary>
        /// Its change callback forwards the new element to Actions, which passes it on to every
        /// action.
        /// </summary>
        public static readonly DependencyProperty AssociatedObjectProperty = DependencyProperty.Register("AssociatedObject", typeof(UIElement), typeof(InteractionRequestTrigger), new PropertyMetadata(null, new PropertyChangedCallback(OnAssociatedObejctPropertyChanged)));
        /// <summary>
        /// Its change callback moves the trigger's subscription from the old request object to the
        /// new one.
        /// </summary>
        public static DependencyProperty SourceObjectProperty = DependencyProperty.Register("SourceObject", typeof(GenericInteractionRequestObj), typeof(InteractionRequestTrigger), new PropertyMetadata(null, new PropertyChangedCallback(OnSourceObjectPropertyChanged)));
        private ActionCollection actions;
    

        public InteractionRequestTrigger() : base()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
        }

        public ActionCollection Actions
        {
            get
            {
                // Created on first read, so a trigger declared without actions still iterates an
                // empty collection instead of null.
                if (actions == null)
                {
                    actions = new ActionCollection();
                }
                return this.actions;
            }
            // A collection assigned here gets the trigger's AssociatedObject only on the next
            // AssociatedObject change or data context change.
            set
            {
                this.actions = value;
            }
        }

        public UIElement AssociatedObject
        {
            get
            {
                return (UIElement)GetValue(AssociatedObjectProperty);
            }
            set
            {
                SetValue(AssociatedObjectProperty, value);
            }
        }

        public GenericInteractionRequestObj SourceObject
        {
            get
            {
                return (GenericInteractionRequestObj)GetValue(SourceObjectProperty);
            }
            set
            {
                SetValue(SourceObjectProperty, value);
            }
        }

        /// <summary>
        /// Sets each action's target directly, so actions that were added before the trigger had an
        /// element still get it when the data context arrives.
        /// </summary>
        public void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            foreach (object action in this.Actions)
            {
                ((IInteractionAction)action).AssociatedObject = this.AssociatedObject;
            }
        }

        public static void OnAssociatedObejctPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InteractionRequestTrigger trigger = d as InteractionRequestTrigger;
            trigger.Actions.AssociatedObject = trigger.AssociatedObject;
        }
        public static void OnSourceObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InteractionRequestTrigger trigger = d as InteractionRequestTrigger;
            // Unsubscribing the old request keeps a replaced request object from still firing this
            // trigger's actions.
            if (e.OldValue != null)
            {
                GenericInteractionRequestObj oldRequest = e.OldValue as GenericInteractionRequestObj;
                if (oldRequest != null)
                {
                    oldRequest.Raised -= trigger.OnRaised;
                }
            }
            if (e.NewValue != null)
            {
                GenericInteractionRequestObj newRequest = e.NewValue as GenericInteractionRequestObj;
                if (newRequest != null)
                {
                    newRequest.Raised += trigger.OnRaised;
                }
            }          
        }

        // Private Methods
        private void OnRaised(object sender, GenericInteractionRequestEventArgs args)
        {
            if (args != null)
            {
                if (args.Handled)
                {
                    return;
                }
                args.Handled = true;
            }
            foreach (object action in this.Actions)
            {
                ((IInteractionAction)action).Invoke(args);
            }
        }


    };

    public class Interactions : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty ItTriggersProperty = DependencyProperty.Register("ItTriggers", typeof(TriggerCollection), typeof(Interactions), new PropertyMetadata(null));
        public static readonly DependencyProperty AssociatedObjectProperty = DependencyProperty.Register("AssociatedObject", typeof(UIElement), typeof(Interactions), new PropertyMetadata(null, new PropertyChangedCallback(OnAssociatedObjectChanged)));

        /// <summary>
        /// The metadata default of ItTriggers is null, so each control creates its own collection
        /// here instead of all instances sharing one; the control is collapsed because it only
        /// carries triggers and draws nothing.
        /// </summary>
        public Interactions()
        {
            this.ItTriggers = new TriggerCollection();
            this.Visibility = Visibility.Collapsed;
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);

        }

        public TriggerCollection ItTriggers
        {
            get
            {
                return (TriggerCollection)GetValue(ItTriggersProperty);
            }
            set
            {
                SetValue(ItTriggersProperty, value);
            }
        }

        public UIElement AssociatedObject
        {
            get
            {
                return (UIElement)GetValue(AssociatedObjectProperty);
            }
            set
            {
                SetValue(AssociatedObjectProperty, value);
            }
        }

        /// <summary>
        /// Each trigger receives this data context, which in turn fires the trigger's own
        /// DataContextChanged and refreshes its actions.
        /// </summary>
        public void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // set trigger dataContext

            this.ItTriggers.DataContextObject = this.DataContext;
        }

        // Static Methods
        private static void OnAssociatedObjectChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Interactions interactions = sender as Interactions;
            if (interactions != null)
            {
                interactions.ItTriggers.AssociatedObject = interactions.AssociatedObject;
            }
        }

    };



    /// <summary>
    /// Holds InteractionRequestTrigger items and copies its data context and associated element to
    /// each of them.
    /// </summary>
    public class TriggerCollection : System.Collections.CollectionBase
    {
        private object dataContextObject = null;
        private UIElement m_AssociatedObject = null;
        
        public TriggerCollection() : base()
        {
        }

        // the data context of trigger
        public object DataContextObject
        {
            get
            {
                return dataContextObject;
            }
            // Sets the data context on every trigger even when the value has not changed, and sets
            // the associated element again as well; every item must be an
            // InteractionRequestTrigger, because the foreach casts each item to that type.
            set
            {
                this.dataContextObject = value;

                foreach (InteractionRequestTrigger current in this)
                {
                    current.DataContext = this.dataContextObject;
                    current.AssociatedObject = AssociatedObject;
                }
            }
        }

        // Properties
        public UIElement AssociatedObject
        {
            get
            {
                return m_AssociatedObject;
            }
            set
            {
                if (m_AssociatedObject != value)
                {
                    m_AssociatedObject = value;

                    foreach (object current in this)
                    {
                        ((InteractionRequestTrigger)current).AssociatedObject = m_AssociatedObject;
                    }
                }
            }
        }
       
        
        /// <summary>
        /// Triggers added after the context was set would otherwise start without a data context
        /// and without an element.
        /// </summary>
        protected override void OnInsert(int index, object value) {
            base.OnInsert(index, value);
            InteractionRequestTrigger tmpIPT = value as InteractionRequestTrigger;
            if (tmpIPT != null)
            {
                tmpIPT.DataContext = this.DataContextObject;
                tmpIPT.AssociatedObject = this.AssociatedObject;
            }
        }

    }
}
