/*
 * Describes one data dictionary field: a numeric id, a code, a field type and a handlebar label
 * that starts out equal to the code. Equality, hashing and ordering all use Id alone, so a HashSet
 * of fields keeps one entry per Id.
 */
using System;

namespace lorlaVel.Entities.DataDictionary{
	public class DataDictionaryField : IComparable, IComparable<DataDictionaryField>, IEquatable<DataDictionaryField>{

		public DataDictionaryField() { }

		public DataDictionaryField( int id, string code, FieldType fieldType ) {
			Id = id;
			Code = code;
			FieldType = fieldType;
			Handlebar = code;
		}

		/// <summary>
		/// The hash comes from Id, so Id should not change while the field sits in a set.
		/// </summary>
		public int Id { get; protected set; }

		public string Code { get; private set; }

		public FieldType FieldType { get; private set; }

		public bool Tier1Capable { get; set; }

		public string Handlebar { get; set; }

		public string Description { get; set; }

		public override bool Equals( object obj ) {
			var field = obj as DataDictionaryField;
			return field != null && Equals( field );
		}

		public override int GetHashCode() => Id.GetHashCode();

		public bool Equals( DataDictionaryField obj ) {
			return Id == ( obj?.Id ?? 0 );
		}

		public int CompareTo( object other ) => CompareTo( other as DataDictionaryField );

		/// <summary>
		/// A null argument, or a non-field object passed to CompareTo(object), is compared as Id 0.
		/// </summary>
		public int CompareTo( DataDictionaryField other ) => Id.CompareTo ( other?.Id ?? 0 );
	}
}
