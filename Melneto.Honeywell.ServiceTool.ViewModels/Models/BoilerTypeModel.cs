/*
 * Id and localized name pair whose setters raise change notifications through the PropertyChanged
 * weaver; ToString returns LocalizedName, so rendering the object as text shows that name.
 */
using PropertyChanged;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    [AddINotifyPropertyChangedInterface]
    public class BoilerTypeModel
    {
        public int Id { get; set; }
        public string LocalizedName { get; set; }
        public BoilerTypeModel(int id, string localizedName)
        {
            this.Id = id;
            this.LocalizedName = localizedName;
        }

        public override string ToString()
        {
            return this.LocalizedName;
        }
    }
}
