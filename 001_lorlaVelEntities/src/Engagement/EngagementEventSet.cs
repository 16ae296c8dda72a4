/*
 * Numbered group of serialized engagement events. Both constructors leave the list empty rather
 * than null, because the numbered one chains to the parameterless one.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.Engagement{
	public class EngagementEventSet{
		public EngagementEventSet() {
			EngagementEvents = new List<SerializedEngagementEvent>();
		}

		public EngagementEventSet( int engagementEventSetNum )
			: this() {
			EngagementEventSetNum = engagementEventSetNum;
		}

		public int EngagementEventSetNum { get; set; }

		public List<SerializedEngagementEvent> EngagementEvents { get; set; }
	}
}
