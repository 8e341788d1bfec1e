using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garledor.UI.Extensions
{
    /// <summary>
    /// Provides some extensions methods used for RelativeLayout.
    /// </summary>
    public static class RelativeLayoutExtensions
    {

        #region Methods

        //Adds a member that fills the whole layout, fading it in.
        public static async Task AddFullScreenMemberAsync(this RelativeLayout layout, View member, uint duration = 250)
        {
            // Made transparent before it joins the layout, so it never shows at full opacity
            // before the fade.
            await member.FadeTo(0, 0);
            layout.Children.Add(member, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
            await member.FadeTo(1, duration);
        }

        //Fades out and removes a full screen member.
        public static async Task RemoveFullScreenMemberAsync(this RelativeLayout layout, View member, uint duration = 250)
        {
            // Removing a member that is not present returns at once without animating, so repeated
            // calls are harmless.
            if (!(layout.Children.Contains(member)))
            {
                return;
            }
            await member.FadeTo(0, duration);
            layout.Children.Remove(member);
        }

        #endregion
    }
}
