/*
 * Declares an attribute for fields that carries one description string, set by its constructor and
 * read through AttrDescription.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class Description : Attribute
    {
        public string AttrDescription { get; set; }

        public Description(string description)
        {
            AttrDescription = description;
        }
    }
}
