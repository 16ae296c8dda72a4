/*
 * Holds the customer record as the Grid returns it from CustomerResource.GetAsync and as a sales
 * transaction carries it. Its values are plain properties filled by JSON deserialization, with
 * ClubMembership giving a status per club, and no property checks what it is given.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Connectors.Grid{
	public class Customer : EntityExternal{
		public long Id { get; set; }

		public string Code { get; set; }

		public long Revision { get; set; }

		/// <summary>
		/// Nullable, so an answer without this value deserializes to null rather than false.
		/// </summary>
		public bool? Verified { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		public string EmailAddress { get; set; }

		public string MobilePhone { get; set; }

		public string Address1 { get; set; }

		public string Address2 { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string PostalCode { get; set; }

		public string Country { get; set; }

		public List<string> LoyaltyCardNumbers { get; set; }

		public bool LoyaltyAccrualDisabled { get; set; }

		public bool LoyaltyRedemptionDisabled { get; set; }

		public int TransactionCount { get; set; }

		public decimal TotalSales { get; set; }

		public List<Guid> LoyaltyAccountUids { get; set; }

		public List<Guid> GroupMembershipUids { get; set; }

		public List<ClubMembership> ClubMemberships { get; set; }

		public List<Guid> ProgramMembershipUids { get; set; }
	}

	/// <summary>
	/// No ExpirationDate means the membership does not expire.
	/// </summary>
	public class ClubMembership{
		public Guid ClubUid { get; set; }

		/// <summary>
		/// Status is free text; nothing here restricts its values.
		/// </summary>
		public string Status { get; set; }

		public DateTime? ExpirationDate { get; set; }
	}
}
