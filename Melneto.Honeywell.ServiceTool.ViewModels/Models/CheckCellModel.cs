/*
 * Cell model with a title, a subtitle, a check state and a subtitle kind, all fixed at
 * construction. The nested enums fix explicit values: Checked 0, Unchecked 1 and NotResolved 2 for
 * the check, and Button 0, Images 1 and None 2 for the subtitle.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class CheckCellModel : BaseCellModel
    {
        public SubtitleType SubtitleInputType { get; }
        public CheckType CheckInputType { get; }
        public String Subtitle { get; }

        public CheckCellModel(String title, String subtitle, CheckType checkType, SubtitleType subtitleType) : base(title)
        {
            Subtitle = subtitle;
            CheckInputType = checkType;
            SubtitleInputType = subtitleType;
        }

        public enum CheckType
        {
            Checked = 0,
            Unchecked = 1,
            NotResolved = 2
        }

        public enum SubtitleType
        {
            Button = 0,
            Images = 1,
            None = 2
        }
    }
}
