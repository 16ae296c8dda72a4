/*
 * Plain data for an e-gift: the recipient's name and contacts, the giver's details, a message, an
 * image link and an optional delivery time, with an optional customer id.
 */
using System;

namespace lorlaVel.Entities.Loyalty{
    public class EGift{
        public Guid? CustomerUid{ get; set; }
        public string FirstName{ get; set; }
        public string LastName{ get; set; }
        public string Email{ get; set; }
        public string MobilePhone{ get; set; }
        public string GiftMessage{ get; set; }
        public string GiverFirstName{ get; set; }
        public string GiverLastName{ get; set; }
        public string GiverEmail{ get; set; }
        public string ImageUrl{get;set;}
        public DateTime? DeliveryRequested{get;set;}
    }
}
