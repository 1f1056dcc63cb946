/*
 * Id and name pair whose setters raise change notifications through the PropertyChanged weaver;
 * ToString returns Name, so rendering the object as text shows the brand name.
 */
using PropertyChanged;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    [AddINotifyPropertyChangedInterface]
    public class BoilerBrandNameModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public BoilerBrandNameModel(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
