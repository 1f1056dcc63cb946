/*
 * Titled item; the parameterless constructor leaves Title null, and the other one sets it.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
    public class RadioItem
    {
        public string Title { get; set; }
        public RadioItem()
        { }

        public RadioItem(string title)
        {
            this.Title = title;
        }
    }
}
