using BelneLia.Exchange.Launcher;
using IS.Helper;
using System;
using System.ComponentModel;
using System.Reflection;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Bridges the product and the marketplace. OnReload raises ReloadData, and
    /// NotifySearchContextChanged raises OnContextChanged. Of the properties, only
    /// IsLoadingDataCompleted raises PropertyChanged.
    /// </summary>
    public class ProductCommunication : IProductCommunication, INotifyPropertyChanged
    {
        private bool _IsLoadingDataCompleted;

        /// <summary>
        /// Starts true, so OnReload reports a search-only refresh until this is set to false.
        /// </summary>
        private bool _IsJustRefreshSearch = true;

        //default constructor
        public ProductCommunication()
        {
        }

        /// <summary>
        /// The default constructor leaves SearchStartingContext null.
        /// </summary>
        public ProductCommunication(StartContext context)
        {
            SearchStartingContext = context;
        }

        //Context Change Event
        public class ContextChangedEventArgs : EventArgs
        {
            public StartContext OldContext { get; set; }
            public StartContext NewContext { get; set; }
        }

        public delegate void ContextChangedEventHander(object sender, ContextChangedEventArgs e);

        private event ContextChangedEventHander _DoContextChanged;

        /// <summary>
        /// This event will be fired when the context change event is raised.
        /// </summary>
        public event ContextChangedEventHander OnContextChanged
        {
            add { _DoContextChanged += value; }
            remove { _DoContextChanged -= value; }
        }

        /// <summary>
        /// Method to reload. Called by platform to raise the refresh event
        /// </summary>
        public void OnReload()
        {
            try
            {
                // The local copy keeps the null check and the call on the same delegate, even if a
                // handler is removed in between.
                MarketplaceUIRefreshHander tempCommandEvent = CommandEvent;
                if (tempCommandEvent != null)
                {
                    UIRefreshEventArg eventArg = new UIRefreshEventArg();
                    eventArg.ProductCommunicator = this;
                    eventArg.IsJustRefreshSearch = this.IsJustRefreshSearch;
                    // A throwing handler stops the handlers after it. The exception is logged and
                    // not passed to the caller.
                    tempCommandEvent(this, eventArg);
                }
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }

        /// <summary>
        /// The actual Command Event the platform subscribes
        /// </summary>
        private event MarketplaceUIRefreshHander CommandEvent;

        /// <summary>
        /// Exchange subscribes this event by calling the IProductCommunication.ReloadData.
        /// And Exchange will raise the CommandEvent when a refreshing is called
        /// </summary>
        public event MarketplaceUIRefreshHander ReloadData
        {
            add
            {
                // The first subscriber is assigned directly. Later subscribers are combined under
                // a lock.
                if (this.CommandEvent != null)
                {
                    lock (this.CommandEvent)
                    {
                        this.CommandEvent += value;
                    }
                }
                else
                {
                    this.CommandEvent = value;
                }
            }

            remove
            {
                // Removing a handler when nobody has subscribed does nothing.
                if (this.CommandEvent != null)
                {
                    lock (this.CommandEvent)
                    {
                        this.CommandEvent -= value;
                    }
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raise the IsLoadingDataCompleted changed event
        /// </summary>
        public bool IsLoadingDataCompleted
        {
            get { return _IsLoadingDataCompleted; }
            set
            {
                _IsLoadingDataCompleted = value;
                // Raises the event even when the value is unchanged.
                RaisePropertyChanged("IsLoadingDataCompleted");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is just refresh search.
        /// </summary>
        public bool IsJustRefreshSearch
        {
            get { return _IsJustRefreshSearch; }
            // Raises no PropertyChanged. OnReload reads the value at the moment it fires.
            set { _IsJustRefreshSearch = value; }
        }

        private event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Implemented explicitly, so handlers can only be attached through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="System.ArgumentException">Property not found,propertyName</exception>
        public void RaisePropertyChanged(string propertyName)
        {
            // The name must match a public property of the runtime type, so properties added by
            // subclasses pass too. Any other name throws, with the name as ParamName.
            if (GetType().GetProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }

            PropertyChangedEventHandler temp = this.PropertyChanged;
            if (temp != null)
            {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        #region IProductCommunication Members

        /// <summary>
        /// Gets or sets the display version.
        /// </summary>
        /// <value>The display version.</value>
        public string ProductDisplayVersion { get; set; }

        /// <summary>
        /// Gets or sets the internal version.
        /// </summary>
        /// <value>The internal version.</value>
        public string ProductInternalVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the search starting context.
        /// </summary>
        /// <value>The search starting context.</value>
        public StartContext SearchStartingContext { get; set; }

        /// <summary>
        /// Gets or sets the UI culture.
        /// </summary>
        /// <value>The UI culture.</value>
        public string UICulture { get; set; }

        /// <summary>
        /// Gets or sets the help file path.
        /// </summary>
        /// <value>The help file path.</value>
        public string HelpFilePath { get; set; }

        /// <summary>
        /// Notifies the context change.
        /// </summary>
        /// <param name="newContext">The new context.</param>
        /// <param name="oldContext">The old context.</param>
        public void NotifySearchContextChanged(StartContext newContext, StartContext oldContext)
        {
            // Does not update SearchStartingContext. Handlers run synchronously, and their
            // exceptions reach the caller, unlike in OnReload.
            if (_DoContextChanged != null)
            {
                // The parameters come new first, then old; the event args name both explicitly.
                _DoContextChanged(this, new ContextChangedEventArgs() { NewContext = newContext, OldContext = oldContext });
            }
        }

        #endregion IProductCommunication Members
    }
}
