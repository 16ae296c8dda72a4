/*
 * Describes one entity of the data dictionary: its id, code, description, handlebar label and
 * cacheability, plus two sets of standard and custom fields. The constructor starts both sets
 * empty.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Entities.DataDictionary{
	public class DataDictionaryEntity{
		public DataDictionaryEntity() {
			Fields = new HashSet<DataDictionaryField>();
			CustomFields = new HashSet<DataDictionaryField>();
		}

		public Guid Uid { get; set; }

		public string Code { get; set; }

		public string Description { get; set; }

		public string Handlebar { get; set; }

		public bool IsCacheable { get; set; }

		public HashSet<DataDictionaryField> Fields { get; set; }

		public HashSet<DataDictionaryField> CustomFields { get; set; }
	}
}
