/*
 * Reduces a newest-first time series to the maximum of each step-sized window, writing one point
 * per grid timestamp from End back to Start. Missing or empty input gives an empty vector, and
 * unsorted input gives an empty vector with the error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalcEnginePlus.VectorOperators
{
    public class VectorMax : VectorProducingFunction<ITimestampedValue>
    {
        public VectorMax(DateTime startDateTime, DateTime endDateTime, TimeSpan stepSize, TimeSeriesVector sourceVector)
            : base(startDateTime, endDateTime, stepSize, sourceVector)
        {
            return;
        }

        #region IEvaluatedCallableF Members

        public override Vector<ITimestampedValue> VectorResult
        {
            get
            {
                if (SourceVector == null || SourceVector.Count <= 0)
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
                    // The window is (dt - Step, dt]: with a one-hour step, dt = 12:00 takes
                    // samples after 11:00 up to and including 12:00. Every step rescans the whole
                    // source.
                    IEnumerable<ITimestampedValue> individualPeriod =
                        this.SourceVector.Where(v => (v.Timestamp > (dt - this.Step)) && (v.Timestamp <= dt));
                    if (!individualPeriod.Any())
                    {
                        result.Add(new TimestampedValue(dt, Double.NaN));
                    }
                    else
                    {
                        // Max over nullable values skips nulls and returns null only when every
                        // value is null, which becomes NaN.
                        result.Add(new TimestampedValue(dt, individualPeriod.Max(v => v.Value) ?? Double.NaN));
                    }
                }

                return result;
            }
        }

        #endregion
    }
}
