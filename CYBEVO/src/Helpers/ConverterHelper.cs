/*
 * Turns setting strings into ints, doubles, dates and bools, each with its own fallback, and
 * expands placeholder tokens in path templates. The tokens are date and time parts, the app's base
 * and local folders, file-name parts, random hex and environment variables. ReplacePlaceholders
 * runs NowFormat first, then the same token pipeline as ReplacePlaceholders_ plus %random%.
 * NormalizePath uses a similar pipeline but takes file-name parts from the input itself, adds
 * %programdata% and collapses doubled backslashes except at the very start. Parse and expansion
 * failures are logged through App.Logger and answered with a fallback value rather than an
 * exception, except in StringToBool.
 */
using Microsoft.UI.Xaml.Media.Animation;
using Newtonsoft.Json.Linq;
using CYBEVO.Global;
using CYBEVO.Services;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Windows.ApplicationModel.AppService;


namespace CYBEVO.Helpers
{
    public class ConverterHelper
    {
      
       
        /// <summary>
        /// Yields 0 for null, empty, non-numeric, decimal or out-of-range text, so "12abc", "3.5"
        /// and "99999999999" all give 0; parsing follows the current culture.
        /// </summary>
        public static int StringToIntOr0(string text)
        {

            int value_ = 0;

            if (text != null)
            {
                if (int.TryParse(text, out int parsedValue))
                {
                    value_ = parsedValue;

                }

            }
            return value_;



        }
        /// <summary>
        /// Same as StringToIntOr0 but with 1 as the fallback, so only a failed parse yields 1 while
        /// a parsed "0" still returns 0.
        /// </summary>
        public static int StringToIntOr1(string text)
        {

            int value_ = 1;

            if (text != null)
            {
                if (int.TryParse(text, out int parsedValue))
                {
                    value_ = parsedValue;

                }

            }
            return value_;



        }

        /// <summary>
        /// Null or unparsable input gives 0; the parse follows the current culture, so a decimal
        /// comma or point is read according to the machine's settings.
        /// </summary>
        public static double StringToDoubleOr0(string input)
        {
            if (!double.TryParse(input, out double value_))
            {
                return 0;
            }
            return value_;
        }

        /// <summary>
        /// A failed parse is logged and answered with DateTime.MinValue, so callers must compare
        /// against MinValue to detect an invalid date.
        /// </summary>
        public static DateTime StringToDate(string date)
        {
            DateTime date_;
            if (DateTime.TryParse(date, out date_))
            {
                return date_;
            }

            App.Logger.Log(LogLevel.Error, "Converter", "Input is not a valid date", "");
            return DateTime.MinValue;
        }

        /// <summary>
        /// Each date token reads DateTime.Now separately, so a template such as "%mm%%ss%" can mix
        /// values from two different seconds. Source defaults to empty, and the file-name tokens
        /// then expand to empty strings.
        /// </summary>
        public static string ReplacePlaceholders_(string input, string Source = "")
        {
            try
            {
                input = input.Replace("%yyyy%", $"{DateTime.Now.ToString("yyyy")}").Trim();
                input = input.Replace("%MM%", $"{DateTime.Now.ToString("MM")}").Trim();
                input = input.Replace("%dd%", $"{DateTime.Now.ToString("dd")}").Trim();
                input = input.Replace("%HH%", $"{DateTime.Now.ToString("HH")}").Trim();
                input = input.Replace("%mm%", $"{DateTime.Now.ToString("mm")}").Trim();
                input = input.Replace("%ss%", $"{DateTime.Now.ToString("ss")}").Trim();
                input = input.Replace("%fff%", $"{DateTime.Now.ToString("fff")}").Trim();
                input = input.Replace("%base%", $"{PubStrings.Az_BaseDirectory}");
                input = input.Replace("%local%", $"{PubStrings.AZ_LocalApplicationData}");
                // "%filename%" never matches inside "%filenamewithoutextension%", because the
                // latter has no percent sign after "filename", so the order of these three
                // replaces does not matter.
                input = input.Replace("%filename%", $"{Path.GetFileName(Source)}");
                input = input.Replace("%extension%", $"{Path.GetExtension(Source)}");
                input = input.Replace("%filenamewithoutextension%", $"{Path.GetFileNameWithoutExtension(Source)}");

                // Runs after the named tokens, so any remaining %Name% is looked up as an
                // environment variable, and unknown names are left in the text unchanged.
                var pattern = @"%(\w+)%";

                input = Regex.Replace(input, pattern, match =>
                   Environment.GetEnvironmentVariable(match.Groups[1].Value)
                   ?? match.Value // fallback to original if not found
                );

                // Schritt 1: Entferne Leerzeichen rund um Backslashes (auch mehrfaches)
                input = Regex.Replace(input, @"\s*\\\s*", @"\\");

                // Schritt 2 (optional): Mehrfache Backslashes zu einem einzigen machen
                input = input.Replace(@"\\", @"\");

                // Steps 1 and 2 first double each backslash and then halve every pair, so the net
                // change is only the removed whitespace. For example, "C: \ Temp" becomes
                // "C:\Temp", and a leading "\\" stays two backslashes.
                return input.Trim();
            }
            catch (Exception ex)
            {

                App.Logger.Log(LogLevel.Error, "Converter", ex.Message, ex.ToString());
                return input.Trim();
            }



        }

        //----------------------------------------------------------
        // Platzhalter: {now:FORMAT}  → DateTime.Now.ToString(FORMAT)
        // z.B. {now:yyyyMMdd}, {now:yyyy-MM-dd_HH:mm}, {now:HH:mm:ss}
        // Wird von NowFormat() vor den normalen Replaces ausgewertet.
        //----------------------------------------------------------
        public static string NowFormat(string input)
        {
            // The cheap ordinal Contains check skips the regex for the common case without a
            // {now:} token.
            if (!input.Contains("{now:", StringComparison.Ordinal))
                return input;

            // The format is everything up to the first closing brace and is passed to
            // DateTime.ToString as is, so "{now:yyyyMMdd}" yields eight digits. A format DateTime
            // rejects throws FormatException, which is not caught here.
            return Regex.Replace(input, @"\{now:([^}]+)\}", m =>
            {
                return DateTime.Now.ToString(m.Groups[1].Value);
            });
        }


        /// <summary>
        /// Null or blank input yields an empty string instead of an exception.
        /// </summary>
        public static string NormalizePath(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            // Vorverarbeitung
            input = input.Trim();
            // Line breaks are stripped, so a path pasted across several lines joins into one line.
            input = input.Replace("\n", "").Replace("\r", "");

            // Date placeholders
            input = input.Replace("%yyyy%", $"{DateTime.Now.ToString("yyyy")}").Trim();
            input = input.Replace("%MM%", $"{DateTime.Now.ToString("MM")}").Trim();
            input = input.Replace("%dd%", $"{DateTime.Now.ToString("dd")}").Trim();
            input = input.Replace("%HH%", $"{DateTime.Now.ToString("HH")}").Trim();
            input = input.Replace("%mm%", $"{DateTime.Now.ToString("mm")}").Trim();
            input = input.Replace("%ss%", $"{DateTime.Now.ToString("ss")}").Trim();
            input = input.Replace("%fff%", $"{DateTime.Now.ToString("fff")}").Trim();

            // Systemvariablen ersetzen
            string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            input = input.Replace("%programdata%", programData);
            input = input.Replace("%base%", $"{PubStrings.Az_BaseDirectory}");
            input = input.Replace("%local%", $"{PubStrings.AZ_LocalApplicationData}");
            // The file-name parts come from the partly expanded input string itself, not from a
            // separate source path.
            input = input.Replace("%filename%", $"{Path.GetFileName(input)}");
            input = input.Replace("%extension%", $"{Path.GetExtension(input)}");
            input = input.Replace("%filenamewithoutextension%", $"{Path.GetFileNameWithoutExtension(input)}");
            // Dynamische Umgebungsvariablen (%VarName%) ersetzen
            input = Regex.Replace(input, @"%(\w+)%", match =>
            {
                string varName = match.Groups[1].Value;
                if (!string.IsNullOrEmpty(varName))
                {
                    return Environment.GetEnvironmentVariable(varName) ?? match.Value;
                }
                return match.Value; // Platzhalter bleibt unverändert, falls Variable leer
            });

            // Doppelte Backslashes entfernen (außer am Anfang für UNC-Pfade)
            input = Regex.Replace(input, @"(?<!^)(\\\\)", @"\");

            return input;
        }

  
        /// <summary>
        /// Full expansion pipeline; any exception is logged, and the input as processed up to that
        /// point is returned trimmed.
        /// </summary>
        public static string ReplacePlaceholders(string input, string Source="")
        {
            try
            {
                // {now:FORMAT}-Platzhalter vor allem anderen auswerten,
                // damit Ergebnis-Ziffern (YYYY/MM/DD...) nicht in Format-Stringfallen.
                input = NowFormat(input);

                input = input.Replace("%yyyy%", $"{DateTime.Now.ToString("yyyy")}").Trim();
                input = input.Replace("%MM%", $"{DateTime.Now.ToString("MM")}").Trim();
                input = input.Replace("%dd%", $"{DateTime.Now.ToString("dd")}").Trim();
                input = input.Replace("%HH%", $"{DateTime.Now.ToString("HH")}").Trim();
                input = input.Replace("%mm%", $"{DateTime.Now.ToString("mm")}").Trim();
                input = input.Replace("%ss%", $"{DateTime.Now.ToString("ss")}").Trim();
                input = input.Replace("%fff%", $"{DateTime.Now.ToString("fff")}").Trim();
                input = input.Replace("%base%", $"{PubStrings.Az_BaseDirectory}");
                input = input.Replace("%local%", $"{PubStrings.AZ_LocalApplicationData}");
                input = input.Replace("%filename%", $"{Path.GetFileName(Source)}");
                input = input.Replace("%extension%", $"{Path.GetExtension(Source)}");
                input = input.Replace("%filenamewithoutextension%", $"{Path.GetFileNameWithoutExtension(Source)}");

                // %random%-Platzhalter: 8 zufällige Hex-Zeichen
                input = Regex.Replace(input, @"%random%", _ =>
                    Guid.NewGuid().ToString("N").Substring(0, 8),
                    RegexOptions.IgnoreCase);

                var pattern = @"%(\w+)%";

                input = Regex.Replace(input, pattern, match =>
                   Environment.GetEnvironmentVariable(match.Groups[1].Value)
                   ?? match.Value // fallback to original if not found
                );

                // Schritt 1: Entferne Leerzeichen rund um Backslashes (auch mehrfaches)
                input = Regex.Replace(input, @"\s*\\\s*", @"\\");

                // Schritt 2 (optional): Mehrfache Backslashes zu einem einzigen machen
                input = input.Replace(@"\\", @"\");

                return input.Trim();
            }
            catch (Exception ex)
            {

                App.Logger.Log(LogLevel.Error, "Converter", ex.Message, ex.ToString());
                return input.Trim();
            }



        }
        /// <summary>
        /// Any parsed int is returned as is, so "8080" gives 8080 and "abc" with fallback 5000
        /// gives 5000.
        /// </summary>
        public static int StringToPort(string text, int fallback)
        {
            if (text != null)
            {
                if (int.TryParse(text, out int parsedValue))
                {
                    {
                        fallback = parsedValue;
                    }
                }
            }
            return fallback;
        }

        /// <summary>
        /// Unlike the other converters, this one throws: ArgumentException for blank input and
        /// FormatException for anything other than true, false, 1 or 0. " TRUE " gives true, and
        /// "yes" throws.
        /// </summary>
        public static bool StringToBool(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                throw new ArgumentException("Input darf nicht leer sein.");

            input = input.Trim().ToLowerInvariant();

            return input switch
            {
                "true" or "1" => true,
                "false" or "0" => false,
                _ => throw new FormatException($"Ungültiger boolescher Wert: '{input}'")
            };
        }

        public static int StringToIntOrFall(string input, int fallback = 0)
        {
           
            // Blank input returns the fallback silently, while non-numeric text is logged before
            // the fallback is returned.
            if (string.IsNullOrWhiteSpace(input))
            {
               
                return fallback;     
            }




            if (int.TryParse(input, out int result))
            {
                return result;
            }
            App.Logger.Log(LogLevel.Error, "Converter", $"fallback {fallback}", $"Failed to parse input: {input}");
            return fallback; // Default value in case of failure
        }
    }
}
