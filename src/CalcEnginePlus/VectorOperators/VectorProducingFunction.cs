/*
 * Base for operators that turn a time series into a vector over a Start-to-End grid with a fixed
 * Step. The constructor normalizes its inputs, stores them and registers them as the four
 * arguments. Subclasses call IsValid before producing results.
 */
using System;
using System.Linq;

namespace CalcEnginePlus.VectorOperators
{
    public abstract class VectorProducingFunction<T> : GenericArgFunction
    {
        #region IEvaluatedCallableF Members

        public abstract Vector<T> VectorResult { get; }

        #endregion IEvaluatedCallableF Members

        public VectorProducingFunction(DateTime startDateTime, DateTime endDateTime, TimeSpan stepSize, TimeSeriesVector sourceVector)
        {
            this.minArgs = 4;
            this.maxArgs = 4;

            // A negative step is made positive and a reversed range is swapped, so Start <= End
            // and subclasses can step back from End toward Start.
            if (stepSize < new TimeSpan(0))
            {
                stepSize = new TimeSpan(-1 * stepSize.Ticks);
            }

            if (startDateTime > endDateTime)
            {
                DateTime tmp = endDateTime;
                endDateTime = startDateTime;
                startDateTime = tmp;
            }

            this.Start = startDateTime;
            this.End = endDateTime;
            this.Step = stepSize;
            this.SourceVector = sourceVector;
            // The normalized values, not the raw ones, are recorded as arguments.
            AddArgument(startDateTime);
            AddArgument(endDateTime);
            AddArgument(stepSize);
            AddArgument(sourceVector);
        }

        private DateTime _start;
        public DateTime Start
        {
            get { return this._start; }
            set { this._start = value; }
        }

        private DateTime _end;
        public DateTime End
        {
            get { return this._end; }
            set { this._end = value; }
        }

        private TimeSpan _step;
        public TimeSpan Step
        {
            get { return this._step; }
            set { this._step = value; }
        }

        private TimeSeriesVector _sourceVector;
        protected TimeSeriesVector SourceVector
        {
            get { return this._sourceVector; }
            set { this._sourceVector = value; }
        }

        /// <summary>
        /// Compares the source with a newest-first sorted copy. OrderByDescending is stable, so
        /// equal timestamps in any order still pass. On failure it sets ErrorMessage, which
        /// subclasses copy into their result. It needs a non-null source, which callers check
        /// first.
        /// </summary>
        protected Boolean IsValid()
        {
            var sortedList =
                this.SourceVector.OrderByDescending(s => s.Timestamp)
                    .ToList();
            if (!this.SourceVector.SequenceEqual(sortedList))
            {
                this.ErrorMessage = "Source vector of subvector producing function must be sorted in timestamp descending order";
                return false;
            }

            return true;
        }
    }
}
