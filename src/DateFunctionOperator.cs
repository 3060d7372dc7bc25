/*
 * Builds a UTC DateTime from six numeric operands (year, month, day, hour, minute and second) and
 * offers it either as a DateTime or as an OLE Automation date number. GetDateTime evaluates all
 * six operands first, gathers the error messages of the NaN ones and fails, or else attempts
 * construction. Result calls GetDateTime afresh and maps its failure marker, DateTime.MinValue,
 * to NaN. Both text methods print the call back as Date(...) with six arguments.
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

internal sealed class DateFunctionOperator : DateOperator    // Date function
{
    public DateFunctionOperator() { minArgs = 6; maxArgs = 6; precedence = 100; }
    public override DateTime GetDateTime()
    {
        if (!ClearErrorAndCheckArgCounts())
            return DateTime.MinValue;

        // The result is tagged UTC; the fields are used as given, with no time-zone conversion.
        const DateTimeKind kind = DateTimeKind.Utc;

        double yearDbl = operandList[0].Result;
        double monthDbl = operandList[1].Result;
        double dayDbl = operandList[2].Result;
        double hourDbl = operandList[3].Result;
        double minutesDbl = operandList[4].Result;
        double secondsDbl = operandList[5].Result;

        DateTime dt;
        // This block gathers the messages of the NaN operands and returns the failure marker.
        if (double.IsNaN(yearDbl) || double.IsNaN(monthDbl) || double.IsNaN(dayDbl) ||
            double.IsNaN(hourDbl) || double.IsNaN(minutesDbl) || double.IsNaN(secondsDbl))
        {
            // s starts empty and becomes a space after the first message, so messages are joined
            // by single spaces; a NaN year and day give the year's message, a space, then the
            // day's.
            string s = "";
            if (double.IsNaN(yearDbl))
            {
                ErrorMessage += s + operandList[0].ErrorMessage;
                s = " ";
            }
            if (double.IsNaN(monthDbl))
            {
                ErrorMessage += s + operandList[1].ErrorMessage;
                s = " ";
            }
            if (double.IsNaN(dayDbl))
            {
                ErrorMessage += s + operandList[2].ErrorMessage;
                s = " ";
            }
            if (double.IsNaN(hourDbl))
            {
                ErrorMessage += s + operandList[3].ErrorMessage;
                s = " ";
            }
            if (double.IsNaN(minutesDbl))
            {
                ErrorMessage += s + operandList[4].ErrorMessage;
                s = " ";
            }
            if (double.IsNaN(secondsDbl))
            {
                ErrorMessage += s + operandList[5].ErrorMessage;
                s = " ";
            }
            return DateTime.MinValue;
        }

        try
        {
            // Convert.ToInt32 rounds halves to even, so a month of 2.5 becomes 2 and 3.5 becomes
            // 4; out-of-range fields throw here.
            dt = new DateTime(Convert.ToInt32(yearDbl), Convert.ToInt32(monthDbl), Convert.ToInt32(dayDbl),
                              Convert.ToInt32(hourDbl), Convert.ToInt32(minutesDbl), Convert.ToInt32(secondsDbl), kind);
        }
        catch (Exception e)
        {
            // Any exception sets ErrorMessage to its message and returns DateTime.MinValue, which
            // Result reads as failure.
            ErrorMessage = e.Message;
            dt = DateTime.MinValue;
        }
        return dt;
    }
    public override double Result // in double representation
    {
        get
        {
            DateTime dt = GetDateTime();
            // ToOADate counts days with the time of day as the fraction, so noon ends in .5 and
            // six in the evening in .75.
            return dt == DateTime.MinValue ? double.NaN : dt.ToOADate();
        }
    }
    public override string ToString()
    {
        if (operandList.Count == 0) return "Date()<ARGERR>";
        // With fewer than six operands the missing arguments are printed as fixed literals, so
        // operands y and m print as Date(y,m,0,0,0,0).
        if (1 == operandList.Count) return "Date(" + operandList[0].ToString() + ",1,0,0,0,0)";
        if (2 == operandList.Count) return "Date(" + operandList[0].ToString() + "," + operandList[1].ToString() + ",0,0,0,0)";
        if (3 == operandList.Count) return "Date(" + operandList[0].ToString() + "," + operandList[1].ToString() + "," + operandList[2].ToString() + ",0,0,0)";
        if (4 == operandList.Count) return "Date(" + operandList[0].ToString() + "," + operandList[1].ToString() + "," + operandList[2].ToString() + "," + operandList[3].ToString() + ",0,0)";
        if (5 == operandList.Count) return "Date(" + operandList[0].ToString() + "," + operandList[1].ToString() + "," + operandList[2].ToString() + "," + operandList[3].ToString() + "," + operandList[4].ToString() + ",0)";
        return "Date(" + operandList[0].ToString() + "," + operandList[1].ToString() + "," + operandList[2].ToString() + "," +
               operandList[3].ToString() + "," + operandList[4].ToString() + "," + operandList[5].ToString() + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "Date()<ARGERR>";
        // Same padding as ToString, but each operand prints through ToStringWithEscapedTags.
        if (1 == operandList.Count) return "Date(" + operandList[0].ToStringWithEscapedTags() + ",1,0,0,0,0)";
        if (2 == operandList.Count) return "Date(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + ",0,0,0,0)";
        if (3 == operandList.Count) return "Date(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + "," + operandList[2].ToStringWithEscapedTags() + ",0,0,0)";
        if (4 == operandList.Count) return "Date(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + "," + operandList[2].ToStringWithEscapedTags() + "," + operandList[3].ToStringWithEscapedTags() + ",0,0)";
        if (5 == operandList.Count) return "Date(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + "," + operandList[2].ToStringWithEscapedTags() + "," + operandList[3].ToStringWithEscapedTags() + "," + operandList[4].ToStringWithEscapedTags() + ",0)";
        return "Date(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + "," + operandList[2].ToStringWithEscapedTags() + "," +
               operandList[3].ToStringWithEscapedTags() + "," + operandList[4].ToStringWithEscapedTags() + "," + operandList[5].ToStringWithEscapedTags() + ")";
    }
};
