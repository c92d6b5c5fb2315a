/*
 * Provides LINQ-style aggregates over values projected to double. A null sequence or a null
 * selector is treated as an empty sequence. On empty input AVERAGE and SUM return 0, while MIN and
 * MAX return null.
 */
using System;
using System.Collections.Generic;

namespace Galvivex.Linq
{
    internal static class MathExtensions
    {
        /// <summary>
        /// Sums the projected values and counts them. For example, 2, 4 and 9 give a sum of 15 over
        /// a count of 3, so the average is 5.
        /// </summary>
        internal static double AVERAGE<T>( this IEnumerable<T> members, Func<T, double> transform )
        {
            double sum = 0;
            double count = 0;

            if ( members != null && transform != null )
                foreach ( var member in members )
                {
                    sum += transform( member );
                    count++;
                }

            // Returns 0 for an empty sequence instead of dividing 0 by 0, which would give NaN for
            // doubles.
            return count == 0 ? 0 : sum / count;
        }

        internal static double SUM<T>( this IEnumerable<T> members, Func<T, double> transform )
        {
            double sum = 0;

            if ( members != null && transform != null )
                foreach ( var member in members )
                    sum += transform( member );

            return sum;
        }

        internal static double? MIN<T>( this IEnumerable<T> members, Func<T, double> transform )
        {
            double? result = null;

            if ( members != null && transform != null )
                foreach ( var member in members )
                {
                    var t = transform( member );
                    // On the first member result has no value, so t is compared with itself. For
                    // example, 5, 3, 8 yields 5, then 3, then 3.
                    result = Math.Min( t, result.HasValue ? result.Value : t );
                }

            return result;
        }

        internal static double? MAX<T>( this IEnumerable<T> members, Func<T, double> transform )
        {
            double? result = null;

            if ( members != null && transform != null )
                foreach ( var member in members )
                {
                    var t = transform( member );
                    // Seeded the same way as MIN. For example, 5, 3, 8 yields 5, then 5, then 8.
                    result = Math.Max( t, result.HasValue ? result.Value : t );
                }

            return result;
        }
    }
}
