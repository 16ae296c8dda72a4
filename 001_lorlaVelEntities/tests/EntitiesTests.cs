/*
 * xUnit tests that pin down the entities' behaviour with worked values. They check weight
 * conversion at 2.2046 lb per kg with results in the left operand's unit. They check address
 * splitting, post office box forms, postal range checks, validation order and ordinal equality.
 * They also check id-based data dictionary ordering and deduplication, the JSON wrapping of
 * events, and membership identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorlaVel;
using lorlaVel.Entities;
using lorlaVel.Entities.Customers;
using lorlaVel.Entities.DataDictionary;
using lorlaVel.Entities.Engagement;
using lorlaVel.Entities.Loyalty;
using Xunit;

namespace lorlaVelEntities.Tests
{
    public class PointsEarned : EngagementEvent
    {
        public int Points { get; set; }
    }

    public class SpecialMembership : ProgramMembershipSummary { }

    public class WeightTests
    {
        [Fact]
        public void AddsKeepingTheLeftUnitAndComparesAcrossUnits()
        {
            // 1 kg plus 2.2046 lb: the pounds become 1 kg, so the sum is 2 kg, and 2 kg is 4.4092
            // lb.
            var sum = new Weight(1M, WeightUnit.Kilograms) + new Weight(2.2046M, WeightUnit.Pounds);
            Assert.Equal(2M, sum.Value);
            Assert.Equal(WeightUnit.Kilograms, sum.Unit);
            Assert.Equal(new Weight(4.4092M), sum.AsPounds());
            // Equality and hash codes compare across units, so 1 kg equals 2.2046 lb and both hash
            // alike.
            Assert.True(new Weight(1M, WeightUnit.Kilograms) == new Weight(2.2046M));
            Assert.Equal(new Weight(1M, WeightUnit.Kilograms).GetHashCode(), new Weight(2.2046M).GetHashCode());
        }

        [Fact]
        public void SubtractsAndScalesInTheLeftUnit()
        {
            // new Weight(10M) is in pounds; 10 lb minus 1 kg is 10 - 2.2046 = 7.7954 lb, kept in
            // pounds.
            var rest = new Weight(10M) - new Weight(1M, WeightUnit.Kilograms);
            Assert.Equal(new Weight(7.7954M), rest);
            Assert.Equal(WeightUnit.Pounds, rest.Unit);
            Assert.Equal(3M, (new Weight(1.5M, WeightUnit.Kilograms) * 2M).AsKilograms().Value);
            // A plain decimal is added in the weight's own unit, and adding a null weight leaves
            // the value unchanged.
            Assert.Equal(new Weight(5M) + 1M, new Weight(6M));
            Assert.Equal(new Weight(5M), new Weight(5M) + (Weight?)null);
            Assert.NotEqual(new Weight(1M, WeightUnit.Kilograms), new Weight(1M));
        }

        [Fact]
        public void DoubleConstructorRefusesNaN()
        {
            Assert.Equal(2.5M, new Weight(2.5d).Value);
            // NaN has no decimal value, so the double constructor throws OverflowException.
            Assert.Throws<OverflowException>(() => new Weight(double.NaN));
        }
    }

    public class AddressTests
    {
        /// <summary>
        /// Line one has doubled spaces and a tab, which the parsed Street collapses while Trace and
        /// ToString keep the raw text.
        /// </summary>
        private static Address Sample() => new Address("12  Main \t Street", "Apt 4", "Springfield", "IL", "62701-1234", "US");

        [Fact]
        public void ParsesLineOneAndCopies()
        {
            var address = Sample();
            Assert.Equal("12", address.HouseNumber);
            Assert.Equal("Main Street", address.Street);
            Assert.True(address.IsEven);
            var copy = Address.CreateFrom(address);
            Assert.Equal(address, copy);
            Assert.Equal(address.GetHashCode(), copy.GetHashCode());
            // Trace joins the six fields with " / " and ToString joins them with newlines, both
            // unaltered.
            Assert.Equal("12  Main \t Street / Apt 4 / Springfield / IL / 62701-1234 / US", address.Trace());
            Assert.Equal("12  Main \t Street\nApt 4\nSpringfield\nIL\n62701-1234\nUS", address.ToString());
        }

        [Fact]
        public void HouseNumberNeedsALeadingDigitAndEvenReadsItsDigits()
        {
            // 135B starts with a digit, so it is the house number; its leading digits 135 end in
            // 5, so it is odd.
            var odd = new Address { Address1 = "135B Elm Road" };
            Assert.Equal("135B", odd.HouseNumber);
            Assert.False(odd.IsEven);
            var noNumber = new Address { Address1 = "Main Street" };
            Assert.Equal("", noNumber.HouseNumber);
            Assert.Equal("Main Street", noNumber.Street);
            Assert.False(noNumber.IsEven);
            Assert.Equal("", new Address().Street);
        }

        [Fact]
        public void PostOfficeBoxPrefixesAreNormalised()
        {
            // Three spellings of a post office box all come out as "PO Box 12" with no house
            // number.
            foreach (var line in new[] { "p.o. box 12", " P O  BOX 12", "Post Office Box 12" })
            {
                var address = new Address { Address1 = line };
                Assert.Equal("PO Box 12", address.Street);
                Assert.Equal("", address.HouseNumber);
            }
        }

        [Fact]
        public void PostalCodeInRangeTestsTheFirstFiveCharacters()
        {
            var address = Sample();
            // The first five characters, 62701, are compared with both bounds inclusively: equal
            // to the lower or the upper bound passes, and one above fails.
            Assert.True(address.PostalCodeInRange("62701", "62799"));
            Assert.True(address.PostalCodeInRange("62000", "62701"));
            Assert.False(address.PostalCodeInRange("62702", "62799"));
            // An empty postal code against the bounds "" and "x" counts as in range.
            Assert.True(new Address { PostalCode = "" }.PostalCodeInRange("", "x"));
        }

        [Fact]
        public void ValidateReportsTheFirstMissingFieldInOrder()
        {
            // Address1, State and PostalCode are set while City and Country are null, and City is
            // reported first.
            var address = new Address("1 A St", null, null, "IL", "62701", null);
            var missing = Assert.Throws<MissingDataException>(() => address.Validate());
            Assert.Equal("City", missing.FieldName);
            Assert.Equal("City is required on address", missing.Message);
            // An empty City is accepted, so Country is reported next; once Country is set,
            // validation passes.
            address.City = "";
            Assert.Equal("Country", Assert.Throws<MissingDataException>(() => address.Validate()).FieldName);
            address.Country = "US";
            address.Validate();
            Assert.Equal("Address1", Assert.Throws<MissingDataException>(() => new Address().Validate()).FieldName);
        }

        [Fact]
        public void EqualityIsOrdinalAndNeedsTheSameType()
        {
            // Only the case of "main" differs, and that is enough to make the addresses unequal.
            Assert.NotEqual(Sample(), new Address("12  main \t Street", "Apt 4", "Springfield", "IL", "62701-1234", "US"));
            Assert.False(Sample().Equals((object)new DerivedAddress()));
            Assert.True(new Address() == new Address());
            Assert.True(Sample() != null);
        }

        private class DerivedAddress : Address { }
    }

    public class DataDictionaryTests
    {
        [Fact]
        public void FieldsAreEqualAndOrderedByIdAndSetsDeduplicate()
        {
            var fields = new[] { new DataDictionaryField(3, "Zip", default), new DataDictionaryField(1, "Name", default), new DataDictionaryField(2, "City", default) };
            // Sorting uses the fields' own ordering by Id: 1 Name, 2 City, 3 Zip.
            Assert.Equal(new[] { "Name", "City", "Zip" }, fields.OrderBy(f => f).Select(f => f.Code));
            Assert.Equal("Zip", fields[0].Handlebar);
            var entity = new DataDictionaryEntity();
            Assert.True(entity.Fields.Add(fields[0]));
            // The set treats id 3 as a duplicate even with another code, so Add returns false.
            Assert.False(entity.Fields.Add(new DataDictionaryField(3, "Other", default)));
            var dictionary = new lorlaVelDataDictionary();
            dictionary.Entities.Add(entity);
            Assert.Single(dictionary.Entities);
            var handlebars = new Handlebars();
            handlebars.EntityValues["Customer"] = new[] { new HandlebarField { Label = "Name", Value = "Maria" } };
            Assert.Equal("Maria", handlebars.EntityValues["Customer"].Single().Value);
        }

        [Fact]
        public void NullCountsAsIdZero()
        {
            var zero = new DataDictionaryField(0, "None", default);
            // A typed null compares as id 0 and so equals the zero field, while Equals(object)
            // with null is false.
            Assert.True(zero.Equals((DataDictionaryField)null));
            Assert.False(zero.Equals((object)null));
            Assert.Equal(1, new DataDictionaryField(5, "X", default).CompareTo((object)"not a field"));
            Assert.True(new DataDictionaryField(1, "A", default).Equals(new DataDictionaryField(1, "B", default)));
        }
    }

    public class EngagementTests
    {
        [Fact]
        public void WrapsAnEventAsItsShortTypeNameAndJson()
        {
            var earned = new PointsEarned { Points = 40 };
            var serialized = new SerializedEngagementEvent(earned);
            Assert.Equal("PointsEarned", serialized.EventType);
            Assert.Equal("{\"Points\":40}", serialized.SerializedEvent);
            // The test expects the factory to return the wrapped event itself, so the later Points
            // change shows and the replaced text is not read.
            earned.Points = 50;
            serialized.SerializedEvent = "{\"Points\":1}";
            Assert.Equal(50, serialized.EventSubTypeFactory<PointsEarned>().Points);
            var set = new EngagementEventSet(7);
            set.EngagementEvents.Add(serialized);
            Assert.Equal(7, set.EngagementEventSetNum);
            Assert.Same(serialized, set.EngagementEvents.Single());
        }

        [Fact]
        public void FactoriesRebuildFromTextAndGiveDefaultForBlankText()
        {
            var stored = new SerializedEngagementEvent { EventType = "PointsEarned", SerializedEvent = "{\"Points\":9}" };
            Assert.Equal(9, stored.EventSubTypeFactory<PointsEarned>().Points);
            Assert.Equal(9, EngagementEvent.EventSubTypeFactory<PointsEarned>(stored.SerializedEvent).Points);
            Assert.Null(new SerializedEngagementEvent { SerializedEvent = " " }.EventSubTypeFactory<PointsEarned>());
            Assert.Null(EngagementEvent.EventSubTypeFactory<PointsEarned>(null));
        }
    }

    public class LoyaltyTests
    {
        [Fact]
        public void MembershipsAreIdentifiedByUidAndExactType()
        {
            var uid = Guid.NewGuid();
            var first = new ProgramMembershipSummary { Uid = uid, ProgramUid = Guid.NewGuid() };
            var second = new ProgramMembershipSummary { Uid = uid, Expiration = DateTime.Today };
            // Memberships of the same type are equal by Uid alone, so the HashSet keeps one of the
            // two; a subclass with the same Uid is unequal.
            Assert.True(first == second);
            Assert.Single(new HashSet<ProgramMembershipSummary> { first, second });
            Assert.False(first.Equals(new SpecialMembership { Uid = uid }));
            Assert.True(first != new ProgramMembershipSummary { Uid = Guid.NewGuid() });
        }
    }
}
