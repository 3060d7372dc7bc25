/*
 * Resamples a newest-first time series onto evenly spaced timestamps by drawing a straight line
 * between the neighbouring samples. Output runs from End back to Start in Step decrements, so it
 * is also newest-first. A missing or empty source gives an empty vector, and an unsorted one gives
 * an empty vector carrying the base-class error message.
 */
using System;
using System.Linq;

namespace CalcEnginePlus.VectorOperators
{
    public class LinearInterpolate : VectorProducingFunction<ITimestampedValue>
    {
        public LinearInterpolate(DateTime startDateTime, DateTime endDateTime, TimeSpan stepSize, TimeSeriesVector sourceVector)
            : base(startDateTime, endDateTime, stepSize, sourceVector)
        {
            return;
        }

        #region IEvaluatedCallableF Members

        public override Vector<ITimestampedValue> VectorResult
        {
            get
            {
                if ((this.SourceVector == null) || (this.SourceVector.Count <= 0))
                {
                    return new TimeSeriesVector();
                }

                TimeSeriesVector result = new TimeSeriesVector();
                if (!this.IsValid())
                {
                    result.ErrorMessage = this.ErrorMessage;
                    return result;
                }

                for (DateTime dt = this.End; dt >= this.Start; dt = dt.Add(-this.Step))
                {
                    // Because the source is sorted newest first, the first match is the latest
                    // sample at or before dt and the last match is the earliest sample after it.
                    ITimestampedValue valuePreceding = this.SourceVector.FirstOrDefault(v => v.Timestamp <= dt);
                    ITimestampedValue valueFollowing = this.SourceVector.LastOrDefault(v => v.Timestamp > dt);
                    // When dt precedes every sample, the earliest sample's value is held. When dt
                    // is at or past the latest sample, nothing lies after it, so NaN is written.
                    if ((valuePreceding == null) && (valueFollowing != null))
                    {
                        result.Add(new TimestampedValue(dt, valueFollowing.Value));
                    }
                    else if ((valuePreceding == null) || (valueFollowing == null))
                    {
                        result.Add(new TimestampedValue(dt, Double.NaN));
                    }
                    else if (valuePreceding.Timestamp == valueFollowing.Timestamp)
                    {
                        result.Add(new TimestampedValue(dt, valuePreceding.Value));
                    }
                    else
                    {
                        // Example: samples at tick 10 (value 2) and tick 20 (value 6) give, at dt
                        // = tick 15, 2 + 4 / 10 * 5 = 4.
                        result.Add(new TimestampedValue(dt,
                            valuePreceding.Value + (valueFollowing.Value - valuePreceding.Value)
                                / (valueFollowing.Timestamp.Ticks - valuePreceding.Timestamp.Ticks)
                                * (dt.Ticks - valuePreceding.Timestamp.Ticks)));
                    }
                }

                return result;
            }
        }

        #endregion
    }
}
