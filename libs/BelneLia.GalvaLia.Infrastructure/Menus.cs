using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BelneLia.GalvaLia.Infrastructure
{
    public enum MenuContainerType
    {
        Normal,
        Separate
    }

    /// <summary>
    /// An entry of the application menu. Entries without a sub group are the menu's entries; the others are the
    /// items of their group's sub group.
    /// </summary>
    public class MenuContainer
    {
        public string GroupID { get; set; }

        public int GroupOrder { get; set; }

        public string SubGroupID { get; set; }

        public int SubGroupOrder { get; set; }

        public string HeaderID { get; set; }

        public string ToolTipID { get; set; }

        public int Order { get; set; }

        public ImageSource Image { get; set; }

        public ICommand Command { get; set; }

        public RoutedEventHandler Click { get; set; }

        public IPlugin Plugin { get; set; }

        public MenuContainerType Type { get; set; }

        public List<MenuContainer> Children { get; set; } = new List<MenuContainer>();

        internal MenuContainer Copy()
        {
            var copy = (MenuContainer)MemberwiseClone();
            copy.Children = new List<MenuContainer>(Children);
            return copy;
        }
    }

    /// <summary>
    /// The entries of the application menu.
    /// </summary>
    public class MenusContainer
    {
        private readonly List<MenuContainer> _menus = new List<MenuContainer>();

        public void Add(MenuContainer menu)
        {
            _menus.Add(menu);
        }

        public List<MenuContainer> GetMenus()
        {
            return new List<MenuContainer>(_menus);
        }

        /// <summary>
        /// A copy whose entries can be rearranged without touching these.
        /// </summary>
        public MenusContainer Clone()
        {
            var clone = new MenusContainer();
            foreach (var menu in _menus)
            {
                clone.Add(menu.Copy());
            }
            return clone;
        }

        /// <summary>
        /// The entries without a sub group, in group order; each with one child per sub group of its group, in sub
        /// group order, whose children are that sub group's items in order.
        /// </summary>
        public List<MenuContainer> GetHierarchyMenus()
        {
            var entries = _menus.Where(menu => string.IsNullOrEmpty(menu.SubGroupID)).OrderBy(menu => menu.GroupOrder).ToList();
            foreach (var entry in entries)
            {
                entry.Children = _menus
                    .Where(menu => !string.IsNullOrEmpty(menu.SubGroupID) && menu.GroupID == entry.GroupID)
                    .GroupBy(menu => menu.SubGroupID)
                    .Select(group => new MenuContainer
                    {
                        GroupID = entry.GroupID,
                        SubGroupID = group.Key,
                        SubGroupOrder = group.Min(menu => menu.SubGroupOrder),
                        Children = group.OrderBy(menu => menu.Order).ToList()
                    })
                    .OrderBy(subGroup => subGroup.SubGroupOrder)
                    .ToList();
            }
            return entries;
        }
    }
}
