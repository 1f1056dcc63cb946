/*
 * Declares no properties, so an instance serializes as an empty JSON object.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class RecipeGetValueRequestData
	{
	}
}
