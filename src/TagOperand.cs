/*
 * Represents one named tag inside a parsed expression. It reads the tag's value on demand from an
 * ITagValueService, looking the value up by the alias but using the plain name for error text,
 * formula text and parameters. Result turns the service's NaN, success flag and message into this
 * operand's ErrorMessage. FormatResult takes the text path instead when the service also
 * implements IStringTagValueService. BuildExpression registers one object-typed
 * ParameterExpression per name, and RequiredTags and RequiredEntities report that same name. Both
 * value paths throw CalcEngineException when no service was given.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

internal sealed class TagOperand : Operand
{
    /// <summary>
    /// The name is used for parameters, required-tag sets, messages and printing, while the alias
    /// is only ever sent to the value services.
    /// </summary>
    private readonly string variableName;
    private readonly string variableAlias;
    private readonly ITagValueService tagValueService;
    private readonly TextTransform formatter;

    /// <summary>
    /// Passes the name as its own alias. The default Double kind falls to the default branch below,
    /// so such an operand prints through IdentityTransform.
    /// </summary>
    public TagOperand(string name, ITagValueService tagValueService, TextTransform.FormatKind formatterType = TextTransform.FormatKind.Double) :
        this(name, name, tagValueService, formatterType)
    {
    }

    public TagOperand(string varName, string varAlias,
        ITagValueService tagValueService, TextTransform.FormatKind formatterType)
    {
        // A null or empty name throws ArgumentNullException, which reports "variableName" as the
        // parameter name.
        if (string.IsNullOrEmpty(varName))
            throw new ArgumentNullException("variableName", "变量名称不能为空。");

        this.variableName = varName;
        this.variableAlias = varAlias;
        // A null service is accepted here and only fails later, when Result or FormatResult is
        // read.
        this.tagValueService = tagValueService;
        this.OriginalExpression = varName;

        // The chosen formatter is used only by ToString. String gets NameFormatter, Integer gets
        // DefaultFormatter, and Double or any other kind gets IdentityTransform.
        switch (formatterType)
        {
            case TextTransform.FormatKind.String:
                formatter = new NameFormatter();
                break;
            case TextTransform.FormatKind.Integer:
                formatter = new DefaultFormatter();
                break;
            default:
                formatter = new IdentityTransform();
                break;
        }
        this.IsTag = true;
    }

    public string GetTagName() { return this.variableName; }

    public override double Result
    {
        get
        {
            if (null == this.tagValueService)
            {
                throw new CalcEngineException("变量访问数值服务为空。")
                {
                    WhatHappened = "变量为" + this.variableName,
                    WhatIsAffected = "无法访问变量数值",
                    WhatToDo = "请在构造运算器前设置IVariableValue"
                };
            }

            bool IsOperationSucceeded;
            string msg;

            double result = tagValueService.GetNumericValue(
                this.variableAlias, out IsOperationSucceeded, out msg);
            //em会将数值小于阀值的变量视为NaN 
            //但整个公式可能并不需要该小于阀值的变量，
            //因此该情况下不应该将NaN来表示整个运算非法

            if (double.IsNaN(result))
            {
                // A NaN that the service reports as successful but with no message falls through
                // to the final return. ErrorMessage is left as it was before this read.
                if (IsOperationSucceeded)
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        //使ErrorMessage中包含time error，该情况下会出现数据为NaN。
                        this.ErrorMessage = msg;
                        return result;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(msg))
                    {
                        // The service failed without a message, so a message naming the variable
                        // is generated and NaN is returned.
                        this.ErrorMessage = "由于变量“" + this.variableName + "”访问操作不成功，故无法返回变量数值。";
                        return result;
                    }
                    else
                    {
                        this.ErrorMessage = msg;
                        return result;
                    }
                }
            }
            else
            {
                // Any non-NaN value clears the previous error, even if the service reported the
                // access as unsuccessful.
                this.ErrorMessage = string.Empty;
            }
            return result;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterEntities)
    {
        // Returns null when the argument-count check fails, so callers must handle a missing
        // expression.
        if (!this.ClearErrorAndCheckArgCounts())
            return null;
        // Keyed by name, not alias, so every occurrence of the same tag shares one parameter. For
        // example, "x + x" yields a single parameter x.
        if (!parameterEntities.ContainsKey(this.variableName))
            parameterEntities[this.variableName] = Expression.Parameter(typeof(object), this.variableName);
        return parameterEntities[this.variableName];
    }

    public override HashSet<string> RequiredTags
    {
        // A new single-entry set is built on each read, so callers may change it freely.
        get { return new HashSet<string> { this.variableName }; }
    }
    public override HashSet<string> RequiredEntities
    {
        get { return new HashSet<string> { this.variableName }; }
    }

    internal override HashSet<Object> CollectObjects() { return emptyObjectset; }

    #region Operator Methods

    public static bool AreTagNamesEqual(TagOperand a, TagOperand b)
    {
        // Uses case-sensitive ordinal string equality on the names, so "X" and "x" are different
        // tags.
        return a.GetTagName().Equals(b.GetTagName());
    }
    public bool IsSameTagAs(TagOperand a)
    {
        return AreTagNamesEqual(this, a);
    }

    /// <summary>
    /// 格式化运算结果
    /// </summary>
    /// <param name="format">格式化字符串</param>
    public override string FormatResult(string format)
    {
        if (null == this.tagValueService)
        {
            throw new CalcEngineException("变量访问数值服务为空。")
            {
                WhatHappened = "变量为" + this.variableName,
                WhatIsAffected = "无法访问变量数值",
                WhatToDo = "请在构造运算器前设置IVariableValue"
            };
        }
        // The text path wins whenever it is available. {0} receives the text and {1} the
        // provider's message, which also replaces ErrorMessage and may be null.
        if (this.tagValueService is IStringTagValueService)
        {
            bool IsOperationSucceeded;
            string msg;
            string tempString = (this.tagValueService as IStringTagValueService).GetStringValue(
                this.variableAlias, out IsOperationSucceeded, out msg);
            this.ErrorMessage = msg;
            return string.Format(format, tempString, this.ErrorMessage);
        }

        double tempResult = this.Result;
        if (double.IsNaN(tempResult))
        {
            // A NaN value returns this fixed text and skips the format string entirely.
            return "数据无效";
        }
        // {0} is the numeric value and {1} is the message left by Result. For example, "{0:0.00}"
        // with 4 gives "4.00".
        return string.Format(format, tempResult, this.ErrorMessage);
    }

    public override string ToString()
    {
        // Only this path uses the formatter. The escaped form below wraps the raw name in angle
        // brackets, so "x" prints as "<x>".
        return this.formatter.Transform(variableName);
    }

    public override string ToStringWithEscapedTags()
    {
        return "<" + this.variableName + ">";
    }

    #endregion
}
