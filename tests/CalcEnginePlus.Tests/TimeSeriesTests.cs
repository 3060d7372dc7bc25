/*
 * Checks the vector functions that turn a timestamped source vector into one value per step
 * between a start and an end. The source vectors are built from minute offsets after T0 and are
 * listed newest first. Each function takes the start, end, step and source, and its VectorResult
 * carries the values together with any ErrorMessage. The interpolation test shows that the result
 * timestamps run from the end back to the start. The last test checks the ISO 8601 and Unix-time
 * DateTime extensions.
 */
using System;
using System.Linq;
using CalcEnginePlus.Utility;
using CalcEnginePlus.VectorOperators;
using Xunit;

namespace CalcEnginePlus.Tests
{
    public class TimeSeriesTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 1, 1, 0, 0, 0);

        // Points given as (minutes after T0, value), in the order given
        private static TimeSeriesVector SeriesOf(params (int Minutes, double Value)[] points)
        {
            var vector = new TimeSeriesVector();
            foreach (var point in points)
                vector.Add(T0.AddMinutes(point.Minutes), point.Value);
            return vector;
        }

        // 0 at 00:00, 100 at 00:10 and 0 at 00:20, newest first
        private static TimeSeriesVector Series()
        {
            // The list is newest first because these functions refuse a vector in ascending order.
            return SeriesOf((20, 0), (10, 100), (0, 0));
        }

        // One point at T0 whose value is empty
        private static TimeSeriesVector EmptyValue()
        {
            var vector = new TimeSeriesVector();
            // A point with a null value is what makes the single step below yield NaN.
            vector.Add(T0, null);
            return vector;
        }

        private static double?[] Values(Vector<ITimestampedValue> result)
        {
            // Keeps only the nullable values, so expected arrays can hold NaN.
            return result.Select(v => v.Value).ToArray();
        }

        [Fact]
        public void LinearInterpolate_FollowsTheLineBetweenNeighbours()
        {
            // At 15 min the line from 100 at 10 min down to 0 at 20 min gives 50; at 5 min the
            // line from 0 up to 100 gives 50.
            var result = new LinearInterpolate(T0, T0.AddMinutes(15), TimeSpan.FromMinutes(5), Series()).VectorResult;
            Assert.Equal(new[] { T0.AddMinutes(15), T0.AddMinutes(10), T0.AddMinutes(5), T0 }, result.Select(v => v.Timestamp));
            Assert.Equal(new double?[] { 50, 100, 50, 0 }, Values(result));
        }

        [Fact]
        public void StepInterpolate_TakesTheFirstPointAfterEachStep()
        {
            var result = new StepInterpolate(T0, T0.AddMinutes(15), TimeSpan.FromMinutes(5), Series()).VectorResult;
            // At 15 and 10 min the next later point is the one at 20 min, value 0; at 5 and 0 min
            // it is the one at 10 min, value 100.
            Assert.Equal(new double?[] { 0, 0, 100, 100 }, Values(result));
        }

        [Fact]
        public void VectorMax_TakesTheLargestValueOfEachStep()
        {
            // The 20-min step takes 40 from the point at 15 min, so 100 at 10 min falls to the
            // next step, and the 0-min step holds only 0.
            var result = new VectorMax(T0, T0.AddMinutes(20), TimeSpan.FromMinutes(10), SeriesOf((20, 0), (15, 40), (10, 100), (0, 0))).VectorResult;
            Assert.Equal(new double?[] { 40, 100, 0 }, Values(result));
            Assert.Equal(new double?[] { double.NaN }, Values(new VectorMax(T0, T0, TimeSpan.FromMinutes(10), EmptyValue()).VectorResult));
        }

        [Fact]
        public void VectorMin_TakesTheSmallestValueOfEachStep()
        {
            var result = new VectorMin(T0, T0.AddMinutes(20), TimeSpan.FromMinutes(10), SeriesOf((20, 0), (15, 40), (10, 100), (0, 0))).VectorResult;
            // The 20-min step holds 0 and 40, giving a minimum of 0; the 10-min step holds only
            // 100.
            Assert.Equal(new double?[] { 0, 100, 0 }, Values(result));
            Assert.Equal(new double?[] { double.NaN }, Values(new VectorMin(T0, T0, TimeSpan.FromMinutes(10), EmptyValue()).VectorResult));
        }

        [Fact]
        public void TimeWeightedAverage_AveragesEachStep()
        {
            var result = new TimeWeightedAverage(T0, T0.AddMinutes(20), TimeSpan.FromMinutes(10), Series()).VectorResult;
            // Between 10 and 20 min the line falls from 100 to 0, so its average is 50; the step
            // at the start has nothing before it and gives NaN.
            Assert.Equal(new double?[] { 50, 50, double.NaN }, Values(result));

            // Honoring data gaps, a step with no source point from its start up to its end gives NaN
            var gap = SeriesOf((30, 30), (0, 0));
            var bridged = new TimeWeightedAverage(T0, T0.AddMinutes(30), TimeSpan.FromMinutes(10), gap).VectorResult;
            var honoringGaps = new TimeWeightedAverage(T0, T0.AddMinutes(30), TimeSpan.FromMinutes(10), gap, true).VectorResult;
            // Bridging draws one line from 0 at 0 min to 30 at 30 min, so the steps average 25, 15
            // and 5.
            Assert.Equal(new double?[] { 25, 15, 5, double.NaN }, Values(bridged));
            Assert.Equal(new double?[] { double.NaN, double.NaN, 5, double.NaN }, Values(honoringGaps));
        }

        [Fact]
        public void VectorFunctions_RefuseAnUnsortedVector()
        {
            var unsorted = SeriesOf((0, 0), (10, 100));
            var result = new VectorMax(T0, T0.AddMinutes(10), TimeSpan.FromMinutes(5), unsorted).VectorResult;
            // The error comes back in an empty result rather than as an exception.
            Assert.Empty(result);
            Assert.Equal("Source vector of subvector producing function must be sorted in timestamp descending order", result.ErrorMessage);
        }

        [Fact]
        public void DateTimeExtensions_FormatIsoAndUnixTime()
        {
            var utc = new DateTime(2024, 5, 17, 13, 45, 30, DateTimeKind.Utc);
            // A UTC time gets the Z suffix, and the no-timezone form drops it.
            Assert.Equal("2024-05-17T13:45:30Z", utc.ToISO8601WithTimezone());
            Assert.Equal("2024-05-17T13:45:30", utc.ToISO8601NoTimezone());
            // One day after the epoch, converted to local time, still gives 86400 seconds.
            Assert.Equal(86400, DateTime.UnixEpoch.AddDays(1).ToLocalTime().ToUnixTimestamp());
        }
    }
}
