using System;
using System.Collections.Generic;
using System.Linq;
using IS.Helper;

namespace IS.Core.Session
{
    /// <summary>
    /// A user who may sign in.
    /// </summary>
    public class User
    {
        public string Name { get; set; }

        public string Password { get; set; }

        public bool IsAdmin { get; set; }
    }

    /// <summary>
    /// The stored users.
    /// </summary>
    public class Settings
    {
        public List<User> Users { get; set; } = new List<User>();

        /// <summary>
        /// Reads the settings file; with no users stored there is one administrator, "admin", with an empty password.
        /// </summary>
        public static Settings Deserialize(string path)
        {
            var settings = XmlFile.Load<Settings>(path) ?? new Settings();
            if (settings.Users.Count == 0)
            {
                settings.Users.Add(new User { Name = "admin", Password = string.Empty, IsAdmin = true });
            }
            return settings;
        }

        public void Serialize(string path)
        {
            XmlFile.Save(path, this);
        }

        /// <summary>
        /// The user with this name (in any case) and password; null when there is none.
        /// </summary>
        public User CheckUser(string name, string password)
        {
            return Users.FirstOrDefault(user => string.Equals(user.Name, name, StringComparison.OrdinalIgnoreCase)
                && (user.Password ?? string.Empty) == (password ?? string.Empty));
        }
    }
}
