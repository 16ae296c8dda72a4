/*
 * Base engagement event, with a static helper that deserializes JSON into any event type through
 * Newtonsoft; null or whitespace input gives default(T).
 */
using Newtonsoft.Json;

namespace lorlaVel.Entities.Engagement{
	public class EngagementEvent : IEngagementEvent{

		public EngagementEvent() { }

		public static T EventSubTypeFactory<T>( string serializedEngagementEvent ) where T : IEngagementEvent => !string.IsNullOrWhiteSpace( serializedEngagementEvent ) ? (T) JsonConvert.DeserializeObject( serializedEngagementEvent, typeof( T ) ) : default( T );
	}
}
