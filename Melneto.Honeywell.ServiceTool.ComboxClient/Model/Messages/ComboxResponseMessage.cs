/*
 * Holds the common response envelope; assigning the raw "cmdres" string also parses it into
 * CommandResult, which is kept out of JSON.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages
{
	internal class ComboxResponseMessage
	{
		private string _cmdRes;

		[JsonProperty("rcpId")]
		public string RcpId { get; set; } = null!;

		[JsonProperty("cmdres")]
		public string CmdRes
		{
			get => _cmdRes;
			set
			{
				_cmdRes = value;
				// CommandResult is only refreshed here, so it changes whenever CmdRes is assigned.
				CommandResult = CommandResult.CreateFromCmdRes(value);
			}
		} 
		
		[JsonIgnore]
		public CommandResult CommandResult { get; private set; }
	}
}
