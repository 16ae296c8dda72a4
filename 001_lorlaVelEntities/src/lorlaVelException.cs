using System;

namespace lorlaVel{
	public class lorlaVelException : Exception{
		public lorlaVelException( string message ) : base( message ) { }
	}

	/// <summary>
	/// A required field is missing; FieldName names it.
	/// </summary>
	public class MissingDataException : lorlaVelException{
		public MissingDataException( string fieldName, string message ) : base( message ) {
			FieldName = fieldName;
		}

		public string FieldName { get; }
	}
}
