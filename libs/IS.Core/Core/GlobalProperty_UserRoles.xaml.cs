/*
 * Edits copies of the stored users in a grid and writes them back only through Save, after
 * checking that every name is present and unique and that there is an administrator. The dirty
 * check compares text built from each user's name, password and flag in list order, so a
 * reordering also counts as a change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelneLia.GalvaLia.Localization;
using IS.Core.Session;

namespace IS.Core
{
    /// <summary>
    /// Edits the users and their role.
    /// </summary>
    public partial class GlobalProperty_UserRoles : UserControl
    {
        private readonly ObservableCollection<User> _users;

        public GlobalProperty_UserRoles()
        {
            InitializeComponent();
            // Copies, so grid edits leave Settings.Users as they were until Save.
            _users = new ObservableCollection<User>(ApplicationSessionInformation.Settings.Users.Select(Copy));
            PART_Users.ItemsSource = _users;
        }

        /// <summary>
        /// Whether the users shown differ from the stored ones.
        /// </summary>
        public bool IsDirtyCheck()
        {
            // Commits the row still being edited, so its cells count in the comparison.
            PART_Users.CommitEdit(DataGridEditingUnit.Row, true);
            return Describe(_users) != Describe(ApplicationSessionInformation.Settings.Users);
        }

        /// <summary>
        /// Stores the users shown, when each has a name of its own and one at least is an administrator.
        /// </summary>
        public bool Save()
        {
            PART_Users.CommitEdit(DataGridEditingUnit.Row, true);
            // Names are trimmed and compared ignoring case only for the check: " Bob" and "bob"
            // are duplicates, "  " is empty; they are stored as typed.
            var names = _users.Select(user => (user.Name ?? string.Empty).Trim()).ToList();
            if (names.Any(string.IsNullOrEmpty)
                || names.Distinct(StringComparer.OrdinalIgnoreCase).Count() != names.Count
                || !_users.Any(user => user.IsAdmin))
            {
                MessageBox.Show(AOTResource.MESSAGE_USERS_NOT_VALID, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // Copies again, so further grid edits stay apart from the stored users.
            ApplicationSessionInformation.Settings.Users = _users.Select(Copy).ToList();
            ApplicationSessionInformation.Settings.Serialize(ApplicationSessionInformation.SettingsPath);
            return true;
        }

        private static User Copy(User user)
        {
            return new User { Name = user.Name, Password = user.Password, IsAdmin = user.IsAdmin };
        }

        private static string Describe(IEnumerable<User> users)
        {
            return string.Join("\n", users.Select(user => user.Name + "\t" + user.Password + "\t" + user.IsAdmin));
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A new user is no administrator and has no name, so Save refuses until one is typed.
            _users.Add(new User { Name = string.Empty, Password = string.Empty });
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (PART_Users.SelectedItem is User user)
            {
                _users.Remove(user);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The result is dropped; a refusal has already shown its warning.
            Save();
        }
    }
}
