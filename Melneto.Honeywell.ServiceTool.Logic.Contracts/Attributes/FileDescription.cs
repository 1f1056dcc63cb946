/*
 * Declares a field attribute holding an optional file name, which stays null when the attribute is
 * applied without an argument.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FileDescription : Attribute
    {
        public string FileName { get; set; }

        public FileDescription(string fileName = null)
        {
            FileName = fileName;
        }
    }
}
