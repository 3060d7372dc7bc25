using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using CalcEnginePlus;

/// <summary>
/// Average of all its arguments; arguments that cannot be calculated are reported as errors.
/// </summary>
internal sealed class AverageOperator : Operator
{
    public AverageOperator()
    {
        minArgs = 1L;
        maxArgs = 1000L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double sum = 0d;
            int count = 0;
            string separator = string.Empty;
            for (int i = 0; i < operandList.Count; i++)
            {
                double value = operandList[i].Result;
                if (double.IsNaN(value))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[i].ErrorMessage;
                    separator = ResourceStrings.io(1745994170);
                }
                else
                {
                    sum += value;
                    count++;
                }
            }

            if (HasError)
                return double.NaN;

            return sum / count;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994161);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994068) + operandList[0] + ResourceStrings.io(1745993972);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745994068));
        string separator = string.Empty;
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i]);
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994161);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994068) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745994068));
        string separator = string.Empty;
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i].ToStringWithEscapedTags());
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }
}

/// <summary>
/// Logical or of two arguments.
/// </summary>
internal sealed class LogicalOrOperator : Operator
{
    public LogicalOrOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        precedence = 4;
        IsBooleanOperator = true;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double left = operandList[0].Result;
            double right = operandList[1].Result;
            string separator;
            if (double.IsNaN(left) || double.IsNaN(right))
            {
                separator = string.Empty;
                if (double.IsNaN(left))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(right))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            double leftValue = Math.Round(left);
            double rightValue = Math.Round(right);
            if (leftValue != 0)
                return 1d;
            if (leftValue == 0 && rightValue == 0)
                return 0d;
            return 1d;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        Operand left = operandList[0];
        Operand right = operandList[1];
        if (left is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + left + ResourceStrings.io(1745993740));
        if (right is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + right + ResourceStrings.io(1745993740));

        Expression leftExpression = left.BuildExpression(parameters);
        Expression rightExpression = right.BuildExpression(parameters);
        AlignParameters(ref leftExpression, ref rightExpression);
        if (leftExpression.Type == typeof(double))
            leftExpression = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, leftExpression), Expression.Constant(0d));
        if (rightExpression.Type == typeof(double))
            rightExpression = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, rightExpression), Expression.Constant(0d));
        return Expression.OrElse(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994639);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToString() + ResourceStrings.io(1745994584);

        return ResourceStrings.io(1745994221) + operandList[0].ToString() + ResourceStrings.io(1745994564) + operandList[1].ToString() + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994639);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994584);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994564) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}

/// <summary>
/// Division of the first argument by the second.
/// </summary>
internal sealed class DivideOperator : Operator
{
    public DivideOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        precedence = 13;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double dividend = operandList[0].Result;
            double divisor = operandList[1].Result;
            if (double.IsNaN(dividend) || double.IsNaN(divisor))
            {
                string separator = string.Empty;
                if (double.IsNaN(dividend))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(divisor))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            if (0d == divisor)
            {
                ErrorMessage = ResourceStrings.io(1745995436);
                return double.NaN;
            }

            return dividend / divisor;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        Operand left = operandList[0];
        Operand right = operandList[1];
        if (left is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + left + ResourceStrings.io(1745993740));
        if (right is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + right + ResourceStrings.io(1745993740));

        Expression leftExpression = left.BuildExpression(parameters);
        Expression rightExpression = right.BuildExpression(parameters);
        AlignParameters(ref leftExpression, ref rightExpression);
        return Expression.Divide(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995351);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995361);

        return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995278) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995351);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995361);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995278) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}

/// <summary>
/// Greater-than-or-equal comparison of two arguments.
/// </summary>
internal sealed class GreaterOrEqualOperator : Operator
{
    public GreaterOrEqualOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        precedence = 10;
        IsBooleanOperator = true;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double left = operandList[0].Result;
            double right = operandList[1].Result;
            if (double.IsNaN(left) || double.IsNaN(right))
            {
                string separator = string.Empty;
                if (double.IsNaN(left))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(right))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            return left >= right ? 1d : 0d;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        Operand left = operandList[0];
        Operand right = operandList[1];
        if (left is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + left + ResourceStrings.io(1745993740));
        if (right is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + right + ResourceStrings.io(1745993740));

        Expression leftExpression = left.BuildExpression(parameters);
        Expression rightExpression = right.BuildExpression(parameters);
        AlignParameters(ref leftExpression, ref rightExpression);
        return Expression.GreaterThanOrEqual(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995943);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995888);

        return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995804) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995943);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995888);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995804) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}

/// <summary>
/// Base-10 logarithm of its argument.
/// </summary>
internal sealed class Log10Operator : Operator
{
    public Log10Operator()
    {
        minArgs = 1L;
        maxArgs = 1L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            return Math.Log10(value);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996418);

        return ResourceStrings.io(1745996450) + operandList[0] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996418);

        return ResourceStrings.io(1745996450) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}

/// <summary>
/// Net present value: the first argument is the rate, the others are the cash flows of the periods.
/// </summary>
internal sealed class NetPresentValueOperator : Operator
{
    public NetPresentValueOperator()
    {
        minArgs = 2L;
        maxArgs = 1000L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double rate = operandList[0].Result;
            if (double.IsNaN(rate))
                ErrorMessage += operandList[0].ErrorMessage;
            double discountBase = 1d + rate;
            double presentValue = 0d;
            for (int period = 1; period < operandList.Count; period++)
            {
                double cashFlow = operandList[period].Result;
                if (double.IsNaN(cashFlow))
                    ErrorMessage += operandList[period].ErrorMessage;
                presentValue += cashFlow / Math.Pow(discountBase, period);
            }
            return presentValue;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996564);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745997020) + operandList[0] + ResourceStrings.io(1745997001);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745997020));
        string separator = string.Empty;
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i]);
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996564);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745997020) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745997001);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745997020));
        string separator = string.Empty;
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i].ToStringWithEscapedTags());
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }
}

/// <summary>
/// Operand that stands for another entity known to the parser by its id.
/// </summary>
internal sealed class EntityReference : Operand
{
    private readonly Parser parser;
    private readonly TextTransform formatter;

    public EntityReference(object entityId, string entityName, Parser parser, TextTransform.FormatKind formatKind)
    {
        if (entityId is string)
            EntityId = (entityId as string).ToUpper();
        else
            EntityId = entityId;

        EntityName = entityName;
        this.parser = parser;

        switch (formatKind)
        {
            case TextTransform.FormatKind.Name:
                formatter = new NameFormatter();
                break;
            case TextTransform.FormatKind.Default:
                formatter = new DefaultFormatter();
                break;
            default:
                formatter = new IdentityTransform();
                break;
        }
    }

    public override HashSet<string> RequiredTags
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateUnresolvedException(ResourceStrings.io(1746000151));
            return target.RequiredTags;
        }
    }

    public override HashSet<string> RequiredEntities
    {
        get { return new HashSet<string> { EntityName }; }
    }

    public Operand ResolveTarget()
    {
        return parser.LookupOperand(EntityId);
    }

    public override HashSet<T> OperandsOfType<T>()
    {
        Operand target = ResolveTarget();
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000151));
        return target.OperandsOfType<T>();
    }

    public override T As<T>()
    {
        Type requestedType = typeof(T);
        Operand target = ResolveTarget();
        if (requestedType.IsInstanceOfType(target))
            return target as T;
        return default(T);
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        Operand target = parser.LookupOperand(EntityId);
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000151));
        return target.BuildExpression(parameters);
    }

    internal override HashSet<object> CollectObjects()
    {
        Operand target = ResolveTarget();
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000439));

        HashSet<object> objects = new HashSet<object> { EntityId };
        objects.UnionWith(target.CollectObjects());
        return objects;
    }

    public override double Result
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateMissingTargetException();

            double value = target.Result;
            ErrorMessage = target.ErrorMessage;
            return value;
        }
    }

    public override bool IsBooleanOperator
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateMissingTargetException();
            return target.IsBooleanOperator;
        }
        protected set
        {
            base.IsBooleanOperator = value;
        }
    }

    public override string ToString()
    {
        return formatter.Transform(EntityName);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }

    private CalcEngineException CreateUnresolvedException(string message)
    {
        return new CalcEngineException(message)
        {
            WhatHappened = ResourceStrings.io(1746000181) + EntityId + ResourceStrings.io(1746000165),
            WhatIsAffected = ResourceStrings.io(1746000614) + EntityId + ResourceStrings.io(1746000516),
            WhatToDo = ResourceStrings.io(1746000551)
        };
    }

    private CalcEngineException CreateMissingTargetException()
    {
        return new CalcEngineException(ResourceStrings.io(1746000848) + EntityId + ResourceStrings.io(1746000844))
        {
            WhatHappened = ResourceStrings.io(1746000866) + EntityId + ResourceStrings.io(1746000774),
            WhatIsAffected = ResourceStrings.io(1746000181) + EntityId + ResourceStrings.io(1746000721),
            WhatToDo = ResourceStrings.io(1746000660)
        };
    }
}

/// <summary>
/// Rounds its first argument, optionally to the number of decimals given by the second.
/// </summary>
internal sealed class RoundOperator : Operator
{
    public RoundOperator()
    {
        minArgs = 1L;
        maxArgs = 2L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            if (operandList.Count == 1)
                return Math.Round(value);

            double decimals = operandList[1].Result;
            if (double.IsNaN(decimals))
            {
                ErrorMessage += operandList[1].ErrorMessage;
                return double.NaN;
            }

            try
            {
                return Math.Round(value, (int)decimals);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                ErrorMessage = ex.Message;
                return double.NaN;
            }
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746004047);

        if (1 == operandList.Count)
            return ResourceStrings.io(1746004079) + operandList[0] + ResourceStrings.io(1745993972);

        return ResourceStrings.io(1746004079) + operandList[0] + ResourceStrings.io(1745994049) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746004047);

        if (1 == operandList.Count)
            return ResourceStrings.io(1746004079) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);

        return ResourceStrings.io(1746004079) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994049) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}

/// <summary>
/// Writes the amount given by its first argument in words, with the hundredths as a fraction part.
/// </summary>
internal sealed class NumberToWordsOperator : Operator
{
    private string prefix = ResourceStrings.io(1746005140);
    private string wholePrefix = string.Empty;
    private string wholeSuffix = string.Empty;
    private string separator = string.Empty;
    private string fractionPrefix = ResourceStrings.io(1746005175);
    private string fractionSuffix = ResourceStrings.io(1746005155);
    private string suffix = string.Empty;
    private Dictionary<long, string> words = new Dictionary<long, string>();

    public NumberToWordsOperator()
    {
        minArgs = 1L;
        maxArgs = 8L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            return 0d;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746005086);

        return FormatInWords(operandList[0]);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }

    public override string FormatResult()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746005086);

        return FormatInWords(operandList[0]);
    }

    private string FormatInWords(Operand operand)
    {
        string text;
        double value = operand.Result;
        if (double.IsNaN(value))
            return operand.ErrorMessage;

        words.Clear();
        words.Add(0L, string.Empty);
        words.Add(1L, ResourceStrings.io(1746005119));
        words.Add(2L, ResourceStrings.io(1746005109));
        words.Add(3L, ResourceStrings.io(1746005091));
        words.Add(4L, ResourceStrings.io(1746005023));
        words.Add(5L, ResourceStrings.io(1746005012));
        words.Add(6L, ResourceStrings.io(1746004993));
        words.Add(7L, ResourceStrings.io(1746005055));
        words.Add(8L, ResourceStrings.io(1746005035));
        words.Add(9L, ResourceStrings.io(1746005031));
        words.Add(10L, ResourceStrings.io(1746005468));
        words.Add(11L, ResourceStrings.io(1746005450));
        words.Add(12L, ResourceStrings.io(1746005445));
        words.Add(13L, ResourceStrings.io(1746005488));
        words.Add(14L, ResourceStrings.io(1746005473));
        words.Add(15L, ResourceStrings.io(1746005394));
        words.Add(16L, ResourceStrings.io(1746005388));
        words.Add(17L, ResourceStrings.io(1746005438));
        words.Add(18L, ResourceStrings.io(1746005422));
        words.Add(19L, ResourceStrings.io(1746005343));
        words.Add(20L, ResourceStrings.io(1746005320));
        words.Add(30L, ResourceStrings.io(1746005371));
        words.Add(40L, ResourceStrings.io(1746005366));
        words.Add(50L, ResourceStrings.io(1746005346));
        words.Add(60L, ResourceStrings.io(1746005278));
        words.Add(70L, ResourceStrings.io(1746005258));
        words.Add(80L, ResourceStrings.io(1746005252));
        words.Add(90L, ResourceStrings.io(1746005303));
        words.Add(100L, ResourceStrings.io(1746005282));
        words.Add(1000L, ResourceStrings.io(1746005724));
        words.Add(1000000L, ResourceStrings.io(1746005709));

        text = prefix;
        if (value < 0d)
        {
            value *= -1d;
            text += ResourceStrings.io(1746005759);
        }

        long whole = (long)Math.Floor(value);
        long hundredths = (long)Math.Round(value * 100d - whole * 100L);
        string wholeWords = ConvertNumber(whole);
        string fractionWords = ConvertNumber(hundredths);

        if (!wholeWords.Trim().Equals(string.Empty))
        {
            text += wholePrefix;
            text += wholeWords;
            text += wholeSuffix;
        }

        text += separator;

        if (!fractionWords.Trim().Equals(string.Empty))
        {
            text += fractionPrefix;
            text += fractionWords;
            text += fractionSuffix;
        }

        text += suffix;
        return text;
    }

    private string ConvertNumber(long number)
    {
        string text;
        long belowHundred = number % 100L;
        long belowThousand = number % 1000L;
        long belowHundredThousand = number % 100000L;
        long belowMillion = number % 1000000L;

        text = ConvertBelowHundred(number);

        long hundreds = (number - belowHundred) % 1000L / 100L;
        if (hundreds > 0L)
            text = words[hundreds] + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;

        long thousands = (belowMillion - belowMillion % 1000L) / 1000L;
        if (thousands > 0L)
        {
            if (belowThousand < 100L)
                text = ConvertBelowHundred(thousands) + ResourceStrings.io(1746005738) + words[1000L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(thousands) + ResourceStrings.io(1746005738) + words[1000L] + ResourceStrings.io(1745993837) + text;
        }

        long hundredThousands = (belowMillion - belowMillion % 100000L) / 100000L;
        if (hundredThousands > 0L)
        {
            if (belowHundredThousand > 1000L)
                text = ConvertBelowHundred(hundredThousands) + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(hundredThousands) + ResourceStrings.io(1746005738) + words[100L] + text;
        }

        long millions = (number - number % 1000000L) / 1000000L;
        if (millions > 0L)
        {
            if (belowMillion < 100L)
                text = ConvertBelowHundred(millions) + ResourceStrings.io(1746005738) + words[1000000L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(millions) + ResourceStrings.io(1746005738) + words[1000000L] + ResourceStrings.io(1745993837) + text;
        }

        long hundredMillions = (number - number % 100000000L) / 100000000L;
        if (hundredMillions > 0L)
            text = ConvertBelowHundred(hundredMillions) + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;

        return text;
    }

    private string ConvertBelowHundred(long number)
    {
        long rest = number % 100L;
        if (rest < 20L)
            return words[rest];

        long tens = rest - rest % 10L;
        long units = rest % 10L;
        return words[tens] + ResourceStrings.io(1746005738) + words[units];
    }
}

/// <summary>
/// Loads the custom functions from an add-on assembly next to the executing assembly.
/// </summary>
internal sealed class CustomFunctionLoader
{
    private Assembly functionAssembly;
    private Dictionary<string, Type> functionTypes;
    private List<string> singleArgOpaqueNames;
    private List<string> multiArgOpaqueNames;
    private string fileName = string.Empty;
    private string loadError = string.Empty;

    internal CustomFunctionLoader()
    {
    }

    internal string GetFileName()
    {
        EnsureLoaded();
        return fileName;
    }

    internal void SetFileName(string name)
    {
        LoadFunctions(name);
    }

    private void LoadFunctions(string name)
    {
        fileName = name;
        loadError = string.Empty;
        singleArgOpaqueNames = new List<string>();
        multiArgOpaqueNames = new List<string>();
        if (string.IsNullOrEmpty(name))
            return;

        string path;
        try
        {
            path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName(false).CodeBase)
                       .Replace(ResourceStrings.io(1746006501), string.Empty)
                       .Replace('/', '\\')
                   + ResourceStrings.io(1746006416) + fileName;
            if (!File.Exists(path) && name == ResourceStrings.io(1746006408))
                return;

            functionAssembly = Assembly.LoadFrom(path);
        }
        catch (Exception ex)
        {
            functionAssembly = null;
            loadError = ex.Message;
            return;
        }

        functionTypes = new Dictionary<string, Type>();
        Type[] types = functionAssembly.GetTypes();
        Type baseType = typeof(CustomFunction);
        foreach (Type type in types)
        {
            if (type.IsSubclassOf(baseType) && !type.IsAbstract)
            {
                functionTypes[type.Name.ToLower()] = type;
                CustomFunction function = Activator.CreateInstance(type) as CustomFunction;
                if (function.TreatArgsAsOpaqueStrings)
                {
                    if (function.MaxArgs <= 1L)
                        singleArgOpaqueNames.Add(type.Name.ToLower());
                    else
                        multiArgOpaqueNames.Add(type.Name.ToLower());
                }
            }
        }
    }

    internal bool HasLoadError()
    {
        return loadError != string.Empty;
    }

    internal string GetLoadError()
    {
        return loadError;
    }

    internal List<string> GetSingleArgOpaqueNames()
    {
        EnsureLoaded();
        return singleArgOpaqueNames;
    }

    internal List<string> GetMultiArgOpaqueNames()
    {
        EnsureLoaded();
        return multiArgOpaqueNames;
    }

    internal CustomFunction FindFunction(string name)
    {
        EnsureLoaded();
        if (functionTypes == null)
            return null;

        string key = name.ToLower();
        if (functionTypes.ContainsKey(key))
            return Activator.CreateInstance(functionTypes[key]) as CustomFunction;

        return null;
    }

    private void EnsureLoaded()
    {
        if (string.IsNullOrEmpty(fileName))
            LoadFunctions(ResourceStrings.io(1746006408));
    }
}

/// <summary>
/// Operand that only carries an error message.
/// </summary>
internal sealed class ErrorOperand : Operand
{
    public ErrorOperand(string message) : base(message)
    {
    }

    public ErrorOperand(string source, string message)
    {
        if (string.IsNullOrEmpty(source))
        {
            ErrorMessage = message;
            return;
        }

        ErrorMessage = ResourceStrings.io(1745994105) + source + ResourceStrings.io(1745994097) + message;
    }

    public override double Result
    {
        get { return double.NaN; }
    }

    public override HashSet<string> RequiredTags
    {
        get { return emptyHashset; }
    }

    public override HashSet<string> RequiredEntities
    {
        get { return emptyHashset; }
    }

    internal override HashSet<object> CollectObjects()
    {
        return emptyObjectset;
    }

    public override string ToString()
    {
        return ResourceStrings.io(1745994011) + ErrorMessage + ResourceStrings.io(1745994003);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }
}

/// <summary>
/// Cosine of its argument.
/// </summary>
internal sealed class CosineOperator : Operator
{
    public CosineOperator()
    {
        minArgs = 1L;
        maxArgs = 1L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            return Math.Cos(value);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994611);

        return ResourceStrings.io(1745994525) + operandList[0] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994611);

        return ResourceStrings.io(1745994525) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
