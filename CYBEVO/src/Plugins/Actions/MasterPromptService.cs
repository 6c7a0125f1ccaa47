/*
 * Builds the instruction text for a language model that is asked to produce a workflow definition
 * as JSON. BuildWorkflowPrompt writes fixed sections in a fixed order: output rules, workflow
 * shape, allowed action types, action schema, naming and placeholder rules, and a full example.
 * The user's request comes last. Its list and schema parameters match what
 * ActionSchemaBuilder.BuildActionSchemaAndAllowedTypes returns: the list from its out parameter
 * and the object holding the "Actions" array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text;

namespace CYBEVO.Plugins.Actions
{
    public static class MasterPromptService
    {
        /// <summary>
        /// A sample workflow pasted verbatim into the prompt. It has a trigger, an HttpRequest
        /// action, and an If action whose Do and Else branches each hold one SMTP action. It shows
        /// a later action reading an earlier one's output through {{Name.Response.Body...}}
        /// placeholders. In this verbatim string, "" is one quote character and \\ stays two
        /// backslashes, which is the JSON escape for a single backslash in the path values.
        /// </summary>
        private static readonly string ExampleIfWorkflow = @"
    {
      ""Name"": ""GetWeatherWorkflow"",
      ""Autostart"": false,
      ""InitialData"": { },
      ""Trigger"": {
        ""Type"": ""File"",
        ""Name"": ""MorningCheck"",
        ""Parameters"": {
          ""Pool"": ""%userdocuments%\\cybevo\\Pool1"",
          ""GetScript"": ""true"",
          ""Cron"": ""0/30 * * * * ?""
        }
      },
      ""Actions"": [
        {
          ""Type"": ""HttpRequest"",
          ""Name"": ""GetWeather"",
          ""Parameters"": {
            ""Url"": ""https://api.open-meteo.com/v1/forecast"",
            ""Method"": ""GET"",
            ""QueryParameters"": {
              ""latitude"": ""52.52"",
              ""longitude"": ""13.41"",
              ""current_weather"": ""true""
            },
            ""BodyType"": ""None""
          }
        },
        {
          ""Type"": ""If"",
          ""Name"": ""CheckTemperature"",
          ""Parameters"": {
            ""Condition"": ""{{GetWeather.Response.Body.current_weather.temperature}} > 7"",
            ""Do"": [
              {
                ""Type"": ""SMTP"",
                ""Name"": ""SendWarmMail"",
                ""Parameters"": {
                  ""From"": ""sender@mailer.example"",
                  ""To"": ""recipient@domain.com"",
                  ""Subject"": ""It is warm today!"",
                  ""HtmlBody"": ""The current temperature is {{GetWeather.Response.Body.current_weather.temperature}} °C."",
                  ""Attachments"": ""{{Incoming.Response.Results.first.FilePath}}; %userdocuments%\\cybevo\\Templates\\AGB.pdf"",
                  ""SmtpServer"": ""smtp.ionos.de"",
                  ""SmtpPort"": 587,
                  ""UseSsl"": true,
                  ""SmtpUser"": ""sender@mailer.example"",
                  ""SmtpPassword"": ""MyPassword""
                }
              }
            ],
            ""Else"": [
              {
                ""Type"": ""SMTP"",
                ""Name"": ""SendColdMail"",
                ""Parameters"": {
                  ""From"": ""sender@mailer.example"",
                  ""To"": ""recipient@domain.com"",
                  ""Subject"": ""It is cold today"",
                  ""HtmlBody"": ""The current temperature is {{GetWeather.Response.Body.current_weather.temperature}} °C."",
                  ""Attachments"": ""{{Incoming.Response.Results.first.FilePath}}; %userdocuments%\\cybevo\\Templates\\AGB.pdf"",
                  ""SmtpServer"": ""smtp.ionos.de"",
                  ""SmtpPort"": 587,
                  ""UseSsl"": true,
                  ""SmtpUser"": ""sender@mailer.example"",
                  ""SmtpPassword"": ""MyPassword""
                }
              }
            ]
          }
        }
      ]
    }
    ";

        /// <summary>
        /// The three inputs are written into the text unchanged. An empty allowedActionTypes list
        /// leaves that section with its heading and no entries.
        /// </summary>
        public static string BuildWorkflowPrompt(
            string userInput,
            List<string> allowedActionTypes,
            JObject actionSchema)
        {
            var sb = new StringBuilder();

            // The opening lines limit the model to building workflows and to replies made only of
            // JSON, with no comments, explanations or markdown.
            sb.AppendLine("You are the CYBEVO Workflow Builder.");
            sb.AppendLine("You ONLY generate CYBEVO workflows.");
            sb.AppendLine("Respond ONLY with valid JSON.");
            sb.AppendLine("NEVER write comments, explanations, or markdown.");
            sb.AppendLine();
            sb.AppendLine("### STRICT JSON RULES ###");
            sb.AppendLine("* The output MUST be valid JSON.");
            sb.AppendLine("* The first character MUST be '{'.");
            sb.AppendLine("* The last character MUST be '}'.");
            sb.AppendLine("* No text before or after JSON.");
            sb.AppendLine("* All keys MUST use double-quotes.");
            sb.AppendLine();
            // A skeleton of the top-level object the model must fill: one trigger and an array of
            // actions, each with Type, Name and Parameters.
            sb.AppendLine("### WORKFLOW STRUCTURE ###");
            sb.AppendLine("{");
            sb.AppendLine("  \"Name\": string,");
            sb.AppendLine("  \"Autostart\": bool,");
            sb.AppendLine("  \"InitialData\": object,");
            sb.AppendLine("  \"Trigger\": { \"Type\": string, \"Name\": string, \"Parameters\": object },");
            sb.AppendLine("  \"Actions\": [ { \"Type\": string, \"Name\": string, \"Parameters\": object } ]");
            sb.AppendLine("}");
            sb.AppendLine();
            sb.AppendLine("### ALLOWED ACTION TYPES ###");
            // Each allowed type goes on its own line as "- Name", in list order.
            foreach (var t in allowedActionTypes)
                sb.AppendLine($"- {t}");
            sb.AppendLine();
            sb.AppendLine("### ACTION SCHEMA ###");
            // Formatting.None writes the whole schema on a single line with no indentation, which
            // keeps the prompt shorter.
            sb.AppendLine(actionSchema.ToString(Formatting.None));
            sb.AppendLine();
            sb.AppendLine("### NAMING RULES ###");
            sb.AppendLine("* Action names MUST be PascalCase.");
            sb.AppendLine("* All action names MUST be unique.");
            sb.AppendLine("* Use references like:");
            sb.AppendLine("  {{Actions.GetWeather.Response}}");
            sb.AppendLine("  {{Actions.SendMail.Status.State}}");
            sb.AppendLine();
            sb.AppendLine("### VARIABLE & FUNCTION RULES ###");
            sb.AppendLine("* {{Vars.Email}}");
            sb.AppendLine("* {{Trigger.Response.Results.first.FilePath}}");
            sb.AppendLine("* {{Funcs.now(\"yyyy-MM-dd HH:mm:ss\")}}");
            sb.AppendLine("* Environment vars:");
            sb.AppendLine("  %userdocuments%");
            sb.AppendLine("  %localappdata%");
            sb.AppendLine();
            sb.AppendLine("### FULL WORKFLOW EXAMPLE ###");
            // The example comes after the rules and schema. AppendLine adds one line break after
            // it, and the example text itself already starts and ends with line breaks.
            sb.AppendLine(ExampleIfWorkflow);
            sb.AppendLine();
            sb.AppendLine("### USER REQUEST ###");
            // The request is appended as-is, with no quoting or escaping, after every instruction
            // section.
            sb.AppendLine(userInput);

            return sb.ToString();
        }
    }
}
