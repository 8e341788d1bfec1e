/*
 * Tests three Garledor controls on the phone. The picker is rebuilt from each new key-value
 * source, the floating button comes from Tools.FabButton, and DetailPage binds a record given
 * directly but binds nothing when the record must be read by id and no service is there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Garledor.UI.Controls;
using Garledor.UI.HelpersApp;
using Garledor.UI.Pages;
using Xamarin.Forms;
using Xunit;

namespace NORRERA.Tests.Framework
{
    public class ControlTests
    {
        [Fact]
        public void A_picker_given_a_new_source_lists_only_its_keys_and_gives_the_value_of_the_chosen_one()
        {
            CalendarViewTests.OnPhone(() =>
            {
                var picker = new CustomPicker();
                picker.Source = new Dictionary<string, object> { ["Todos"] = -1, ["Tareas"] = 1 };
                picker.Source = new Dictionary<string, object> { ["Todos"] = -1, ["Normas"] = 2 };
                // The second source replaces the first entirely, so Tareas is gone.
                Assert.Equal(new[] { "Todos", "Normas" }, picker.Items);

                picker.SelectedIndex = 1;
                Assert.Equal(2, (int)picker.Value);
                Assert.Equal("Normas", picker.Option);
            });
        }

        [Fact]
        public void A_floating_button_of_the_default_size_centres_its_icon()
        {
            CalendarViewTests.OnPhone(() =>
            {
                var fab = Tools.FabButton(Color.Red, "ic_add_white.png");
                foreach (var view in fab.Children)
                    view.IsPlatformEnabled = true;
                fab.Layout(new Rectangle(0, 0, 60, 60));
                // A 60 by 60 box with a 30 by 30 icon leaves (60 - 30) / 2 = 15 on each side.
                Assert.Equal(new Rectangle(15, 15, 30, 30), fab.Children.OfType<Image>().Single().Bounds);
            });
        }

        public class Item { }

        class ItemPage : DetailPage<Item>
        {
            public ItemPage(Item item) : base(item) { }
            public ItemPage(string id) : base(id) { }
            public Item Shown => Data;
            protected override string ScreenName => "Item";
            protected override void InitializePhoneUI() { }
            protected override void InitializeTabletUI() { }
        }

        [Fact]
        public void A_detail_page_keeps_its_record_when_shown_again_and_binds_none_when_the_read_fails()
        {
            var item = new Item();
            ItemPage shown = null, failed = null;
            CalendarViewTests.OnPhone(() =>
            {
                shown = new ItemPage(item);
                shown.SendAppearing();
                shown.SendDisappearing();
                shown.SendAppearing();
                Assert.Same(item, shown.Shown);

                // Without a service, an id cannot be read into a record.
                failed = new ItemPage("7");
                failed.SendAppearing();
            });
            // The binding may land after OnPhone returns, so it is polled from the test thread.
            // The shown page gets up to five seconds to bind its record, and the failed page must
            // stay unbound for half a second.
            Assert.True(SpinWait.SpinUntil(() => shown.BindingContext == item, 5000));
            Assert.False(SpinWait.SpinUntil(() => failed.BindingContext != null, 500));
        }
    }
}
