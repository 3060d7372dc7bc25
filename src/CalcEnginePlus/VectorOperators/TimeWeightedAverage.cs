/*
 * For each step-sized interval ending at a grid timestamp, computes the time-weighted average of a
 * newest-first series. It integrates the series' piecewise-linear shape with the trapezoid rule
 * and divides by the covered ticks. Intervals are walked from End back to Start. A cursor pair (i,
 * firstUnusedIdx) carries over between intervals, so the source is scanned forward once rather
 * than searched anew. Interval edges are filled by interpolation, time older than the earliest
 * sample adds nothing, and an interval with no covered time becomes NaN.
 */
using System;

namespace CalcEnginePlus.VectorOperators
{
    public class TimeWeightedAverage : VectorProducingFunction<ITimestampedValue>
    {
        /// <summary>
        /// When true, an interval that contains no source sample of its own yields NaN even if edge
        /// interpolation gave it covered time.
        /// </summary>
        private bool _honorDataGaps;

        public TimeWeightedAverage(DateTime startDateTime, DateTime endDateTime, TimeSpan stepSize, TimeSeriesVector sourceVector, bool honorDataGaps = false)
            : base(startDateTime, endDateTime, stepSize, sourceVector)
        {
            this._honorDataGaps = honorDataGaps;
            return;
        }

        #region IEvaluatedCallableF Members

        public override Vector<ITimestampedValue> VectorResult
        {
            get
            {
                if (this.SourceVector == null || this.SourceVector.Count <= 0)
                {
                    return new TimeSeriesVector();
                }

                TimeSeriesVector result = new TimeSeriesVector();
                if (!this.IsValid())
                {
                    result.ErrorMessage = this.ErrorMessage;
                    return result;
                }

                Int32 sourceCount = SourceVector.Count;
                Int32 firstUnusedIdx = 0;
                Int32 i = 0;
                // Each output is stamped with its interval end, to, covering from to - Step up to
                // to. The loop also stops if the cursor i leaves the source range.
                for (DateTime to = End; (to >= this.Start) && (i <= sourceCount - 1); to = to.Add(-this.Step))
                {
                    DateTime from = to.Add(-this.Step);
                    DateTime currTime = to;
                    Double sumOfWeights = 0;
                    TimeSpan timeSpan = new TimeSpan();
                    Int32 sourceDataValueCount = 0;
                    // Moves currTime from to down to from one segment at a time; each segment ends
                    // at the next older sample or at from.
                    while (currTime > from)
                    {
                        Double? currVal;
                        if (currTime == to)
                        {
                            // First pass of an interval: finds the earliest sample at or after to,
                            // starting the search at the previous interval's cursor.
                            Int32 tmpIdx = LowerBoundIndex(i, currTime);
                            if (tmpIdx >= 0)
                            {
                                i = tmpIdx;
                                firstUnusedIdx = tmpIdx + 1;

                                // If that sample is the last one, there is nothing older to pair
                                // it with, so the interval gets no covered time and becomes NaN.
                                if (sourceCount <= 1 || i >= sourceCount - 1)
                                {
                                    break;
                                }
                                else
                                {
                                    // On an exact hit the value at to is the sample itself;
                                    // otherwise it is interpolated between that sample and the
                                    // next older one, with null values counted as zero.
                                    if (SourceVector[i].Timestamp == currTime)
                                        currVal = SourceVector[i].Value.GetValueOrDefault();
                                    else
                                        currVal = InterpolateLinearly(SourceVector[i + 1].Timestamp, SourceVector[i].Timestamp, SourceVector[i + 1].Value.GetValueOrDefault(), SourceVector[i].Value.GetValueOrDefault(), to);
                                }
                            }
                            else
                            {
                                // to lies after the newest sample, so the newest sample's value is
                                // held flat up to it.
                                currVal = SourceVector[0].Value;
                            }
                        }
                        else
                        {
                            // Later passes start at the sample the previous segment ended on.
                            i = firstUnusedIdx;
                            ++firstUnusedIdx;
                            currVal = SourceVector[i].Value;
                        }

                        DateTime nextTime;
                        Double? nextVal;
                        // No older sample is left, so a null nextVal makes the segment weigh zero
                        // and add no time.
                        if (firstUnusedIdx >= sourceCount)
                        {
                            nextVal = null;
                            nextTime = from;
                        }
                        else if (SourceVector[firstUnusedIdx].Timestamp < from)
                        {
                            nextTime = from;
                            nextVal = firstUnusedIdx != 0
                                ? InterpolateLinearly(SourceVector[firstUnusedIdx].Timestamp, SourceVector[firstUnusedIdx - 1].Timestamp, SourceVector[firstUnusedIdx].Value.GetValueOrDefault(), SourceVector[firstUnusedIdx - 1].Value.GetValueOrDefault(), from)
                                : SourceVector[firstUnusedIdx].Value.GetValueOrDefault();
                        }
                        else
                        {
                            nextTime = SourceVector[firstUnusedIdx].Timestamp;
                            sourceDataValueCount += 1;
                            // Samples sharing currTime's timestamp would form zero-width segments;
                            // this skips ahead until the next sample is older, stopping at the
                            // last sample.
                            while (currTime == nextTime)
                            {
                                if (firstUnusedIdx >= sourceCount - 1)
                                {
                                    break;
                                }

                                i += 1;
                                firstUnusedIdx = i + 1;
                                currTime = SourceVector[i].Timestamp;
                                nextTime = SourceVector[firstUnusedIdx].Timestamp;
                            }

                            nextVal = SourceVector[firstUnusedIdx].Value;
                        }

                        // Area is in value-ticks. Samples at to (value 4) and at from = to - 10
                        // ticks (value 2) give 0.5 * (4 + 2) * 10 = 30.
                        Double w = TrapezoidRuleArea(nextTime, nextVal, currTime, currVal);
                        sumOfWeights += w;
                        if (nextVal != null)
                        {
                            TimeSpan nextTimeSpan = currTime.Subtract(nextTime);
                            timeSpan += nextTimeSpan;
                        }

                        // A zero-width segment left after the duplicate skip cannot move currTime
                        // back, so the walk ends here.
                        if (currTime == nextTime)
                        {
                            break;
                        }

                        currTime = nextTime;
                    }

                    // Dividing value-ticks by ticks returns to the value's unit; the example above
                    // gives 30 / 10 = 3.
                    if (timeSpan.Ticks > 0 && (!this._honorDataGaps || sourceDataValueCount > 0))
                    {
                        result.Add(new TimestampedValue(to, sumOfWeights / timeSpan.Ticks));
                    }
                    else
                    {
                        result.Add(new TimestampedValue(to, Double.NaN));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the index of the earliest sample at or after dt, walking from arrayStart in
        /// whichever direction the comparison calls for. It returns -1 when dt is later than every
        /// sample and the last index when dt is older than all of them. Throws if arrayStart lies
        /// outside the source.
        /// </summary>
        private Int32 LowerBoundIndex(Int32 arrayStart, DateTime dt)
        {
            if (arrayStart < 0)
            {
                throw new ArgumentOutOfRangeException("arrayStart", "IVector index must have a non-negative value.");
            }

            Int32 arrayEnd = SourceVector.Count - 1;
            if (arrayStart > arrayEnd)
            {
                throw new ArgumentOutOfRangeException("arrayStart", "IVector index must have a value less than or equal to the source vector count minus one.");
            }

            if (SourceVector[arrayStart].Timestamp == dt)
            {
                return arrayStart;
            }
            else if (SourceVector[arrayStart].Timestamp < dt)
            {
                while (arrayStart > 0)
                {
                    arrayStart -= 1;
                    if (SourceVector[arrayStart].Timestamp >= dt)
                    {
                        return arrayStart;
                    }
                }
            }
            else
            {
                while (arrayStart < arrayEnd)
                {
                    arrayStart += 1;
                    if (SourceVector[arrayStart].Timestamp == dt)
                    {
                        return arrayStart;
                    }

                    if (SourceVector[arrayStart].Timestamp < dt)
                    {
                        return arrayStart - 1;
                    }
                }

                if (arrayStart == arrayEnd)
                {
                    return arrayStart;
                }
                else
                {
                    return -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Evaluates the straight line through (x0, y0) and (x1, y1) at x, measured in ticks;
        /// returns null if either value is null.
        /// </summary>
        private double? InterpolateLinearly(DateTime x0, DateTime x1, double? y0, double? y1, DateTime x)
        {
            if (y0 != null && y1 != null)
            {
                return new double?(y0.Value + (y1.Value - y0.Value) / (x1.Ticks - x0.Ticks) * (x.Ticks - x0.Ticks));
            }
            return null;
        }

        /// <summary>
        /// function1 is the older point. A missing older value contributes nothing, and a missing
        /// newer value holds the older value flat across the span.
        /// </summary>
        private Double TrapezoidRuleArea(DateTime function1Time, Double? function1Val, DateTime function2Time, Double? function2Val)
        {
            if (!function1Val.HasValue)
            {
                return 0;
            }

            Int64 timeSpan = function2Time.Subtract(function1Time).Ticks;
            if (!function2Val.HasValue)
            {
                return timeSpan * function1Val.Value;
            }

            // A = (a + b)/2*h  where a, b are the two values and h is the 'height' (in time)
            return 0.5 * (function1Val.Value + function2Val.Value) * timeSpan;

        }
        #endregion
    }
}
