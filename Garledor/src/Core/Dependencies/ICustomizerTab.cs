using System.Collections.Generic;
using Xamarin.Forms;

namespace Garledor.Core.Dependencies
{
    /// <summary>
    /// Color comes from Xamarin.Forms, so shared code stays platform neutral.
    /// </summary>
    public interface ICustomizerTab
    {
        /// <summary>
        /// Sets CustomTabs using a listNameResource
        /// </summary>
        /// <param name="listNameResource"></param>
        void SetCustomTabs(List<string> listNameResource);

        /// <summary>
        /// Changes the color from StatusBar
        /// </summary>
        /// <param name="backcolor">The status bar's color is Color.Accent by default</param>
        void SetStatusBarColor(Color backcolor);
    }
}
