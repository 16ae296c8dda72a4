/*
 * Submits a sale to the Grid and defines the shape of what is sent. SalesTransactionResource posts
 * a SubmitSalesTransCommand, serialized to JSON, to the SalesTransactions resource through the
 * service's RestClient, and returns the CommandResponse the Grid answers. A non-success status
 * throws ApiException, 404 included, since only GETs map that to null. SalesTransaction holds the
 * header fields, the Grid Customer, and lists of lines, shipments, accounts and payments, with tax
 * details and discounts nested below.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lorlaVel.Commands;

namespace lorlaVel.Connectors.Grid.Sales{
	public class SalesTransactionResource{
		private readonly GridService _service;

		public SalesTransactionResource( GridService service ) {
			_service = service;
		}

		/// <summary>
		/// Submits the command's transaction under the given access key.
		/// </summary>
		public Task<CommandResponse> SubmitSalesTransactionAsync( string accessKey, SubmitSalesTransCommand command ) => _service.Client.PostAsync<CommandResponse>( _service.BuildRequest( "SalesTransactions", accessKey ), command );
	}

	public class SalesTransaction{
		public string ExternalId { get; set; }

		public string CartExternalId { get; set; }

		public string CartSourceExternalId { get; set; }

		public Guid CartUid { get; set; }

		public string ReferenceNumber { get; set; }

		public string StoreCode { get; set; }

		public string DeviceCode { get; set; }

		public DateTime Created { get; set; }

		public DateTime CreatedLocal { get; set; }

		public string CashierCode { get; set; }

		public string ChannelCode { get; set; }

		public string Title { get; set; }

		public string Comment { get; set; }

		public AppliedDiscount OrderDiscount { get; set; }

		/// <summary>
		/// This is the Grid Customer from the enclosing namespace, not the Loyalty Engine's
		/// Customer.
		/// </summary>
		public Customer Customer { get; set; }

		public List<SalesTransLine> Lines { get; set; }

		public List<SalesTransShipment> Shipments { get; set; }

		public List<SalesTransAccount> Accounts { get; set; }

		public List<SalesTransPayment> Payments { get; set; }
	}

	public class SalesTransLine{
		public string Number { get; set; }

		public int ShipmentNumber { get; set; }

		public decimal Price { get; set; }

		public decimal Quantity { get; set; }

		/// <summary>
		/// Discount and OrderDiscount are nullable here, so an unset value is sent as JSON null,
		/// which Json.NET writes by default, rather than as 0.
		/// </summary>
		public decimal? Discount { get; set; }

		public string DiscountReasonCode { get; set; }

		public decimal? OrderDiscount { get; set; }

		public string ProductCode { get; set; }

		public string ProductExternalId { get; set; }

		public string ProductName { get; set; }

		public string CategoryCode { get; set; }

		public string CategoryExternalId { get; set; }

		public string Comment { get; set; }

		public string DepartmentCode { get; set; }

		public string DepartmentExternalId { get; set; }

		public List<TaxDetail> TaxDetails { get; set; }
	}

	/// <summary>
	/// Has the same three members as the Loyalty Engine's TaxDetail but is a separate type, so a
	/// cart line's tax detail list cannot be assigned to a sales line directly.
	/// </summary>
	public class TaxDetail{
		public decimal Amount { get; set; }

		public decimal Rate { get; set; }

		public string Code { get; set; }
	}

	public class SalesTransShipment{
		public decimal Charge { get; set; }

		public decimal? Discount { get; set; }

		public List<TaxDetail> TaxDetails { get; set; }
	}

	public class SalesTransAccount{
		public string Code { get; set; }

		public decimal Amount { get; set; }

		public string ExternalId { get; set; }
	}

	public class SalesTransPayment{
		public string TenderCode { get; set; }

		public string TransactionCode { get; set; }

		public string PaymentToken { get; set; }

		public decimal Amount { get; set; }
	}

	public class AppliedDiscount{
		public decimal Amount { get; set; }

		public string ReasonCode { get; set; }
	}
}
