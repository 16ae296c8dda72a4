/*
 * Plain data describing a service for marketing and provisioning: descriptions, a logo, a help
 * video, a product code, optional trial days and the engagement type codes for activate,
 * deactivate and provision.
 */
using System;

namespace lorlaVel.Entities.ServiceIntegration{
	public class ServiceMarketingInfo : IServiceMarketingInfo{

		public Guid Uid { get; set; }

		public string ShortDescription { get; set; }

		public string LongDescription { get; set; }

		public string LogoUrl { get; set; }

		public string ProvisioningHelpVideoTitle { get; set; }

		public string ProvisioningHelpVideoUrl { get; set; }

		public string ProductCode { get; set; }

		public int? SubscriptionTrialDays { get; set; }		

		public string ActivateEngagementTypeCode { get; set; }

        public string DeactivateEngagementTypeCode { get; set; }

        public string ProvisionEngagementTypeCode { get; set; }
    }
}
