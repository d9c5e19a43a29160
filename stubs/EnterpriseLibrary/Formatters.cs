// Stand-in for Microsoft Enterprise Library Logging.Formatters: a text formatter filling the
// {title}, {message}, {priority}, {category} and {newline} tokens of its template.
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }

    public class TextFormatter : ILogFormatter
    {
        readonly string template;

        public TextFormatter(string template)
        {
            this.template = template ?? "";
        }

        public string Format(LogEntry log)
        {
            return template
                .Replace("{title}", log.Title)
                .Replace("{message}", log.Message)
                .Replace("{priority}", log.Priority.ToString())
                .Replace("{category}", string.Join(", ", new System.Collections.Generic.List<string>(log.Categories).ToArray()))
                .Replace("{newline}", Environment.NewLine);
        }
    }
}
