// Stand-in of Android.App: activities, whose life cycle the phone (Phone.cs) runs as Android does,
// their attribute, and the action bar with its tabs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public class Activity : Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

        public ActionBar ActionBar { get; } = new ActionBar();

        public bool IsFinishing { get; internal set; }

        /// <summary>The views of the layouts the activity inflated, by their id.</summary>
        internal Dictionary<int, Android.Views.View> Views { get; } = new Dictionary<int, Android.Views.View>();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        internal void Create(Bundle bundle) => OnCreate(bundle);
        internal void Start() => OnStart();
        internal void Restart() => OnRestart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Destroy() => OnDestroy();

        public T FindViewById<T>(int id) where T : Android.Views.View => Views.TryGetValue(id, out var view) ? view as T : null;

        /// <summary>
        /// Unlike Android, which starts an activity later, this creates, starts and resumes it
        /// before returning, and the calling activity is not paused or stopped unless its attribute
        /// says NoHistory.
        /// </summary>
        public void StartActivity(Type type) => Phone.Current.StartActivity(type, this);

        /// <summary>An intent for another app (dialer, mail, settings): the phone shows it.</summary>
        public override void StartActivity(Intent intent) => Phone.Current.Opened(intent.ToString());

        /// <summary>
        /// Runs OnPause, OnStop and OnDestroy before returning, whereas Android's Finish only
        /// schedules them.
        /// </summary>
        public void Finish() => Phone.Current.Finish(this);
    }

    public class ActionBar
    {
        public List<Tab> Tabs { get; } = new List<Tab>();

        public int TabCount => Tabs.Count;

        public Tab GetTabAt(int index) => Tabs[index];

        public class TabEventArgs : EventArgs { }

        public class Tab
        {
            public string Text { get; private set; }
            public int Icon { get; private set; }

            public event EventHandler<TabEventArgs> TabReselected;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetIcon(int resId)
            {
                Icon = resId;
                return this;
            }

            internal void Reselect() => TabReselected?.Invoke(this, new TabEventArgs());
        }
    }
}
