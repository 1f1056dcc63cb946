/*
 * Holds one report's display state for a list cell: names, counts, creation and finish times, and
 * selection flags. The constructor derives the readable date strings and the JustCreated flag from
 * the raw times once. Later changes to CreatedAt or FinishedAt therefore do not refresh Created,
 * Finished or JustCreated. Every setter notifies only on a real change, using ordinal comparison
 * for strings.
 */
using Melneto.Honeywell.ServiceTool.Logic.Extensions;
using JetBrains.Annotations;
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ReportCellModel : BaseCellModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Created and Finished hold formatted text for display, while CreatedAt and FinishedAt
        /// keep the raw values they were formatted from.
        /// </summary>
        private string _created;

        private DateTime _createdAt;

        private string _finished;

        private DateTime _finishedAt;

        private bool _isFinished;

        private bool _justCreated;

        private string _justCreatedTitle;

        private bool _multiSelectEnabled;

        private string _operationsCount;

        private string _reportName;

        private int _reportId;

        private bool _selected;
        public string Created
        {
            get { return _created; }
            set
            {
                if (string.Equals(_created, value, StringComparison.Ordinal))
                {
                    return;
                }
                _created = value;
                RaisePropertyChanged(() => Created);
            }
        }

        public string Finished
        {
            get { return _finished; }
            set
            {
                if (string.Equals(_finished, value, StringComparison.Ordinal))
                {
                    return;
                }
                _finished = value;
                RaisePropertyChanged(() => Finished);
            }
        }

        public DateTime CreatedAt
        {
            get { return _createdAt; }
            set
            {
                // DateTime.Equals compares ticks only. Two times with the same ticks but a
                // different Kind count as equal and raise no notification.
                if (DateTime.Equals(_createdAt, value))
                {
                    return;
                }
                _createdAt = value;
                RaisePropertyChanged(() => CreatedAt);
            }
        }

        public DateTime FinishedAt
        {
            get { return _finishedAt; }
            set
            {
                if (DateTime.Equals(_finishedAt, value))
                {
                    return;
                }
                _finishedAt = value;
                RaisePropertyChanged(() => FinishedAt);
            }
        }

        public bool IsFinished
        {
            get { return _isFinished; }
            set
            {
                if (_isFinished == value)
                    return;
                _isFinished = value;
                RaisePropertyChanged(() => IsFinished);
            }
        }

        public bool JustCreated
        {
            get { return _justCreated; }
            set
            {
                if (_justCreated == value)
                    return;
                _justCreated = value;
                RaisePropertyChanged(() => JustCreated);
            }
        }

        public string JustCreatedTitle
        {
            get { return _justCreatedTitle; }
            set
            {
                if (string.Equals(_justCreatedTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _justCreatedTitle = value;
                RaisePropertyChanged(() => JustCreatedTitle);
            }
        }

        public string OperationsCount
        {
            get { return _operationsCount; }
            set
            {
                if (string.Equals(_operationsCount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _operationsCount = value;
                RaisePropertyChanged(() => OperationsCount);
            }
        }

        public int ReportId
        {
            get { return _reportId; }
            set
            {
                // The field starts at 0, so assigning 0 raises no notification. The same holds for
                // false flags and default DateTime values.
                if (_reportId == value)
                {
                    return;
                }
                _reportId = value;
                RaisePropertyChanged(() => ReportId);
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public bool MultiSelectEnabled
        {
            get { return _multiSelectEnabled; }
            set
            {
                if (_multiSelectEnabled == value)
                    return;
                _multiSelectEnabled = value;
                RaisePropertyChanged(() => MultiSelectEnabled);
            }
        }

        public string ReportName
        {
            get { return _reportName; }
            set
            {
                if (string.Equals(_reportName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _reportName = value;
                RaisePropertyChanged(() => ReportName);
            }
        }

        public ReportCellModel([NotNull] string title,
            [NotNull] string operationsCount,
            DateTime createdAt,
            DateTime finishedAt,
            bool isFinished,
            int reportId,
            bool multiSelectEnabled,
            [NotNull] string reportName,
            [NotNull] string justCreatedTitle)
        : base(title)
        {
            // Assignments go through the property setters, so each one raises its change
            // notification during construction.
            OperationsCount = operationsCount;
            CreatedAt = createdAt;
            FinishedAt = finishedAt;
            // Compared against UtcNow, so a local createdAt would be shifted by its offset from
            // UTC. A report created 30 seconds ago gives 00:00:30 < 00:01:00, which is true; one
            // created 5 minutes ago gives false. A createdAt in the future gives a negative span,
            // which is also below one minute, so the result is true. The flag is fixed at
            // construction and does not turn false as time passes.
            JustCreated = (DateTime.UtcNow - createdAt) < TimeSpan.FromMinutes(1);
            Created = createdAt.ToReadableString();
            // When finishedAt is DateTime.MinValue, the creation time is formatted instead, so
            // Finished always holds the readable form of one of the two times.
            Finished = finishedAt != DateTime.MinValue ? finishedAt.ToReadableString() : createdAt.ToReadableString();
            IsFinished = isFinished;
            ReportId = reportId;
            MultiSelectEnabled = multiSelectEnabled;
            ReportName = reportName;
            JustCreatedTitle = justCreatedTitle;
        }
    }
}
