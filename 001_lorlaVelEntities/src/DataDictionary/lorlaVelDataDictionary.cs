/*
 * Top-level data dictionary: a service type, a version string, and two sets of standard and custom
 * entity descriptions, both started empty. The entity class has no equality override, so the sets
 * tell entities apart by reference.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.DataDictionary{
	public class lorlaVelDataDictionary{
		public lorlaVelDataDictionary() {
			Entities = new HashSet<DataDictionaryEntity>();
			CustomEntities = new HashSet<DataDictionaryEntity>();
		}

		public ServiceType ServiceType { get; set; }

		public string Version { get; set; }

		public HashSet<DataDictionaryEntity> Entities { get; set; }

		public HashSet<DataDictionaryEntity> CustomEntities { get; set; }
	}
}
