/*
 * Stores a length as a value with its unit and converts between units by going through meters,
 * using the factors in MetersPer. Comparison converts both sides to meters, so 1 km and 1000 m
 * compare equal. Text output and parsing share the Symbol table, and symbols are matched without
 * regard to case when read.
 */
using System;
using System.Globalization;

namespace Lantedor
{
    /// <summary>
    /// A length with its unit.
    /// </summary>
    public readonly struct Distance : IComparable<Distance>, IComparable, IFormattable
    {
        public Distance(double value, DistanceUnit unit)
        {
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// The mean radius of the earth.
        /// </summary>
        public static readonly Distance EarthsAverageRadius = new Distance(6371008.8, DistanceUnit.Meters);

        public static Distance FromMeters(double meters) => new Distance(meters, DistanceUnit.Meters);

        public double Value { get; }

        public DistanceUnit Unit { get; }

        public Distance ToMeters() => To(DistanceUnit.Meters);

        public Distance ToKilometers() => To(DistanceUnit.Kilometers);

        public Distance ToFeet() => To(DistanceUnit.Feet);

        public Distance ToStatuteMiles() => To(DistanceUnit.StatuteMiles);

        public Distance To(DistanceUnit unit)
        {
            // Scales to meters, then divides by the target's factor: 1.5 km to feet is 1.5 × 1000
            // / 0.3048, about 4921.26 ft.
            return new Distance(Value * MetersPer(Unit) / MetersPer(unit), unit);
        }

        public int CompareTo(Distance other)
        {
            return ToMeters().Value.CompareTo(other.ToMeters().Value);
        }

        int IComparable.CompareTo(object obj)
        {
            // Anything that is not a Distance, null included, sorts before this one.
            return obj is Distance other ? CompareTo(other) : 1;
        }

        public override string ToString()
        {
            return ToString(null, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// "U" (the default) gives the value with its unit's symbol, as "1.5 km".
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            // Whatever the format, the output is the value rounded to at most two decimals plus
            // the unit symbol, so 2.345678 km prints as "2.35 km" in a culture with a point
            // separator.
            return Value.ToString("0.##", provider) + " " + Symbol(Unit);
        }

        /// <summary>
        /// Reads a value with an optional unit symbol, as "0.5 mi" or "500"; without a symbol the value is in meters.
        /// </summary>
        public static bool TryParse(string text, out Distance distance)
        {
            distance = default;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            text = text.Trim();
            int end = text.Length;
            // Trailing letters are taken as the symbol, so "0.5 mi" splits into "0.5 " and "mi". A
            // symbol written against the number, as "500m", splits the same way.
            while (end > 0 && char.IsLetter(text[end - 1]))
                end--;

            var unit = DistanceUnit.Meters;
            var symbol = text.Substring(end);
            // An unknown symbol fails the whole parse rather than falling back to meters.
            if (symbol.Length > 0 && !TryParseSymbol(symbol, out unit))
                return false;

            // The number is read with the invariant culture and no thousands separators, so "1,5"
            // fails whatever the current culture.
            if (!double.TryParse(text.Substring(0, end).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                return false;

            distance = new Distance(value, unit);
            return true;
        }

        private static bool TryParseSymbol(string symbol, out DistanceUnit unit)
        {
            // The first enum value whose symbol matches wins; Meters matches "m" through the
            // default branch of Symbol.
            foreach (DistanceUnit candidate in Enum.GetValues(typeof(DistanceUnit)))
            {
                if (string.Equals(Symbol(candidate), symbol, StringComparison.OrdinalIgnoreCase))
                {
                    unit = candidate;
                    return true;
                }
            }

            // Meters only fills the out parameter; callers go by the false result.
            unit = DistanceUnit.Meters;
            return false;
        }

        private static string Symbol(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Kilometers: return "km";
                case DistanceUnit.Centimeters: return "cm";
                case DistanceUnit.NauticalMiles: return "nmi";
                case DistanceUnit.StatuteMiles: return "mi";
                case DistanceUnit.Feet: return "ft";
                case DistanceUnit.Inches: return "in";
                // Meters and any unit not listed here fall to "m".
                default: return "m";
            }
        }

        private static double MetersPer(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Kilometers: return 1000.0;
                case DistanceUnit.Centimeters: return 0.01;
                case DistanceUnit.NauticalMiles: return 1852.0;
                case DistanceUnit.StatuteMiles: return 1609.344;
                case DistanceUnit.Feet: return 0.3048;
                case DistanceUnit.Inches: return 0.0254;
                // Meters and any unit not listed here count as one meter each.
                default: return 1.0;
            }
        }
    }
}
