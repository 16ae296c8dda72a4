/*
 * Walks through the entities library and prints each result. It adds weights given in two units,
 * splits and range-checks an address, and catches the field a validation reports missing. It then
 * sorts data dictionary fields and wraps a points event as text before rebuilding it.
 */
using System;
using System.Linq;
using lorlaVel;
using lorlaVel.Entities;
using lorlaVel.Entities.Customers;
using lorlaVel.Entities.DataDictionary;
using lorlaVel.Entities.Engagement;

namespace Example
{
    public class PointsEarned : EngagementEvent
    {
        public int Points { get; set; }
    }

    /// <summary>
    /// A short tour of the entities library: weights, addresses, data dictionary fields and
    /// engagement events.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The sum keeps the left unit, kilograms. 2.2046 lb counts as 1 kg, so the value is 2,
            // and AsPounds gives 4.4092.
            var total = new Weight(1M, WeightUnit.Kilograms) + new Weight(2.2046M, WeightUnit.Pounds);
            Console.WriteLine($"1 kg + 2.2046 lb = {total.Value} {total.Unit} = {total.AsPounds().Value} {WeightUnit.Pounds}");

            var address = new Address("  12   Main Street ", null, "Springfield", "IL", "62701-1234", "US");
            Console.WriteLine($"House number {address.HouseNumber}, street {address.Street}, even: {address.IsEven}");
            Console.WriteLine($"Postal code in 62700-62799: {address.PostalCodeInRange("62700", "62799")}");
            try
            {
                // Address1, State and PostalCode are given but City is null, so Validate throws
                // and names City.
                new Address("PO Box 12", null, null, "IL", "62701", "US").Validate();
            }
            catch (MissingDataException e)
            {
                Console.WriteLine($"Validate reports {e.FieldName}: {e.Message}");
            }

            // OrderBy(f => f) uses the fields' own ordering by Id, giving 1 FirstName, 2 City, 3
            // PostalCode.
            var fields = new[] { new DataDictionaryField(3, "PostalCode", default), new DataDictionaryField(1, "FirstName", default), new DataDictionaryField(2, "City", default) };
            Console.WriteLine("Fields by id: " + string.Join(", ", fields.OrderBy(f => f).Select(f => $"{f.Id} {f.Code}")));

            var serialized = new SerializedEngagementEvent(new PointsEarned { Points = 40 });
            var rebuilt = serialized.EventSubTypeFactory<PointsEarned>();
            Console.WriteLine($"Event {serialized.EventType} as {serialized.SerializedEvent} rebuilt with {rebuilt.Points} points");
        }
    }
}
