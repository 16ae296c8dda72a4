/*
 * Summary of one program membership: its uid, program uid, creation time and an optional
 * expiration. Identity rests on Uid alone.
 */
using System;

namespace lorlaVel.Entities.Loyalty{
	public class ProgramMembershipSummary : IEntity{
	    public Guid Uid { get; set; }
	    public Guid ProgramUid { get; set; }
        public DateTime Created { get; set; }
		public DateTime? Expiration { get; set; }

		/// <summary>
		/// Any two summaries with the same Uid are equal, whatever their other values.
		/// </summary>
		protected bool Equals( ProgramMembershipSummary other ) => Uid.Equals( other.Uid );

		public override bool Equals( object obj ) {
			if ( ReferenceEquals( null, obj ) ) {
				return false;
			}
			if ( ReferenceEquals( this, obj ) ) {
				return true;
			}
			// The exact runtime type must match, so a subclass instance never equals a base
			// summary.
			if ( obj.GetType() != this.GetType() ) {
				return false;
			}
			return Equals( (ProgramMembershipSummary) obj );
		}

		public override int GetHashCode() => Uid.GetHashCode();

		/// <summary>
		/// object.Equals handles null operands before it calls the override.
		/// </summary>
		public static bool operator ==( ProgramMembershipSummary left, ProgramMembershipSummary right ) => Equals( left, right );

		public static bool operator !=( ProgramMembershipSummary left, ProgramMembershipSummary right ) => !Equals( left, right );
	}
}
