using System.Collections.Generic;
using Xamarin.Forms;
using BranchXamarinSDK;
using Garledor.Helpers;

namespace Framework
{
    /// <summary>
    /// Implements IBranchSessionInterface so the Branch SDK can report session start, close and
    /// errors here.
    /// </summary>
    public class App : Application, IBranchSessionInterface
    {
		#region Constructor
		public App()
		{
        }
        #endregion
        #region Override

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        /// <summary>
        /// Declared async void, as an override of Application.OnSleep must return void.
        /// </summary>
        protected override async void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
        #endregion

        #region Methods

        /// <summary>
        /// Implemented method when you init a session for the first time. 
        /// </summary>
        /// <param name="data">Dictionary object containing all the information the name is the IdTag</param>
        public void InitSessionComplete(Dictionary<string, object> data)
        {

        }

        /// <summary>
        /// Called by the Branch SDK when a session is closed.
        /// </summary>
        public void CloseSessionComplete()
        {

        }

        /// <summary>
        /// Called by the Branch SDK when a session request fails.
        /// </summary>
        public void SessionRequestError(BranchError error)
        {
        }

        #endregion

    }
}
