namespace CalcEnginePlus
{
    #region using directives

    using System;

    #endregion

    /// <summary>
    /// This class provides an operator wrapper that is designed to be used
    /// to provide a date calculation value.
    /// </summary>
    public abstract class DateOperator : Operator, IDateTimeProvider
    {
        /// <summary>
        /// Return a DateTime for the current value of the requested quantity.
        /// Since Operators can only return doubles, and these return dates, we 
        /// downcast to use this method instead.
        /// </summary>
        /// <returns>Current DateTime value</returns>
        public abstract System.DateTime GetDateTime();

        /// <summary>
        /// Initializes a new instance of the DateOperator class.
        /// </summary>
        protected DateOperator()
        {
        }

        /// <summary>
        /// Returns the date formatted with the given format string.
        /// </summary>
        /// <param name="formatString">Format</param>
        /// <returns>the formatted date</returns>
        public override string FormatResult(string formatString)
        {
            return this.GetDateTime().ToString(formatString);
        }
    }
}
