/*
 * Tests the marketplace shell's product communication object and its launcher. The checks cover
 * reload events reaching every subscriber with the refresh flag and the raising object,
 * context-change events carrying both contexts, property-change notifications limited to known
 * names, and how GetActions treats a null or a supplied list. Each test builds its own objects, so
 * no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BelneLia.Exchange.Launcher;
using BelneLia.GalvaLia.Shell;
using Xunit;

namespace GalvaLia.Tests
{
    public class MarketplaceTests
    {
        [Fact]
        public void ReloadReachesTheSubscribersWithTheRefreshFlag()
        {
            var communication = new ProductCommunication { IsJustRefreshSearch = false };
            var received = new List<UIRefreshEventArg>();
            // Subscribing through the interface checks that its event reaches the same handlers
            // that OnReload raises on the concrete object.
            IProductCommunication product = communication;
            // This handler is kept in a variable so the same delegate can be removed later, while
            // the second, anonymous handler stays subscribed.
            MarketplaceUIRefreshHander first = (sender, e) => received.Add(e);
            product.ReloadData += first;
            product.ReloadData += (sender, e) => received.Add(e);

            communication.OnReload();

            Assert.Equal(2, received.Count);
            // The event arguments carry the object that raised the reload, not a copy of it.
            Assert.Same(communication, received[0].ProductCommunicator);
            Assert.False(received[0].IsJustRefreshSearch);

            product.ReloadData -= first;
            communication.OnReload();

            // After the first handler is removed, the second reload adds only one entry, so the
            // count goes from 2 to 3.
            Assert.Equal(3, received.Count);
        }

        [Fact]
        public void ContextChangeCarriesBothContexts()
        {
            var communication = new ProductCommunication();
            ProductCommunication.ContextChangedEventArgs received = null;
            communication.OnContextChanged += (sender, e) => received = e;
            var oldContext = new StartContext();
            var newContext = new StartContext();

            // The new context is passed first and the old one second, and the asserts check that
            // each lands in the matching property.
            communication.NotifySearchContextChanged(newContext, oldContext);

            Assert.Same(oldContext, received.OldContext);
            Assert.Same(newContext, received.NewContext);
        }

        [Fact]
        public void PropertyChangesAreRaisedForKnownPropertiesOnly()
        {
            var communication = new ProductCommunication();
            var changed = new List<string>();
            ((INotifyPropertyChanged)communication).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            communication.IsLoadingDataCompleted = true;

            Assert.Equal(new[] { "IsLoadingDataCompleted" }, changed);
            // A name that matches no property throws instead of raising a notification.
            Assert.Throws<ArgumentException>(() => communication.RaisePropertyChanged("NoSuchProperty"));
        }

        [Fact]
        public void GetActionsGivesAListForNoneAndKeepsAGivenOne()
        {
            var launcher = new MarketplaceLauncher(null);
            var actions = new List<LauncherAction> { new LauncherAction() };

            // A null list gives back an empty list rather than null, while a supplied list comes
            // back as the same instance.
            Assert.Empty(launcher.GetActions(null, null));
            Assert.Same(actions, launcher.GetActions(null, actions));
        }
    }
}
