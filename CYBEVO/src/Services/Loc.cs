using System;
using System.Collections.Generic;
using Microsoft.Windows.ApplicationModel.Resources;
using Microsoft.Windows.Globalization;

namespace CYBEVO.Services
{
    /// <summary>
    /// Thin wrapper around <see cref="ResourceLoader"/> for .resw string lookups.
    /// A missing or failing lookup returns the raw key, so a missing translation is
    /// still visible on screen instead of an exception.
    /// </summary>
    public static class Loc
    {
        /// <summary>
        /// Human-readable list of the languages CYBEVO ships translations for.
        /// Order is the order shown in the language picker.
        /// </summary>
        public static readonly IReadOnlyList<Language> SupportedLanguages = new[]
        {
            new Language("en-US", "English"),
            new Language("de-DE", "Deutsch"),
            new Language("fr-FR", "Français"),
            new Language("es-ES", "Español"),
            new Language("it-IT", "Italiano"),
        };

        /// <summary>
        /// Tag is the language tag passed to ApplyLanguage; NativeName is the picker label.
        /// </summary>
        public sealed record Language(string Tag, string NativeName);

        /// <summary>
        /// Created on first use, so a lookup that never happens never constructs the loader. Off
        /// Windows there is none (the WinRT object it would start crashes the process when it is
        /// finalised), so Get returns the key.
        /// </summary>
        private static readonly Lazy<ResourceLoader?> _loader = new(() => OperatingSystem.IsWindows() ? new ResourceLoader() : null);

        public static string Get(string key)
        {
            try
            {
                var s = _loader.Value?.GetString(key);
                // An empty result is treated as missing and shows the key, so a blank translation
                // cannot hide a label.
                return string.IsNullOrEmpty(s) ? key : s;
            }
            catch
            {
                // Any lookup failure falls back to the key; Get never throws.
                return key;
            }
        }

        /// <summary>
        /// Placeholders come from the looked-up text, so a missing key formats the key itself with
        /// args.
        /// </summary>
        public static string Format(string key, params object[] args)
            => string.Format(Get(key), args);

        /// <summary>
        /// Apply the user's language choice. Passing an empty or null tag clears
        /// the override and restores the Windows UI language.
        /// </summary>
        public static void ApplyLanguage(string? languageTag)
        {
            try
            {
                // Null is sent as an empty string, which clears the override; the change applies
                // on the next launch.
                ApplicationLanguages.PrimaryLanguageOverride = languageTag ?? string.Empty;
            }
            catch (Exception ex)
            {
                // Unsupported tag or stale resource set. Non-fatal.
                App.Logger?.Log(LogLevel.Warning, "Loc", "Could not apply language override", ex.Message);
            }
        }
    }
}
