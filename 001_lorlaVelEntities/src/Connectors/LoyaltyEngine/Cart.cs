/*
 * Models the Loyalty Engine's cart as CartResource reads and changes it. A CalculatedCart pairs
 * the Cart, with its lines, shipments, accounts and customer, with a LoyaltySummary of the
 * discounts applied and the rules excluded. The two rule exclusion commands share one shape: a
 * command uid, a cart uid and a rule list. They differ only in type, which picks the CartResource
 * method and so the path they are posted to. Unlike the Grid's sales classes, discounts here are
 * plain decimals, so a missing value reads as 0.
 */
using System;
using System.Collections.Generic;
using lorlaVel.Entities.Customers;

namespace lorlaVel.Connectors.LoyaltyEngine{
	/// <summary>
	/// Json.NET writes enums as numbers unless told otherwise, so Open goes out as 0 and Quote as
	/// 1; reordering the members changes what is sent.
	/// </summary>
	public enum CartStatus{
		Open,
		Quote
	}

	public class Cart : EntityExternal{
		public string SourceExternalId { get; set; }

		public string ReferenceNumber { get; set; }

		public DateTime Created { get; set; }

		public DateTime CreatedLocal { get; set; }

		public string CashierCode { get; set; }

		public string ChannelCode { get; set; }

		public string Title { get; set; }

		public string Comment { get; set; }

		public decimal Discount { get; set; }

		public CartStatus Status { get; set; }

		public Customer Customer { get; set; }

		public List<CartLine> Lines { get; set; }

		public List<CartShipment> Shipments { get; set; }

		public List<CartAccount> Accounts { get; set; }
	}

	public class CartLine{
		public string ExternalId { get; set; }

		public int ShipmentNumber { get; set; }

		/// <summary>
		/// The list price; SalePrice is the price charged on a sale.
		/// </summary>
		public decimal Price { get; set; }

		public decimal SalePrice { get; set; }

		public decimal Quantity { get; set; }

		public decimal Discount { get; set; }

		public string DiscountReasonCode { get; set; }

		public decimal OrderDiscount { get; set; }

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

	public class CartShipment{
		public decimal Charge { get; set; }

		public decimal Discount { get; set; }

		public List<TaxDetail> TaxDetails { get; set; }
	}

	public class CartAccount{
		public string Code { get; set; }

		public decimal Amount { get; set; }

		public string ExternalId { get; set; }
	}

	/// <summary>
	/// A type of its own in this namespace, used by CartLine and CartShipment; it cannot stand in
	/// for the Grid's sales TaxDetail.
	/// </summary>
	public class TaxDetail{
		public decimal Amount { get; set; }

		public decimal Rate { get; set; }

		public string Code { get; set; }
	}

	public class Customer : EntityExternal{
		public string EmailAddress { get; set; }

		public string MobilePhone { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		/// <summary>
		/// The entities library's Address, rather than the flat address strings the Grid customer
		/// carries.
		/// </summary>
		public Address Address { get; set; }
	}

	/// <summary>
	/// A cart with the loyalty engine's calculation: the discounts applied and the rules excluded.
	/// </summary>
	public class CalculatedCart{
		public Cart Cart { get; set; }

		public LoyaltySummary LoyaltySummary { get; set; }
	}

	public class LoyaltySummary{
		public List<CartDiscount> AppliedDiscounts { get; set; }

		public List<Rule> RuleExclusions { get; set; }
	}

	public class CartDiscount{
		public string Name { get; set; }

		public string Code { get; set; }

		public Guid RuleUid { get; set; }
	}

	public class Rule{
		public Guid Uid { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }
	}

	/// <summary>
	/// A command on the rule exclusions of the cart CartUid; Uid identifies the command itself.
	/// </summary>
	public abstract class RuleExclusionsCommand{
		public Guid Uid { get; set; }

		public Guid CartUid { get; set; }

		public List<Rule> Rules { get; set; }
	}

	public class AddRuleExclusionsCommand : RuleExclusionsCommand{ }

	public class RemoveRuleExclusionsCommand : RuleExclusionsCommand{ }
}
