using System;
using lorlaVel.Connectors.Grid.Sales;

namespace lorlaVel.Commands{
	public class SubmitSalesTransCommand{
		public SalesTransaction Transaction { get; set; }
	}

	/// <summary>
	/// The service's answer to a command: the uid of what it stored and a message.
	/// </summary>
	public class CommandResponse{
		public Guid Uid { get; set; }

		public string Message { get; set; }
	}
}
