/*
 * An abstract CSLA WPF view model base that adds two interaction notification objects, a generic
 * one and a close one. It also adds command methods that forward to CSLA's save, cancel, add,
 * remove and delete operations. The notifications are marked non-serialized, so they are created
 * in the constructor and created again after deserialization. Both paths go through
 * MyInitializeThis, which fills only the fields that are still null.
 */
using System;
using MineRex.Interactions;
using MineRex.Commands;

namespace MineRex.ViewModels
{
    /// <summary>
    /// It is a ViewModelBase of Csla extended. This is a extended class of Csla.Wpf.ViewModelBase, its parent.
    /// </summary>
    /// <typeparam name="T">Type of the class of the page that will use it</typeparam>
    [Serializable()]
    public abstract class MyCSLAViewModel<T> : Csla.Wpf.ViewModelBase<T>
    {

        /// <summary>
        /// The generic interaction notification instance. The notification provided by the private property of Csla Csla.Wpf.BindingFormHost is too specific so we use a behaviorinteraction/notification, now a generic one.
        /// </summary>
        [NonSerialized]
        private GenericInteractionRequestObj genericInteractionNotification;
        /// <summary>
        /// The notification of closure as a normal generic notification.
        /// </summary>
        [NonSerialized]
        private GenericInteractionRequestObj closeNotification;

        /// <summary>
        /// The constructor of the class to be used.
        /// </summary>

        public MyCSLAViewModel()
        {
            // This calls a virtual method from the constructor, so an override runs before the
            // derived constructor body. An override that skips the base call leaves both
            // notifications null until a deserialization.
            InitializeThis();
        }


        /// <summary>
        /// Gets the generic interaction notification to finish popup dialogs in watched way... Think about closing the page. If a AskYesNo... is away, closing cannot be sended so needs this notification for this cases.
        /// </summary>
        public GenericInteractionRequestObj GenericInteractionNotification
        {
            get
            {
                return genericInteractionNotification;
            }
        }

        /// <summary>
        /// Gets the Closing notification.
        /// </summary>
        public GenericInteractionRequestObj CloseNotification
        {
            get
            {
                return this.closeNotification;
            }
        }

        #region Commands Methods
        /// <summary>
        /// Each command method takes a sender and a Csla.Wpf.ExecuteEventArgs, and all of them
        /// except Remove ignore both arguments.
        /// </summary>
        public virtual void Save(object sender, Csla.Wpf.ExecuteEventArgs e)
        {
            DoSave();
        }

        public virtual void Cancel(object sender, Csla.Wpf.ExecuteEventArgs e)
        {
            DoCancel();
        }

        public virtual void AddNew(object sender, Csla.Wpf.ExecuteEventArgs e)
        {
            DoAddNew();
        }

        public virtual void Remove(object sender, Csla.Wpf.ExecuteEventArgs e)
        {
            // The item to remove is taken from the event's MethodParameter and passed on
            // unchanged.
            DoRemove(e.MethodParameter);
        }

        public virtual void Delete(object sender, Csla.Wpf.ExecuteEventArgs e)
        {
            DoDelete();
        }
        #endregion 

        protected virtual void InitializeThis()
        {
            MyInitializeThis();
        }

        private void MyInitializeThis()
        {
            if (genericInteractionNotification == null)
            {
                genericInteractionNotification = new GenericInteractionRequestObj();
            }
            if (this.closeNotification == null)
            {
                this.closeNotification = new GenericInteractionRequestObj();
            }
        }

        #region MyBase Csla.ViewModelBase Methods and Events
        /// <summary>
        /// Serialization skips the non-serialized fields and leaves them null, so this callback
        /// rebuilds them.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        private void OnDesserialized(System.Runtime.Serialization.StreamingContext context)
        {
            this.MyInitializeThis();
        }


        #endregion
    }
}
