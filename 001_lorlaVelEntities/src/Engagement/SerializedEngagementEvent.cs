/*
 * Wraps an engagement event as a type name plus JSON text.
 */
using Newtonsoft.Json;

namespace lorlaVel.Entities.Engagement{
	public class SerializedEngagementEvent : ISerializedEngagementEvent{
		private EngagementEvent _engagementEvent;
        
        private string _serializedEvent;

		// The C# object's type.
		public string EventType { get; set; }

        // The JSON data.
        public string SerializedEvent {
			// While an event is wrapped, each read serializes it again, so a value given to the
			// setter is ignored until no event is wrapped.
			get {
                if (_engagementEvent != null)
                    return JsonConvert.SerializeObject(_engagementEvent);
                return _serializedEvent;
			}
			set {
			    _serializedEvent = value;
            }
		}

		public SerializedEngagementEvent() { }

		/// <summary>
		/// EventType holds only the runtime type's simple name.
		/// </summary>
		public SerializedEngagementEvent( EngagementEvent engagementEvent ) {
			EventType = engagementEvent.GetType().Name;
			_engagementEvent = engagementEvent;
		}

		/// <summary>
		/// Parses this instance's JSON into T the same way as the static factory on
		/// EngagementEvent.
		/// </summary>
		public T EventSubTypeFactory<T>() where T : IEngagementEvent => !string.IsNullOrWhiteSpace( SerializedEvent ) ? (T) JsonConvert.DeserializeObject( SerializedEvent, typeof( T ) ) : default( T );
	}
}
