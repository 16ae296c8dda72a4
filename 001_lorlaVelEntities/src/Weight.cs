/*
 * Immutable weight value tagged with a unit. It converts between pounds and kilograms through the
 * PoundsPerKilogram factor. Binary operators between weights return the left operand's unit after
 * converting the right one, equality compares in the receiving instance's unit, and hashing uses
 * the pound value.
 */
using System;
using System.Diagnostics;
using System.Text.Json.Serialization;

namespace lorlaVel.Entities{
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Weight : IEquatable<Weight> {
        public decimal Value { get; }

        public WeightUnit Unit { get; }

        [JsonConstructor]
        public Weight( decimal value, WeightUnit unit = WeightUnit.Pounds ) {
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// Convert.ToDecimal throws OverflowException for doubles outside decimal's range.
        /// </summary>
        public Weight( double value, WeightUnit unit = WeightUnit.Pounds ) : this( Convert.ToDecimal( value ), unit ) { }

        public static readonly decimal PoundsPerKilogram = 2.2046M;

        /// <summary>
        /// e.g. 1 kg + 2.2046 lb converts the right side to 2.2046 / 2.2046 = 1 kg, giving 2 kg.
        /// </summary>
        public static Weight operator +( Weight w1, Weight w2 ) => new (w1.Value + w2.ConvertTo( w1.Unit ), w1.Unit );

        public static Weight operator -( Weight w1, Weight w2 ) => new (w1.Value - w2.ConvertTo( w1.Unit ), w1.Unit);

        /// <summary>
        /// A bare decimal is taken as already in w1's unit, so no conversion is done.
        /// </summary>
        public static Weight operator +( Weight w1, decimal w2 ) => new (w1.Value + w2, w1.Unit);

        public static Weight operator -( Weight w1, decimal w2 ) => new (w1.Value - w2, w1.Unit);

        public static Weight operator *( Weight w1, decimal scalar ) => new (w1.Value * scalar, w1.Unit);

        /// <summary>
        /// A null right operand returns w1 unchanged.
        /// </summary>
        public static Weight operator +( Weight w1, Weight? w2 ) => w2 == null ? w1 : w1 + w2.Value;

        public Weight AsPounds() => As( WeightUnit.Pounds );

        public Weight AsKilograms() => As( WeightUnit.Kilograms );

        public Weight As( WeightUnit unit ) => new(ConvertTo(unit),unit);

        /// <summary>
        /// The same unit returns Value untouched. Otherwise kilograms divide and pounds multiply,
        /// e.g. 10 kg to pounds is 22.046. Any other target unit throws.
        /// </summary>
        private decimal ConvertTo( WeightUnit unit ) => unit == Unit ? Value :
                                                        unit switch {
                                                            WeightUnit.Kilograms => Value / PoundsPerKilogram,
                                                            WeightUnit.Pounds => Value * PoundsPerKilogram,
                                                            _ => throw new InvalidOperationException( "Unit not specified." )
                                                        };

        /// <summary>
        /// Zero pounds, a starting value for sums.
        /// </summary>
        public static readonly Weight Identity = new (0M,WeightUnit.Pounds);

        /// <summary>
        /// Exact decimal comparison after conversion, e.g. 1 kg equals 2.2046 lb because 2.2046 /
        /// 2.2046 = 1.
        /// </summary>
        public bool Equals( Weight other ) {
            var converted = other.ConvertTo( Unit );

            return Value == converted;
        }

        public override bool Equals( object obj ) {
            if ( ReferenceEquals( null, obj ) ) {
                return false;
            }

            return obj is Weight weight && Equals( weight );
        }

        /// <summary>
        /// Hashing the pound value means the unit tag on its own does not change the hash.
        /// </summary>
        public override int GetHashCode() => ConvertTo(WeightUnit.Pounds).GetHashCode();

        public static bool operator ==( Weight left, Weight right ) => left.Equals( right );

        public static bool operator !=( Weight left, Weight right ) => !left.Equals( right );
    }
}
