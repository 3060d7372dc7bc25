using System;
using System.Linq.Expressions;
using CalcEnginePlus.Utility;

sealed class TokenDescriptor
{
    public static int None = 0;
    public static int Low = 1;
    public static int Medium = 2;
    public static int High = 3;
    public static int Critical = 4;
    public static int Eight = 8;
    public static int Sixteen = 16;
    public static int ThirtyTwo = 32;

    public string Text;
    public int Level;
    public bool IsFlagged;

    public TokenDescriptor(string text)
    {
        Text = text;
        Level = None;
        IsFlagged = false;
    }

    public TokenDescriptor(string text, int level)
    {
        Text = text;
        Level = level;
        IsFlagged = false;
    }

    public TokenDescriptor(string text, int level, bool isFlagged)
    {
        Text = text;
        Level = level;
        IsFlagged = isFlagged;
    }

    public override string ToString()
    {
        return Text;
    }
}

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
        return Value + " @ " + Timestamp.ToISO8601NoTimezone();
    } // ToString

}
#endregion // Custom Data Stores
