/*
 * Adds an overload that wraps a timestamp and a nullable value into a TimestampedValue.
 */
using System;

namespace CalcEnginePlus.VectorOperators
{
    public class TimeSeriesVector : Vector<ITimestampedValue>
    {
        public void Add(DateTime dateTime, double? v)
        {
            this.Add(new TimestampedValue(dateTime, v));
            return;
        }
    }
}
