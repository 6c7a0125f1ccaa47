using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYBEVO.Services
{
    /// <summary>
    /// Process-global secret-scrubbing for the CYBEVO log.
    ///
    /// Launcher profiles can store live credentials (passwords, API keys, OAuth
    /// tokens), and some paths that serialise a profile or option set could leak
    /// one into a durable log. This scrubber remembers registered secret VALUES
    /// and masks any occurrence in a log message, and also masks JSON values whose
    /// key names look like secrets.
    /// </summary>
    public static class LogRedactor
    {
        public const string Mask = "***";

        private const int MinSecretLength = 4;     // shorter values would over-match
        private const int MaxSecrets = 512;        // bounds the registry; flushed if exceeded

        private static readonly ConcurrentDictionary<string, byte> Secrets =
            new(StringComparer.Ordinal);

        /// <summary>
        /// Password-like names must end the key, so "passwordPolicy" is not masked, while "secret"
        /// or "bearer" match anywhere in the name.
        /// </summary>
        private static readonly Regex SecretKeyName = new(
            "pass(word|wort)?$|pwd$|secret|api[-_]?key|access[-_]?token|refresh[-_]?token|bearer",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Keys are capped at 80 characters with no quote or backslash; values allow escape
        /// sequences but must be non-empty.
        /// </summary>
        private static readonly Regex SecretJsonValue = new(
            "(\"(?<key>[^\"\\\\]{1,80})\"\\s*:\\s*)\"(?<value>(?:[^\"\\\\]|\\\\.)+)\"",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// True if the given field name looks like it holds a secret.
        /// </summary>
        public static bool IsSecretKey(string name)
            => !string.IsNullOrEmpty(name) && SecretKeyName.IsMatch(name);

        /// <summary>
        /// Register a string the caller knows is secret (a passphrase, api key or
        /// token). Cheap and idempotent; safe to call on every load.
        /// </summary>
        public static void Register(string? value)
        {
            // Mask itself is never registered, or masked output would be masked again.
            if (string.IsNullOrEmpty(value) || value.Length < MinSecretLength
                || value == Mask)
            {
                return;
            }

            // Clearing the whole registry forgets earlier secrets until they are registered again.
            if (Secrets.Count >= MaxSecrets)
            {
                Secrets.Clear();
            }

            Secrets.TryAdd(value, 0);
        }

        /// <summary>
        /// Return the message with every registered secret substring (and its
        /// JSON-escaped form, for serialised payloads) replaced by Mask.
        /// </summary>
        public static string Redact(string? message)
        {
            // Null becomes empty, so callers always get a non-null string.
            if (string.IsNullOrEmpty(message))
            {
                return message ?? "";
            }

            // Redact secret-named JSON fields before the literal pass, leaving
            // schema type descriptions untouched.
            if (message.IndexOf(':') >= 0)
            {
                // Group 1 keeps the quoted key, colon and spacing, so only the value text becomes
                // Mask, e.g. "apiKey": "abc123" gives "apiKey": "***".
                message = SecretJsonValue.Replace(message, m =>
                    IsSecretKey(m.Groups["key"].Value) && !IsSchemaType(m.Groups["value"].Value)
                        ? m.Groups[1].Value + "\"" + Mask + "\""
                        : m.Value);
            }

            // Longest secrets first, so a secret containing another is masked whole.
            foreach (var s in Secrets.Keys.OrderByDescending(k => k.Length))
            {
                if (message.Contains(s, StringComparison.Ordinal))
                {
                    message = message.Replace(s, Mask, StringComparison.Ordinal);
                }

                // JSON-escaped form, e.g. a"b\c becomes a\"b\\c, so a secret inside a serialised
                // string is still found.
                string esc = s.Replace("\\", "\\\\").Replace("\"", "\\\"");
                // Skipped when escaping changes nothing, since the literal pass already handled
                // that form.
                if (esc != s && message.Contains(esc, StringComparison.Ordinal))
                {
                    message = message.Replace(esc, Mask, StringComparison.Ordinal);
                }
            }

            return message;
        }

        /// <summary>
        /// Matches values like "string", "string?" or "string, required", which describe a field
        /// rather than hold a secret.
        /// </summary>
        private static bool IsSchemaType(string value)
            => value == "string" || value == "string?"
               || value.StartsWith("string ", StringComparison.Ordinal)
               || value.StartsWith("string,", StringComparison.Ordinal)
               || value.StartsWith("string?", StringComparison.Ordinal);
    }
}
