/*
 * Holds the parser's fixed texts as internal string constants: lower-case function names, a
 * default format string, user-facing messages, progress log texts and keys for exception data. No
 * code runs here. Several texts are pieces that begin or end with a quote, colon or space so that
 * a name or number can be joined to them. As const fields, the values are copied into each use at
 * compile time, so a change takes effect only when the code that uses them is rebuilt.
 */
namespace CalcEnginePlus
{
    /// <summary>
    /// Named texts of the parser: function names, formats, messages, log texts and exception-data keys.
    /// </summary>
    internal static class Resources
    {
        #region function names, compared with the lower-case name of a call

        /// <summary>
        /// A new function name must be written in lower case here; a constant with an upper-case
        /// letter could never equal a lower-cased name.
        /// </summary>
        internal const string FunctionName_Sine = "sin";
        internal const string FunctionName_Asin = "asin";
        internal const string FunctionName_Cosine = "cos";
        internal const string FunctionName_ArcCosine = "acos";
        internal const string FunctionName_Tangent = "tan";
        internal const string FunctionName_Atan = "atan";
        internal const string FunctionName_MakeDate = "makedate";
        internal const string FunctionName_Date = "date";
        internal const string FunctionName_Now = "now";
        internal const string FunctionName_Year = "year";
        internal const string FunctionName_Month = "month";
        /// <summary>
        /// The constant name and its value differ: FunctionName_Hour holds "hourofday", not "hour",
        /// and FunctionName_Second holds "secondofday".
        /// </summary>
        internal const string FunctionName_Hour = "hourofday";
        internal const string FunctionName_Day = "day";
        internal const string FunctionName_Minute = "minute";
        internal const string FunctionName_Second = "secondofday";
        internal const string FunctionName_FutureValue = "futurevalue";
        internal const string FunctionName_NetPresentValue = "netpresentvalue";
        /// <summary>
        /// "minimum" and "min" are different strings, so each spelling needs its own comparison.
        /// </summary>
        internal const string FunctionName_Minimum = "minimum";
        internal const string FunctionName_Average = "average";
        internal const string FunctionName_Max = "max";
        internal const string FunctionName_Min = "min";
        internal const string FunctionName_Sum = "sum";
        internal const string FunctionName_Ceiling = "ceiling";
        internal const string FunctionName_Floor = "floor";
        internal const string FunctionName_Round = "round";
        internal const string FunctionName_Truncate = "truncate";
        internal const string FunctionName_Sinh = "sinh";
        internal const string FunctionName_HyperbolicCosine = "cosh";
        internal const string FunctionName_Tanh = "tanh";
        internal const string FunctionName_NaturalLog = "ln";
        internal const string FunctionName_LogBase = "log";
        /// <summary>
        /// "log" is a prefix of "log10", so only an exact comparison tells these two names apart.
        /// </summary>
        internal const string FunctionName_Log10 = "log10";
        internal const string FunctionName_Exponential = "exp";
        internal const string FunctionName_Power = "pow";
        internal const string FunctionName_SquareRoot = "sqrt";
        internal const string FunctionName_AbsoluteValue = "abs";
        internal const string FunctionName_If = "iif";
        internal const string FunctionName_Random = "random";

        #endregion

        /// <summary>
        /// With string.Format, "{0}" gives the text of the first argument unchanged; under the
        /// invariant culture 2.5 becomes "2.5".
        /// </summary>
        internal const string DefaultFormatString = "{0}";

        #region messages

        internal const string NullToken = "No tokens to parse an operand from";
        internal const string ParserExpectedValue = "The parser expected an operand but found no token";
        internal const string ParsingOrdersNotGiven = "The parser was given no tokens for an operand.";
        internal const string ParserExpectedSomething = "The parser expected an operand at the end of the expression.";
        internal const string ThisNodeAndChilds = "This node of the expression and its children cannot be calculated.";
        internal const string CheckExpressionAfterParsing = "Check the expression for a missing operand.";
        internal const string CalcEngine_NullTokenOperand = "A token of the expression is null";
        internal const string ParenthesisExpressionFail = "Closing parenthesis missing in the sub-expression";
        internal const string BracketOperandMissing = "Operand missing after '['";
        /// <summary>
        /// Starts with ": ", so it reads as a suffix after text placed before it.
        /// </summary>
        internal const string BracketNotClosed = ": closing ']' expected";
        /// <summary>
        /// These two are pieces. The first ends with an opening quote and the second starts with
        /// the closing one, so UnsupportRecursive + "Flow" + UnsupportRecursiveVariableId + "7"
        /// gives "Recursive tag reference is not supported: 'Flow' (id 7".
        /// </summary>
        internal const string CalcEngine_UnsupportRecursive = "Recursive tag reference is not supported: '";
        internal const string CalcEngine_UnsupportRecursiveVariableId = "' (id ";
        /// <summary>
        /// TokensArgIsNull, ArgsArgIsNull and ArgumentArgIsNull hold single words rather than
        /// sentences like the other entries.
        /// </summary>
        internal const string TokensArgIsNull = "tokens";
        internal const string MissingSubexpOpenParen = "Opening parenthesis of the arguments missing";
        internal const string ClosingParenthesisMissing = "Closing parenthesis missing";
        /// <summary>
        /// CalcEngine_MissingArgAfterCommaData in the log region holds the same text, but the two
        /// are separate constants, so editing one leaves the other unchanged.
        /// </summary>
        internal const string CalcEngine_MissingArgAfterComma = "Argument missing after a comma";
        internal const string CalcEngine_EmptyArgument = "Empty argument";
        internal const string CalcEngine_ArgsClosingParenthesisMissing = "Closing parenthesis of the arguments missing";
        internal const string ArgsArgIsNull = "args";
        internal const string ArgumentArgIsNull = "argument";
        internal const string CalcEngine_NoContextForChildren = "'children' needs the unique id of its parent tag";
        internal const string CalcEngine_NoTagnameForChildren = "'children' needs the name of its parent tag";
        internal const string CalcEngine_ChildrenNotResolved = "The child tags could not be found.";
        internal const string CalcEngine_ChildrenAffected = "The expression that aggregates the children cannot be calculated.";
        internal const string CalcEngine_ProvideContextId = "Parse the expression with the unique id of its tag.";
        internal const string CalcEngine_ProvideTagname = "Parse the expression with the name of its tag.";
        /// <summary>
        /// Ends with an opening quote, so a function name can be appended directly after it.
        /// </summary>
        internal const string CalcEngine_StartParseUnknownFunction = "Unknown function: '";
        internal const string CalcEngine_NotFoundLeftPara = "Opening parenthesis of the function missing";

        #endregion

        #region log texts

        internal const string CalcEngine_LogCollectSubExpression = "Collect sub-expression";
        internal const string CalcEngine_LogBuildSubExpression = "Build sub-expression";
        internal const string CalcEngine_LogParseNumber = "Parse number";
        internal const string CalcEngine_LogParseUnaryOperator = "Parse unary operator";
        internal const string CalcEngine_LogParseConstant = "Parse constant";
        internal const string CalcEngine_LogGetUniqueId = "Get unique id of '";
        internal const string CalcEngine_LogGetUniqueIdEnd = "'";
        internal const string CalcEngine_LogCreateReference = "Create reference to '";
        internal const string CalcEngine_LogGetSubExpression = "Get sub-expression of '";
        internal const string CalcEngine_LogCheckRecursion = "Check recursion";
        /// <summary>
        /// The second piece closes the first quote and opens another, so it belongs between two
        /// names: "Parse sub-expression 'x+1' of '" is followed by the second name.
        /// </summary>
        internal const string CalcEngine_LogParseSubExpression = "Parse sub-expression '";
        internal const string CalcEngine_LogParseSubExpressionOf = "' of '";
        internal const string CalcEngine_LogReferenceCalculatedTag = "Reference calculated tag '";
        internal const string CalcEngine_LogReferenceCalculatedTagEnd = "'";
        /// <summary>
        /// Joined with its End constant around a name, LogParseFunction + "sum" +
        /// LogParseFunctionEnd gives "Parse function 'sum'".
        /// </summary>
        internal const string CalcEngine_LogParseFunction = "Parse function '";
        internal const string CalcEngine_LogParseFunctionEnd = "'";
        internal const string CalcEngine_LogReadTag = "Read tag '";
        /// <summary>
        /// Both begin with a closing quote, so they follow text that was opened with a quote before
        /// it.
        /// </summary>
        internal const string CalcEngine_LastArgumentSuffix = "' (last argument)";
        internal const string CalcEngine_ArgumentSuffix = "' (argument)";
        internal const string CalcEngine_MissingArgAfterCommaData = "Argument missing after a comma";
        internal const string CalcEngine_ReadSubArgs = "Read argument";
        internal const string CalcEngine_ArgsNotTerminated = "Arguments not terminated";
        internal const string CalcEngine_LogGetChildTagEntities = "Get child tag entities";
        internal const string CalcEngine_LogEnumerateChildren = "Enumerate children";
        internal const string CalcEngine_LogChildTag = "Child tag ";
        internal const string CalcEngine_LogGetChildTagnames = "Get child tag names";
        internal const string CalcEngine_LogChildTagname = "Child tag name ";
        internal const string CalcEngine_LogParseChildTagname = "Parse child tag ";
        internal const string CalcEngine_LogParseArgument = "Parse argument '";
        internal const string CalcEngine_LogArgumentParsed = "Argument parsed";
        internal const string CalcEngine_LogFindFunction = "Find function '";
        /// <summary>
        /// These wrap a count: with "5" between them the text is "Parse arguments from 5 tokens".
        /// </summary>
        internal const string CalcEngine_LogParseArguments = "Parse arguments from ";
        internal const string CalcEngine_LogParseArgumentsEnd = " tokens";
        /// <summary>
        /// Ends with ": " so a value can follow, as in "Arguments read: 3".
        /// </summary>
        internal const string CalcEngine_LogArgumentsRead = "Arguments read: ";
        internal const string CalcEngine_ArgumentOfFunctionFailed = "An argument of the function failed";
        internal const string CalcEngine_LogAppendArguments = "Append the arguments of '";
        internal const string CalcEngine_LogAppendArgumentsEnd = "'";

        #endregion

        #region exception-data keys

        /// <summary>
        /// Each key ends in a colon; appending a name gives text such as "parser.function:sum".
        /// </summary>
        internal const string CalcEngine_ParseOperandData = "parser.operand:";
        internal const string CalcEngine_OriginalData = "parser.arguments:";
        internal const string CalcEngine_ParseArgumentData = "parser.argument:";
        internal const string CalcEngine_ParseFunctionData = "parser.function:";

        #endregion
    }
}
