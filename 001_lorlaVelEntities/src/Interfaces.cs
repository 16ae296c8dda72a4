/*
 * Empty marker interfaces for entities, marketing info and engagement events.
 */
namespace lorlaVel.Entities{
	public interface IEntity{ }

	public interface IServiceMarketingInfo{ }
}

namespace lorlaVel.Entities.Engagement{
	public interface IEngagementEvent{ }

	public interface ISerializedEngagementEvent{ }
}
