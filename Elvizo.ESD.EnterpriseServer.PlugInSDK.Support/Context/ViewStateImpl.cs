using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IViewState"/> interface.
    /// </summary>
    public class ViewStateImpl : IViewState
    {
        // member variables
        private bool isReadOnly;
        private bool isActive;

        /// <summary>
        /// Construct a new <see cref="ViewStateImpl"/> with the given configuration data.
        /// </summary>
        /// <param name="isReadOnly">true if the resource has been marked as read-only, otherwise false.</param>
        /// <param name="isActive">true if the resource is active and available for use in Dataflows, otherwise false.</param>
        public ViewStateImpl(bool isReadOnly, bool isActive)
        {
            this.isReadOnly = isReadOnly;
            this.isActive = isActive;
        }

        #region IViewState Members

        /// <summary>
        /// Indicates whether the underlying resource is active and available 
        /// for use in Dataflows.
        /// </summary>
        /// <value>
        /// True if the resource is active; otherwise, false.
        /// </value>
        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                // The event fires only on an actual change, and setting the same value is a no-op.
                // The field is updated first, so handlers read the new value.
                bool oldVal = this.isActive;
                this.isActive = value;
                if (oldVal != this.isActive)
                {
                    this.OnEventHandler(this.ActiveChanged);
                }
            }
        }

        /// <summary>
        /// Indicates whether the underlying resource has been marked as read-only.
        /// </summary>
        /// <value>
        /// True if the resource has been marked as read-only; otherwise, false.
        /// </value>
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {
                // Same rule as IsActive. Handlers see the updated value, and no event fires when
                // it is unchanged.
                bool oldVal = this.isReadOnly;
                this.isReadOnly = value;

                if (oldVal != this.isReadOnly)
                {
                    this.OnEventHandler(this.ReadOnlyChanged);
                }
            }
        }

        /// <summary>
        /// Occurs when the active status of the underlying resource changes.
        /// </summary>
        /// <example>
        /// When the end user marks an inactive resource as active, then this event
        /// would be triggered.
        /// </example>
        /// <seealso cref="IViewState.ReadOnlyChanged"/>
        /// <seealso cref="IViewState.ActiveChanged"/>
        public event EventHandler ActiveChanged;
        /// <summary>
        /// Occurs when the read-only status of the underlying resource changes.
        /// </summary>
        /// <example>
        /// When the end user unmarks a given view as read-only, this event
        /// would be triggered.
        /// </example>
        /// <seealso cref="IViewState.ActiveChanged"/>
        /// <seealso cref="IViewState.ReadOnlyChanged"/>
        public event EventHandler ReadOnlyChanged;
        #endregion
        /// <summary>
        /// Helper method to raise the specified event. If the event is null no event occurs.
        /// </summary>
        /// <param name="handlerParam">The event to raise</param>
        private void OnEventHandler(EventHandler handlerParam)
        {
            // A null handler means no subscribers. Handlers receive this object as sender and
            // EventArgs.Empty.
            if (handlerParam != null)
            {
                handlerParam(this, EventArgs.Empty);
            }
        }
    }
}
