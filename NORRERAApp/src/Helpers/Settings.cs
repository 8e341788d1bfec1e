/*
 * Exposes the app's persisted preferences as static properties backed by the cross-platform
 * Settings plugin. Each getter calls GetValueOrDefault with a fixed key and returns the matching
 * default when nothing is stored under that key. Each setter calls AddOrUpdateValue, replacing any
 * value already stored. The class keeps no state of its own: every value lives in
 * CrossSettings.Current, so a value set anywhere is seen by every later read.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace NORRERA.App.Helpers
{
	public static class Settings
    {
		/// <summary>
		/// Key strings identify the stored values. Renaming one leaves values saved under the old
		/// key unreachable.
		/// </summary>
		private const string SettingsKey = "settings_key";

        /// <summary>
        /// String defaults are empty, so an unset value reads as an empty string rather than null.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;                

        private const string TokenKey = "token_key";             

        private static readonly string TokenDefault = string.Empty;

        private const string RepresentantIDKey = "representant_key";

        private static readonly string RepresentantIDDefault = string.Empty;

        private const string StudentIDKey = "student_key";         

        private static readonly string StudentIDDefault = string.Empty;

        private const string NameKey = "name_key";

        private static readonly string NameDefault = string.Empty;

        private const string ProfilePathKey = "profilepath_key";

        private static readonly string ProfilePathDefault = string.Empty;

        private const string LanguageKey = "language_key";

        private static readonly string LanguageDefault = string.Empty;

        private const string EnablePushKey = "enablepush_key";

        /// <summary>
        /// Push reads as enabled until false is explicitly stored.
        /// </summary>
        private static readonly bool EnablePushDefault = true;

        private const string NotificationOpenKey = "notificationopen_key";

        /// <summary>
        /// Reads false until something stores true under this key.
        /// </summary>
        private static readonly bool NotificationOpenDefault = false;

        private const string NotificationTypeKey = "notificationtype_key";

        private static readonly string NotificationTypeDefault = string.Empty;

        private const string NotificationIdKey = "notificationid_key";

        private static readonly string NotificationIdDefault = string.Empty;

        private const string ForceLoginKey = "forcelogin_key";

        /// <summary>
        /// Reads true on a fresh install until it is set to false.
        /// </summary>
        private static readonly bool ForceLoginDefault = true;

		/// <summary>
		/// Resolved on every access rather than cached, so each property goes through the plugin's
		/// current instance.
		/// </summary>
		private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Holds one general-purpose string under settings_key and is empty when unset.
        /// </summary>
        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(SettingsKey, value);
            }
        }

        /// <summary>
        /// Empty when no token has been stored, so callers can test with string.IsNullOrEmpty.
        /// </summary>
        public static string Token
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(TokenKey, TokenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(TokenKey, value);
            }
        }         

        /// <summary>
        /// The representative identifier is kept as a string and is empty until assigned.
        /// </summary>
        public static string RepresentantID
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(RepresentantIDKey, RepresentantIDDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(RepresentantIDKey, value);
            }
        }

        /// <summary>
        /// The student identifier is kept as a string and is empty until assigned.
        /// </summary>
        public static string StudentID
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(StudentIDKey, StudentIDDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(StudentIDKey, value);
            }
        }

        public static string Name
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(NameKey, NameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NameKey, value);
            }
        }

        /// <summary>
        /// Stores only the path string, not the image itself.
        /// </summary>
        public static string ProfilePath
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(ProfilePathKey, ProfilePathDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(ProfilePathKey, value);
            }
        }

        /// <summary>
        /// Empty when no language has been chosen and saved.
        /// </summary>
        public static string Language
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(LanguageKey, LanguageDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(LanguageKey, value);
            }
        }

        /// <summary>
        /// Read and written as bool, so the value under this key must be stored with the same type.
        /// </summary>
        public static bool EnablePush
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(EnablePushKey, EnablePushDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(EnablePushKey, value);
            }
        }

        /// <summary>
        /// Together with NotificationId, holds a notification's type code as a plain string, empty
        /// when none is saved.
        /// </summary>
        public static string NotificationType
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(NotificationTypeKey, NotificationTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationTypeKey, value);
            }
        }

        /// <summary>
        /// A bool flag stored separately from the notification's type and id, so each must be set
        /// on its own.
        /// </summary>
        public static bool NotificationOpen
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(NotificationOpenKey, NotificationOpenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(NotificationOpenKey, value);
            }
        }

        /// <summary>
        /// Empty when no notification id has been saved.
        /// </summary>
        public static string NotificationId
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(NotificationIdKey, NotificationIdDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationIdKey, value);
            }
        }

        /// <summary>
        /// Getter and setter use the same key, so setting false makes every later read return false
        /// until it is changed again.
        /// </summary>
        public static bool ForceLogin
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ForceLoginKey,ForceLoginDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ForceLoginKey, value);
            }
        }
    }
}
