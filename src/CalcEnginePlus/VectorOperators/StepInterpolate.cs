/*
 * Resamples a newest-first time series onto evenly spaced timestamps, from End back to Start. Each
 * step takes the value of the earliest sample strictly later than it. A step at or after the
 * latest sample gets NaN, and a sample lying exactly on a step does not supply that step's value.
 */
using System;
using System.Linq;

namespace CalcEnginePlus.VectorOperators
{
    public class StepInterpolate : VectorProducingFunction<ITimestampedValue>
    {
        public StepInterpolate(DateTime startDateTime, DateTime endDateTime, TimeSpan stepSize, TimeSeriesVector sourceVector)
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
                    // With newest-first ordering, the last match is the nearest later sample.
                    ITimestampedValue value = this.SourceVector.LastOrDefault(v => v.Timestamp > dt);
                    result.Add(new TimestampedValue(dt, value != null ? value.Value : Double.NaN));
                }

                return result;
            }
        }

        #endregion
    }
}
