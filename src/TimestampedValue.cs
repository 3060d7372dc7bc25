/*
 * Pairs a DateTime with a nullable double, as one sample of a time series. ToString renders the
 * value, " @ ", and then the timestamp through ToISO8601NoTimezone.
 */
using System;
using CalcEnginePlus.Utility;

#region Custom Data strores
/// <summary>
///  Nullable time value store.  Used when timeseries are passed as vectors
/// </summary>
sealed class TimestampedValue : CalcEnginePlus.VectorOperators.ITimestampedValue
{
    private DateTime timestamp;
    private double? value;

    public TimestampedValue(DateTime inputTimestamp, double? inputValue)
    {
        Timestamp = inputTimestamp;
        Value = inputValue;
        return;
    }

    public DateTime Timestamp
    {
        get
        {
            return (timestamp);
        }
        set
        {
            timestamp = value;
        }
    } // Timestamp property

    public double? Value
    {
        get
        {
            return (this.value);
        }
        set
        {
            this.value = value;
        }
    } // Value property

    public override string ToString()
    {
        // A null Value concatenates as an empty string, so the text then starts with " @ ".
        return Value + " @ " + Timestamp.ToISO8601NoTimezone();
    } // ToString

}
#endregion // Custom Data Stores
