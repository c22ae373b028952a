/*
 * Checks that the main menu keeps at most one item active and raises ActiveChanged with each newly
 * active item, or with null once none is.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Item = Brivavel.Most.DarkFlat.Menu.Item.Model;
using MenuFactory = Brivavel.Most.DarkFlat.Menu.Factory;

namespace Brivavel.Most.Tests.DarkFlat
{
    /// <summary>
    /// The main menu's items: selecting one, as the menu commands do, leaves it the only active
    /// item.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void SelectingAnItemDeactivatesTheOthersAndDeselectingItLeavesNoneActive()
        {
            var menu = MenuFactory.Model.Normal();
            var items = menu.Cast<Item>().ToList();
            var changes = new List<Item>();
            menu.ActiveChanged += (sender, item) => changes.Add(item);

            items[0].IsActive = true;
            // Turning the second item on turns the first off, and that switch-off raises no event
            // of its own.
            items[1].IsActive = true;

            Assert.Equal(new[] { "Menu.Item.Clients", "Menu.Item.Modifications", "Menu.Item.Settings" }, items.Select(item => item.Name));
            Assert.Equal(new[] { false, true, false }, items.Select(item => item.IsActive));
            Assert.Same(items[1], menu.Active);

            items[1].IsActive = false;

            Assert.Null(menu.Active);
            // Three events in all: the first item, then the second, then null when the second is
            // turned off.
            Assert.Equal(new[] { items[0], items[1], null }, changes);
        }
    }
}
