/*
 * Immutable entry for the alert history that pairs a title and a message with the local time it
 * was created.
 */
using System;

namespace CYBEVO.Cutom
{
    /// <summary>
    /// Eintrag fuer die Alert-Historie.
    /// </summary>
    public sealed class AlertItem
    {
        public AlertItem(string title, string message)
        {
            Title = title;
            Message = message;
            // Captured once at construction as 24-hour HH:mm:ss text, with no date part.
            Time = DateTime.Now.ToString("HH:mm:ss");
        }

        public string Title { get; }
        public string Message { get; }
        public string Time { get; }
    }
}
