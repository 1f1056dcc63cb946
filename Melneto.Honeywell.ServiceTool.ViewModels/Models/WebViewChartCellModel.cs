/*
 * Feeds chart updates to a web view as script command strings raised through NewJavaScriptCommand.
 * AddLine and AddPoint record lines and values in Lines and emit an addLine or addPoint call for
 * each. Until StartJavaScript runs, these strings are queued in javascriptCache instead of being
 * raised. StartJavaScript replays the queue in order and then switches to raising commands
 * immediately.
 */
using Melneto.Honeywell.ServiceTool.Logic.Models;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class WebViewChartCellModel : BaseCellModel
    {
        public event EventHandler<string> NewJavaScriptCommand;
        private string _htmlData;
        private List<GraphLine> _lines;
        private List<string> javascriptCache;
        private bool useJavaScriptCache;

        public WebViewChartCellModel(string htmlData)
            : base(string.Empty)
        {
            HtmlData = htmlData;
            Lines = new List<GraphLine>();
            useJavaScriptCache = true;
            javascriptCache = new List<string>();
        }

        internal void AddLine(int parameterId, string name)
        {
            // A line is added only if no line has this parameterId, so repeat calls are ignored
            // and SingleOrDefault never meets two matches.
            if (Lines.Where(a => a.ParameterId == parameterId).
                SingleOrDefault() == null)
            {
                var line = new GraphLine { ParameterId = parameterId, Name = name };

                Lines.Add(line);
                // Backslashes are doubled before quotes are escaped; in the other order, the
                // backslash added for a quote would be doubled too. For example, O'Brien becomes
                // O\'Brien inside the single-quoted script string. A null name yields an empty
                // name.
                var escapedName = line.Name?.Replace("\\", "\\\\").Replace("'", "\\'");
                OnNewJavaScriptCommand($"addLine({{name:'{escapedName}',parameterId:'{line.ParameterId}'}})");
            }
        }

        internal void AddPoint(int parameterId, double value)
        {
            var line = Lines.Where(a => a.ParameterId == parameterId).
                SingleOrDefault();
            if (line != null)
            {
                line.Points.Add(value);
                // InvariantCulture keeps a dot as the decimal separator, so 2.5 is written as 2.5
                // and not 2,5, which would split the script arguments.
                OnNewJavaScriptCommand($"addPoint({parameterId},{value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        public void StartJavaScript()
        {
            // Cleared before the replay so each cached command is raised directly instead of being
            // added back to the list being enumerated.
            useJavaScriptCache = false;
            if (javascriptCache.Count > 0)
            {
                foreach (var command in javascriptCache)
                {
                    OnNewJavaScriptCommand(command);
                }

                javascriptCache.Clear();
            }
        }

        private void OnNewJavaScriptCommand(string e)
        {
            if (!useJavaScriptCache)
            {
                // With no subscriber, the command is dropped rather than cached.
                NewJavaScriptCommand?.Invoke(this, e);
                return;
            }

            javascriptCache.Add(e);
        }

        public string HtmlData
        {
            get { return _htmlData; }
            private set
            {
                if (string.Equals(_htmlData, value, StringComparison.Ordinal))
                {
                    return;
                }
                _htmlData = value;
                this.RaisePropertyChanged(() => this.HtmlData);
            }
        }


        private List<GraphLine> Lines
        {
            get { return _lines; }
            set
            {
                if (object.Equals(_lines, value))
                {
                    return;
                }
                _lines = value;
                RaisePropertyChanged(() => Lines);
            }
        }
    }
}
