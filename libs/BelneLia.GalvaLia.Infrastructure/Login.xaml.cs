/*
 * Signs a user in against the stored settings and, on success, records the user's rights,
 * publishes AOTLoginEvent and closes the hosting dialog with true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelneLia.GalvaLia.Infrastructure.Event;
using BelneLia.GalvaLia.Localization;
using IS.Core;
using Microsoft.Practices.Composite.Events;
using DependencyAttribute = Unity.DependencyAttribute;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// Signs a stored user in; the command line's user name and password fill the fields.
    /// </summary>
    public partial class Login : UserControl
    {
        public Login()
        {
            InitializeComponent();
            // Null command-line values become empty, so the fields never hold null.
            PART_UserName.Text = ApplicationSessionInformation.CommandLineUsername ?? string.Empty;
            PART_Password.Password = ApplicationSessionInformation.CommandLinePassword ?? string.Empty;
        }

        [Dependency]
        public IEventAggregator EventAggregator { get; set; }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            var user = ApplicationSessionInformation.Settings.CheckUser(PART_UserName.Text, PART_Password.Password);
            // No user matches the name and password; the dialog stays open for another try.
            if (user == null)
            {
                PART_Message.Text = AOTResource.MESSAGE_WRONG_USER_OR_PASSWORD;
                return;
            }
            ApplicationSessionInformation.IsAdmin = user.IsAdmin;
            // A new list, so later changes to the user's modules leave the installation's list as
            // it was.
            ApplicationSessionInformation.CurrentUser_LicensedModules = new List<Guid>(ApplicationSessionInformation.CurrentInstallation_LicensedModules);
            EventAggregator.GetEvent<AOTLoginEvent>().Publish(new AOTLoginEventArgs());
            // Needs this control to sit in a window shown as a dialog, which closes once
            // DialogResult is set.
            Window.GetWindow(this).DialogResult = true;
        }
    }
}
