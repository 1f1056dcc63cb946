/*
 * Carries segment labels, the index selected at creation and a callback that takes an int index.
 * SelectedSegment is set only in the constructor, so invoking the callback does not update it.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class SegmentCellModel : BaseCellModel
    {
        public Action<int> SegmentedControlChangeValue;

        public SegmentCellModel(string[] segments, int selectedSegment, Action<int> segmentedControlChangeValue)
            : base(string.Empty)
        {
            Segments = segments;
            SelectedSegment = selectedSegment;
            SegmentedControlChangeValue = segmentedControlChangeValue;
        }

        public string[] Segments { get; private set; }

        public int SelectedSegment { get; private set; }
    }
}
