/*
 * Turns a queue of string tokens into operand trees by taking tokens from the front, one operand
 * at a time. ParseOperand decides what the next token starts: a parenthesised sub-expression, a
 * number, a direct or bracketed tag, a function call, a constant, a tag whose own expression is
 * parsed recursively, a quoted string or a plain tag. For function calls, ParseFunctionCall picks
 * the operator and ParseArguments cuts the tokens at depth-1 commas. ParseAndAddArgToArgs then
 * turns each argument into operands. All nested building, references, services and the function
 * registry come from the owning Parser. Each step that can throw stores its last stage in the
 * exception's Data before rethrowing.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using CalcEnginePlus;

#endregion

/// <summary>
/// Turns tokenized expressions into operands for the Parser: sub-expressions, numbers, constants,
/// unary operators, tags, strings, function calls and function arguments.
/// </summary>
internal sealed class ExpressionParser
{
    /// <summary>
    /// The owning parser supplies the format provider, helper services, function registry and the
    /// tree-building and reference methods called below. It is fixed at construction.
    /// </summary>
    private readonly Parser parser;

    #region childs and helpers for Parser
    public ExpressionParser(Parser calc)
    {
        this.parser = calc;
    }

    /// <summary>
    /// Consumes at least one token and returns the operand it starts. The checks run in a fixed
    /// order: a token that parses as a number is never looked up as a tag, and one followed by an
    /// opening parenthesis is tried as a function before the constants. Most malformed input comes
    /// back as an ErrorOperand. A null or empty queue throws instead.
    /// </summary>
    internal Operand ParseOperand(Queue<string> tokens, string definedTagname, object contextId, string tagname, object ownerUniqueTagId, HashSet<object> tagsOfParentExpressions)
    {
        if (tokens == null)
        {
            throw new CalcEngineException(Resources.NullToken)
            {
                WhatHappened = Resources.ParsingOrdersNotGiven,
                WhatIsAffected = Resources.ThisNodeAndChilds,
                WhatToDo = Resources.CheckExpressionAfterParsing
            };
        }
        else if (tokens.Count == 0)
        {
            throw new CalcEngineException(Resources.ParserExpectedValue)
            {
                WhatHappened = Resources.ParserExpectedSomething,
                WhatIsAffected = Resources.ThisNodeAndChilds,
                WhatToDo = Resources.CheckExpressionAfterParsing
            };
        }

        // A null token cannot be parsed, so return an error operand.
        string currentToken = tokens.Dequeue();
        // A null entry is reported as an error operand rather than thrown; the token has already
        // been consumed.
        if (currentToken == null)
        {
            return new ErrorOperand(Resources.CalcEngine_NullTokenOperand);
        }

        // Holds the stage reached so far. The catch block attaches it to any exception, so its
        // last assignment shows which step failed.
        string logmessagedata = string.Empty;

        try
        {
            // A subexpression. This allows the creation of subexpressions by nesting all or part of an expression. 
            // For instance, 5 * (2 + 3) or (4 < 5) are a subexpression.
            if (Helper.ParenthesisOpenedToken == currentToken)
            {
                logmessagedata = Resources.CalcEngine_LogCollectSubExpression;
                // The opening parenthesis is already consumed, so only the inner tokens are
                // collected. Everything after the matching closing parenthesis stays in the queue
                // for the caller.
                Queue<string> subExpression1 = this.CollectSubExpression(tokens);
                if (subExpression1 == null)
                {
                    return new ErrorOperand(Resources.ParenthesisExpressionFail);
                }

                logmessagedata = Resources.CalcEngine_LogBuildSubExpression;
                // The inner tokens become their own tree, built with the same set of parent tags,
                // so the recursion check below still applies inside parentheses.
                return this.parser.BuildOperandTree(tagsOfParentExpressions, null, null, tagname, ownerUniqueTagId, subExpression1, null);
            }

            logmessagedata = Resources.CalcEngine_LogParseNumber;

            // A number. Parse a double from the string, or fail gracefully if it can't be done 
            // because the string does not look like a double.
            double number;
            // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding white
            // space, and AllowThousands adds group separators, all read with the parser's format
            // provider. For example "-1.5e3" gives -1500, and under a culture whose group
            // separator is a comma "1,000" gives 1000.
            if (double.TryParse(currentToken, NumberStyles.Float | NumberStyles.AllowThousands, this.parser.FormatProvider, out number))
            {
                return new NumberOperand(number);
            }

            // Detect unary operator. If found, read the next operand and return the result
            TextTransform.FormatKind unaryOperatorType = TextTransform.FormatKind.None;
            logmessagedata = Resources.CalcEngine_LogParseUnaryOperator;
            // The direct-tag marker is matched case-insensitively and needs three more tokens: the
            // first is dropped, the second becomes the tag name and the third is dropped. The
            // RealUnaryPlus kind then keeps the name away from the constant, reference and
            // sub-expression lookups below. Only the quoted-string check and a plain tag operand
            // remain.
            if (currentToken.ToLower() == Helper.DirectTagToken)
            {
                tokens.Dequeue();

                // Read the *
                currentToken = tokens.Dequeue();

                // Skip next operator; we have a mock unary operator
                tokens.Dequeue();

                unaryOperatorType = TextTransform.FormatKind.RealUnaryPlus;
            }
            else if (currentToken == Helper.BracketOpenedToken)
            {
                // A bracketed name needs the name and the closing bracket after the opening one.
                // Opening bracket, X, closing bracket yields token X with the Neg kind. Opening
                // bracket and X with nothing after fails as unclosed. The Neg kind skips the
                // constant switch, so a bracketed constant name is treated as a tag.
                if (tokens.Count < 1)
                {
                    return new ErrorOperand(Resources.BracketOperandMissing);
                }

                // Read next operand/expression token
                currentToken = tokens.Dequeue();

                // Is there an operand in the readed expression? We have an unary operator
                if (tokens.Count < 1)
                {
                    return new ErrorOperand(tagname, Helper.BracketOpenedToken + currentToken + Resources.BracketNotClosed);
                }

                // Skip next operator; we have an unary operator
                if (tokens.Dequeue() != Helper.BracketClosedToken)
                {
                    return new ErrorOperand(tagname, Helper.BracketOpenedToken + currentToken + Resources.BracketNotClosed);
                }

                unaryOperatorType = TextTransform.FormatKind.Neg;
            }
            else if (tokens.Count > 0 && tokens.Peek() == Helper.ParenthesisOpenedToken)
            {
                // Unhandeled operator? May be a special operator not all operators can handle!
                logmessagedata = Resources.CalcEngine_LogParseFunction + currentToken + Resources.CalcEngine_LogParseFunctionEnd;
                // A token followed by an opening parenthesis is treated as a function name. A null
                // result falls through to the constant and tag checks.
                Operand operandOperator = this.ParseFunctionCall(currentToken, tokens, tagname, ownerUniqueTagId, tagsOfParentExpressions);
                if (operandOperator != null)
                {
                    return operandOperator;
                }
            }

            // An operator which represents a constant
            if (unaryOperatorType == TextTransform.FormatKind.None)
            {
                logmessagedata = Resources.CalcEngine_LogParseConstant;
                // Constant names are matched in upper case, so they are case-insensitive. The true
                // and false constants become 1 and 0, and tokens carrying a unary kind never reach
                // this switch.
                switch (currentToken.ToUpper())
                {
                    case Helper.ConstantEToken:
                        return new NumberOperand(Math.E);
                    case Helper.ConstantPIToken:
                        return new NumberOperand(Math.PI);
                    case Helper.ConstantTrueToken:
                        return new NumberOperand(1d);
                    case Helper.ConstantFalseToken:
                        return new NumberOperand(0d);
                    case Helper.ConstantOneToken:
                        return new NumberOperand(1d);
                    case Helper.ConstantTwoToken:
                        return new NumberOperand(2d);
                    default:
                        break;
                }
            }

            // A Tag just get the Value of it
            // A pure tag
            object variableKey = currentToken.ToUpper();
            // The lookup key defaults to the upper-cased token. With a contextual service it
            // becomes the unique ID that the service returns for this context and name, which may
            // be null.
            if (this.parser.ContextualSubExpressionService != null)
            {
                // Try to get a unique ID if there's a ContextualSubExpresionService
                logmessagedata = Resources.CalcEngine_LogGetUniqueId + currentToken + Resources.CalcEngine_LogGetUniqueIdEnd;
                variableKey = this.parser.ContextualSubExpressionService.GetUniqueIdFromTagname(contextId, currentToken);
            }

            // Direct tags skip this whole block, so they are never resolved to an existing
            // reference or to a sub-expression.
            if (unaryOperatorType != TextTransform.FormatKind.RealUnaryPlus)
            {
                logmessagedata = Resources.CalcEngine_LogCreateReference + variableKey + Helper.QuoteToken;
                // An existing reference for the key is used first. Only when there is none is the
                // tag's own expression looked up and parsed.
                Operand tagValueOperand = this.parser.CreateReference(variableKey, currentToken, unaryOperatorType);
                if (tagValueOperand != null)
                {
                    return tagValueOperand;
                }

                // If not get it from our subs
                string subExpression = null;
                // The contextual service is asked only when it produced a non-null key. Otherwise
                // the plain sub-expression helper, if present, is asked by token name.
                if ((this.parser.ContextualSubExpressionService != null) && (variableKey != null))
                {
                    subExpression = this.parser.ContextualSubExpressionService.GetSubExpression(variableKey, currentToken);
                }
                else if (this.parser.SubExpressionHelper != null)
                {
                    logmessagedata = Resources.CalcEngine_LogGetSubExpression + currentToken + Helper.QuoteToken;
                    subExpression = this.parser.SubExpressionHelper.GetSubExpression(currentToken);
                }

                if (subExpression != null)
                {
                    logmessagedata = Resources.CalcEngine_LogCheckRecursion;
                    // A key already in the set passed down by the callers is reported as
                    // unsupported recursion instead of being parsed again.
                    if ((tagsOfParentExpressions != null) && (tagsOfParentExpressions.Contains(variableKey)))
                    {
                        return new ErrorOperand(Resources.CalcEngine_UnsupportRecursive + currentToken + Resources.CalcEngine_UnsupportRecursiveVariableId + variableKey + Helper.ParenthesisClosedToken);
                    }

                    logmessagedata = Resources.CalcEngine_LogParseSubExpression + subExpression + Resources.CalcEngine_LogParseSubExpressionOf + currentToken + Helper.QuoteToken;

                    // Create an operand from the matching expression string
                    Operand subExpressionOperand = this.parser.ParseTagged(tagsOfParentExpressions, currentToken, variableKey, subExpression);
                    // If the tag's expression fails to parse, that error operand is returned
                    // instead of a reference. Otherwise the reference lookup is repeated for the
                    // key and its result is returned directly.
                    if (subExpressionOperand.HasError)
                    {
                        return subExpressionOperand;
                    }

                    logmessagedata = Resources.CalcEngine_LogReferenceCalculatedTag + currentToken + Resources.CalcEngine_LogReferenceCalculatedTagEnd;
                    return this.parser.CreateReference(variableKey, currentToken, unaryOperatorType);
                }
            }

            // A quoted string
            if (currentToken.StartsWith(Helper.QuoteToken) && currentToken.EndsWith(Helper.QuoteToken))
            {
                // Every leading and trailing single-quote character is trimmed, and the text is
                // wrapped in a NumberOperand through its string constructor. This check only runs
                // after the reference and sub-expression lookups found nothing.
                return new NumberOperand(currentToken.Trim('\''));
            }

            logmessagedata = Resources.CalcEngine_LogReadTag + currentToken + Helper.QuoteToken;

            // It should be an registry tag, because no string, constant, subexpr or unary operator seems.
            if (this.parser.ContextualSubExpressionService != null && variableKey != null)
            {
                // A token that matched nothing else becomes a tag operand. The unique-key form is
                // chosen only when the contextual service exists and gave a non-null key.
                return new TagOperand(currentToken, variableKey.ToString(), this.parser.CalcEngineHelper, unaryOperatorType);
            }
            else
            {
                return new TagOperand(currentToken, this.parser.CalcEngineHelper, unaryOperatorType);
            }
        }
        catch (Exception ex)
        {
            // The bare throw keeps the original stack trace. A nested ParseOperand writes the same
            // Data key, so the stage of the outermost call is what remains.
            ex.Data[Resources.CalcEngine_ParseOperandData] = logmessagedata;
            throw;
        }
    }

    /// <summary>
    /// Collects the tokens of a parenthesised group whose opening parenthesis the caller already
    /// took, which is why the depth starts at 1. Nested parentheses are copied with their contents,
    /// and the matching closing one is consumed but not copied. For 2 + ( 3 ) ) * 4 it returns 2 +
    /// ( 3 ) and leaves * 4 queued. It returns null when the queue runs out first, including when
    /// the queue starts empty.
    /// </summary>
    internal Queue<string> CollectSubExpression(Queue<string> tokens)
    {
        Queue<string> operand = new Queue<string>();
        int expecting = 1;

        // Pull out tokens until we run out (bad syntax) or the expression is done
        while (tokens.Count > 0)
        {
            string token = tokens.Dequeue();
            if (Helper.ParenthesisClosedToken == token)
            {
                expecting--;
                if (0 == expecting)
                {
                    break;
                }
            }
            else if (Helper.ParenthesisOpenedToken == token)
            {
                expecting++;
            }

            operand.Enqueue(token);
        }

        // See if we actually pulled out a closing token or not. If we didn't, then the sub-expression wasn't terminated
        if (tokens.Count == 0 && (expecting > 0))
        {
            return null;
        }

        // The sub-expression is already tokenized, so return the queue
        return operand;
    }

    /// <summary>
    /// Splits a function call's tokens into argument operands. The queue must start with the
    /// opening parenthesis. A comma at depth 1 ends an argument, and the closing parenthesis that
    /// brings the depth to 0 ends the list, leaving later tokens queued. Each syntax problem clears
    /// the result and returns a queue holding one ErrorOperand, the shape ParseFunctionCall looks
    /// for at the front.
    /// </summary>
    internal Queue<Operand> ParseArguments(Queue<string> tokens, HashSet<object> tagsOfParentExpressions, string tagname, object contextId, CustomFunction customFunction)
    {
        Queue<Operand> args = new Queue<Operand>();
        TextBuffer currentArg = new TextBuffer();

        // args[0] should be a "("...check it out
        if (tokens == null)
        {
            throw new ArgumentNullException(Resources.TokensArgIsNull);
        }

        // An empty queue makes Dequeue throw InvalidOperationException here. A first token other
        // than an opening parenthesis throws ArgumentException.
        string currentToken = tokens.Dequeue();
        if (Helper.ParenthesisOpenedToken != currentToken)
        {
            throw new ArgumentException(Resources.MissingSubexpOpenParen);
        }

        // There could be no others!
        if (tokens.Count == 0)
        {
            // A call cut off right after its opening parenthesis yields one error operand, which
            // carries the tag name when one is known.
            Operand noOthers = tagname == null ? new ErrorOperand(Resources.ClosingParenthesisMissing) : new ErrorOperand(tagname, Resources.ClosingParenthesisMissing);
            args.Clear();
            args.Enqueue(noOthers);
            return args;
        }

        // We're just assuming that commas and closing parens are allowable delimiters..."expecting" tracks this
        int expecting = 1;
        // pendingComma is true only while the last depth-1 token was a comma, so the end of the
        // list can tell f(1,) from f().
        bool pendingComma = false;
        string originalArg = string.Empty;

        try
        {
            do
            {
                // Get the next token and see what to do with it
                originalArg = "tokendequeue";
                currentToken = tokens.Dequeue();

                // A closing parenthesis that leaves the depth above 0 falls through and is
                // appended to the current argument, so nested groups stay whole in the argument
                // text.
                if (Helper.ParenthesisClosedToken == currentToken)
                {
                    originalArg = "endofargs";

                    // Found a closing paren, so expecting should get decremented.
                    expecting--;

                    // When it's 0, we've got all the args for this function
                    if (0 == expecting)
                    {
                        originalArg = "last";
                        // At the final parenthesis a non-empty buffer is the last argument. An
                        // empty buffer is fine when no comma preceded it, so f() yields no
                        // arguments, while f(1,) is an error.
                        if (currentArg.GetCount() > 0)
                        {
                            originalArg = Helper.ArgumentTextPrefix + currentArg.GetText() + Resources.CalcEngine_LastArgumentSuffix;
                            this.ParseAndAddArgToArgs(tagsOfParentExpressions, tagname, contextId, args, currentArg, customFunction);
                            currentArg.Clear();
                            break;
                        }

                        if (!pendingComma)
                        {
                            break;
                        }

                        // We've got a comma, but no following data
                        originalArg = Resources.CalcEngine_MissingArgAfterCommaData;
                        Operand missingArg = new ErrorOperand(Resources.CalcEngine_MissingArgAfterComma);
                        args.Clear();
                        args.Enqueue(missingArg);
                        return args;
                    }
                }

                // An opening parenthesis raises the depth but is still appended below. In
                // f(g(1,2),3), the inner comma sits at depth 2, so g(1,2) stays one argument and 3
                // is the second.
                if (Helper.ParenthesisOpenedToken == currentToken)
                {
                    // Expecting increments when we've got a nested subexpression
                    expecting++;
                }

                // Detect the end of an argument by a comma on the function's own level
                if ("," == currentToken && expecting == 1)
                {
                    originalArg = Resources.CalcEngine_ReadSubArgs;
                    // A comma with nothing before it on this level is an empty argument, as in
                    // f(,1) or f(1,,2), and parsing stops with an error.
                    if (currentArg.GetCount() == 0)
                    {
                        Operand emptyArg = new ErrorOperand(Resources.CalcEngine_EmptyArgument);
                        args.Clear();
                        args.Enqueue(emptyArg);
                        return args;
                    }

                    originalArg = Helper.ArgumentTextPrefix + currentArg.GetText() + Resources.CalcEngine_ArgumentSuffix;
                    this.ParseAndAddArgToArgs(tagsOfParentExpressions, tagname, contextId, args, currentArg, customFunction);

                    // Reset the current arg since we're moving on to a new one
                    currentArg.Clear();
                    pendingComma = true;
                }
                else
                {
                    // Tack onto the current arg
                    originalArg = "NON BROKEN QUEUES";
                    currentArg.Append(currentToken);
                    pendingComma = false;
                }
            }
            while (tokens.Count > 0);

            // Running out of tokens with the depth above 0 means the list never closed. For f(1,2
            // the argument 1 is discarded and the error keeps 2, the current buffer text without
            // trailing closing parentheses, as its original expression.
            if ((tokens.Count == 0) && (expecting > 0))
            {
                originalArg = Resources.CalcEngine_ArgsNotTerminated;
                ErrorOperand finalOperand = new ErrorOperand(Resources.CalcEngine_ArgsClosingParenthesisMissing);
                finalOperand.OriginalExpression = currentArg.GetText().TrimEnd(')');
                args.Clear();
                args.Enqueue(finalOperand);
            }
        }
        catch (Exception ex)
        {
            // Tags the exception with the last stage under this method's own Data key and rethrows
            // it unchanged.
            ex.Data[Resources.CalcEngine_OriginalData] = originalArg;
            throw;
        }

        return args;
    }

    /// <summary>
    /// Parse the collected tokens of one argument and add the resulting operands to the arguments
    /// </summary>
    /// <param name="tagsOfParentExpressions">Tags of the parent expressions</param>
    /// <param name="tagname">Name of the tag the expression belongs to</param>
    /// <param name="contextId">Context of the expression</param>
    /// <param name="args">Arguments to add the operands to</param>
    /// <param name="argument">Collected tokens of the argument</param>
    /// <param name="customFunction">Function the argument belongs to, or null</param>
    private void ParseAndAddArgToArgs(HashSet<object> tagsOfParentExpressions, string tagname, object contextId, Queue<Operand> args, TextBuffer argument, CustomFunction customFunction)
    {
        if (args == null)
        {
            throw new ArgumentNullException(Resources.ArgsArgIsNull);
        }

        if (argument == null)
        {
            throw new ArgumentNullException(Resources.ArgumentArgIsNull);
        }

        string originalArg = string.Empty;
        try
        {
            originalArg = Resources.CalcEngine_LogParseFunction + argument.GetText() + Helper.QuoteToken;

            // The argument may stand for all child tags
            if (argument.GetText().ToLower() == Helper.ChildrenToken)
            {
                // The children token, matched case-insensitively, expands to one operand per child
                // instead of a single argument. It is only special when the contextual service or
                // the hierarchy helper exists; otherwise it is parsed like any other argument
                // text.
                if (this.parser.ContextualSubExpressionService != null || this.parser.HierarchyHelper != null)
                {
                    // The contextual service takes priority over the hierarchy helper and needs a
                    // context ID. Without one this throws rather than returning an error operand.
                    if (this.parser.ContextualSubExpressionService != null)
                    {
                        if (contextId == null)
                        {
                            throw new CalcEngineException(Resources.CalcEngine_NoContextForChildren)
                            {
                                WhatHappened = Resources.CalcEngine_ChildrenNotResolved,
                                WhatIsAffected = Resources.CalcEngine_ChildrenAffected,
                                WhatToDo = Resources.CalcEngine_ProvideContextId
                            };
                        }

                        originalArg = Resources.CalcEngine_LogGetChildTagEntities;
                        List<TagTuplet> children = this.parser.ContextualSubExpressionService.GetChildTagEntities(contextId);
                        if (children != null)
                        {
                            originalArg = Resources.CalcEngine_LogEnumerateChildren;
                            foreach (TagTuplet child in children)
                            {
                                originalArg = Resources.CalcEngine_LogChildTag + child;
                                // Each child's expression is parsed under its own name and unique
                                // ID. A clean parse is replaced by a reference to the child, while
                                // a failed one is queued as the error operand itself and the loop
                                // goes on with the next child.
                                Operand childOperand = this.parser.ParseTagged(tagsOfParentExpressions, child.Tagname, child.UniqueId, child.Expression);
                                if (!childOperand.HasError)
                                    childOperand = this.parser.CreateReference(child.UniqueId, child.Tagname, TextTransform.FormatKind.None);
                                args.Enqueue(childOperand);
                            }
                        }

                        // Returns after the children even when the service gave a null list, in
                        // which case this text adds no argument at all.
                        return;
                    }

                    // Without the contextual service, the hierarchy helper resolves children from
                    // the current tag name, which must be non-empty.
                    if (string.IsNullOrEmpty(tagname))
                    {
                        throw new CalcEngineException(Resources.CalcEngine_NoTagnameForChildren)
                        {
                            WhatHappened = Resources.CalcEngine_ChildrenNotResolved,
                            WhatIsAffected = Resources.CalcEngine_ChildrenAffected,
                            WhatToDo = Resources.CalcEngine_ProvideTagname
                        };
                    }

                    originalArg = Resources.CalcEngine_LogGetChildTagnames;
                    List<string> childTagnames = this.parser.HierarchyHelper.GetChildTagnames(tagname);
                    if (childTagnames != null)
                    {
                        originalArg = Resources.CalcEngine_LogEnumerateChildren;
                        foreach (string childTagname in childTagnames)
                        {
                            Queue<string> childTokens = new Queue<string>();
                            originalArg = Resources.CalcEngine_LogChildTagname + childTagname;
                            // Each child name becomes a one-token queue and is built as if the
                            // name were the whole expression of that child.
                            childTokens.Enqueue(childTagname);
                            originalArg = Resources.CalcEngine_LogParseChildTagname + childTagname;
                            Operand childOperand = this.parser.BuildOperandTree(tagsOfParentExpressions, childTagname, null, childTagname, null, childTokens, null);
                            args.Enqueue(childOperand);
                        }
                    }

                    return;
                }
            }

            // A custom function may claim the raw argument text. The text is then kept as a
            // string-valued NumberOperand and never built into an expression tree. Built-in
            // functions pass null here, so their arguments are always parsed.
            if (customFunction != null && customFunction.AcceptStringArgument(argument.GetText()))
            {
                args.Enqueue(new NumberOperand(argument.GetText()));
            }
            else
            {
                originalArg = Resources.CalcEngine_LogParseArgument + argument.GetText() + Helper.QuoteToken;
                // The buffered tokens are built into a tree, and the argument's text is stored on
                // the result as its original expression.
                Operand o = this.parser.BuildOperandTree(tagsOfParentExpressions, null, null, tagname, contextId, argument.GetQueue(), argument.GetText());
                originalArg = Resources.CalcEngine_LogArgumentParsed;
                o.OriginalExpression = argument.GetText();
                args.Enqueue(o);
            }
        }
        catch (Exception ex)
        {
            ex.Data[Resources.CalcEngine_ParseArgumentData] = originalArg;
            throw;
        }
    }

    /// <summary>
    /// Given an operator and a series of tokens, parse the series of tokens for the operator
    /// to generate an operand tree.
    /// </summary>
    /// <param name="operatorName">Name of the operator we're parsing unknown tokens for</param>
    /// <param name="tokens">Collection of tokens that presumably follow the specified operator almost exactly</param>
    /// <param name="tagname">Name of the tag the expression belongs to</param>
    /// <param name="contextId">Context of the expression</param>
    /// <param name="tagsOfParentExpressions">Tags of the parent expressions</param>
    /// <returns>the operator with its arguments, an error operand, or null</returns>
    internal Operand ParseFunctionCall(string operatorName, Queue<string> tokens, string tagname, object contextId, HashSet<object> tagsOfParentExpressions)
    {
        // Missing name or tokens return null with the queue untouched. ParseOperand then goes on
        // to the constant and tag checks.
        if (operatorName == null)
        {
            return null;
        }

        if (tokens == null)
        {
            return null;
        }

        if (tokens.Count == 0)
        {
            return null;
        }

        Operator currentOperator;
        string originalArgs = string.Empty;
        try
        {
            originalArgs = Resources.CalcEngine_LogFindFunction + operatorName + Helper.QuoteToken;

            // Determine what the operator is so we know how many arguments to expect to follow the operator
            string functionName = operatorName.ToLower();
            // The name is lower-cased and compared with the built-in names before the registry is
            // consulted. A registered function that shares a built-in name is therefore never
            // reached.
            if (functionName == Resources.FunctionName_Sine)
            {
                currentOperator = new SineOperator();
            }
            else if (functionName == Resources.FunctionName_Asin)
            {
                currentOperator = new AsinOperator();
            }
            else if (functionName == Resources.FunctionName_Cosine)
            {
                currentOperator = new CosineOperator();
            }
            else if (functionName == Resources.FunctionName_ArcCosine)
            {
                currentOperator = new ArcCosineOperator();
            }
            else if (functionName == Resources.FunctionName_Tangent)
            {
                currentOperator = new TangentOperator();
            }
            else if (functionName == Resources.FunctionName_Atan)
            {
                currentOperator = new AtanOperator();
            }
            else if (functionName == Resources.FunctionName_MakeDate)
            {
                currentOperator = new MakeDateOperator();
            }
            else if (functionName == Resources.FunctionName_Date)
            {
                currentOperator = new DateFunctionOperator();
            }
            else if (functionName == Resources.FunctionName_Now)
            {
                currentOperator = new NowOperator();
            }
            else if (functionName == Resources.FunctionName_Year)
            {
                currentOperator = new YearOperator();
            }
            else if (functionName == Resources.FunctionName_Month)
            {
                currentOperator = new MonthOperator();
            }
            else if (functionName == Resources.FunctionName_Hour)
            {
                currentOperator = new HourOperator();
            }
            else if (functionName == Resources.FunctionName_Day)
            {
                currentOperator = new DayOperator();
            }
            else if (functionName == Resources.FunctionName_Minute)
            {
                currentOperator = new MinuteOperator();
            }
            else if (functionName == Resources.FunctionName_Second)
            {
                currentOperator = new SecondOperator();
            }
            else if (functionName == Resources.FunctionName_FutureValue)
            {
                currentOperator = new FutureValueOperator();
            }
            else if (functionName == Resources.FunctionName_NetPresentValue)
            {
                currentOperator = new NetPresentValueOperator();
            }
            else if (functionName == Resources.FunctionName_Minimum)
            {
                currentOperator = new MinimumOperator();
            }
            else if (functionName == Resources.FunctionName_Average)
            {
                currentOperator = new AverageOperator();
            }
            else if (functionName == Resources.FunctionName_Max)
            {
                currentOperator = new MaxOperator();
            }
            else if (functionName == Resources.FunctionName_Min)
            {
                currentOperator = new MinOperator();
            }
            else if (functionName == Resources.FunctionName_Sum)
            {
                currentOperator = new SumOperator();
            }
            else if (functionName == Resources.FunctionName_Ceiling)
            {
                currentOperator = new CeilingOperator();
            }
            else if (functionName == Resources.FunctionName_Floor)
            {
                currentOperator = new FloorOperator();
            }
            else if (functionName == Resources.FunctionName_Round)
            {
                currentOperator = new RoundOperator();
            }
            else if (functionName == Resources.FunctionName_Truncate)
            {
                currentOperator = new TruncateOperator();
            }
            else if (functionName == Resources.FunctionName_Sinh)
            {
                currentOperator = new SinhOperator();
            }
            else if (functionName == Resources.FunctionName_HyperbolicCosine)
            {
                currentOperator = new HyperbolicCosineOperator();
            }
            else if (functionName == Resources.FunctionName_Tanh)
            {
                currentOperator = new TanhOperator();
            }
            else if (functionName == Resources.FunctionName_NaturalLog)
            {
                currentOperator = new NaturalLogOperator();
            }
            else if (functionName == Resources.FunctionName_LogBase)
            {
                currentOperator = new LogBaseOperator();
            }
            else if (functionName == Resources.FunctionName_Log10)
            {
                currentOperator = new Log10Operator();
            }
            else if (functionName == Resources.FunctionName_Exponential)
            {
                currentOperator = new ExponentialOperator();
            }
            else if (functionName == Resources.FunctionName_Power)
            {
                currentOperator = new PowerOperator();
            }
            else if (functionName == Resources.FunctionName_SquareRoot)
            {
                currentOperator = new SquareRootOperator();
            }
            else if (functionName == Resources.FunctionName_AbsoluteValue)
            {
                currentOperator = new AbsoluteValueOperator();
            }
            else if (functionName == Resources.FunctionName_If)
            {
                currentOperator = new IfOperator();
            }
            else if (functionName == Resources.FunctionName_Random)
            {
                currentOperator = new RandomOperator();
            }
            else
            {
                // Unknown function
                if (this.parser.GetFunctionRegistry().HasLoadError())
                {
                    // If the function registry failed to load, no lookup is tried and every name
                    // outside the built-ins becomes an unknown-function operator. Its
                    // parenthesised arguments are skipped so their tokens are not left in the
                    // queue for the surrounding expression.
                    currentOperator = new UnknownFunctionOperator(Resources.CalcEngine_StartParseUnknownFunction + operatorName + Helper.QuoteToken);
                    SkipSubExpression(tokens);
                    return currentOperator;
                }

                // Look up user defined command in commands dictionary
                currentOperator = this.parser.GetFunctionRegistry().FindFunction(operatorName);
                // A name the registry does not know is handled the same way. Its arguments are
                // skipped and an unknown-function operator without operands is returned.
                if (currentOperator == null)
                {
                    currentOperator = new UnknownFunctionOperator(Resources.CalcEngine_StartParseUnknownFunction + operatorName + Helper.QuoteToken);
                    SkipSubExpression(tokens);
                    return currentOperator;
                }
            }

            originalArgs = Resources.CalcEngine_LogParseArguments + tokens.Count + Resources.CalcEngine_LogParseArgumentsEnd;
            // Only a CustomFunction gets the chance to take raw string arguments; for built-ins
            // the cast yields null.
            Queue<Operand> args = this.ParseArguments(tokens, tagsOfParentExpressions, tagname, contextId, currentOperator as CustomFunction);

            originalArgs = Resources.CalcEngine_LogArgumentsRead + args;
            // A front argument with an error is returned in place of the operator, and any other
            // arguments are dropped. This covers the single-error queue that ParseArguments
            // produces on syntax errors.
            if (args.Count > 0 && args.Peek().HasError)
            {
                originalArgs = Resources.CalcEngine_ArgumentOfFunctionFailed;

                // We've got a fatal error...return the error operand
                return args.Dequeue();
            }

            // Loop through the args, adding them to the function
            originalArgs = Resources.CalcEngine_LogAppendArguments + operatorName + Resources.CalcEngine_LogAppendArgumentsEnd;
            // Arguments are appended in written order, and no argument count is checked here.
            while (args.Count > 0)
            {
                Operand arg = args.Dequeue();
                currentOperator.Append(arg);
            }
        }
        catch (Exception ex)
        {
            ex.Data[Resources.CalcEngine_ParseFunctionData] = originalArgs;
            throw;
        }

        return currentOperator;
    }

    /// <summary>
    /// Consumes one parenthesised group, nested groups included, without building anything. The
    /// first token must be the opening parenthesis, or ArgumentException is thrown. After that,
    /// tokens are dropped until the depth returns to 0. An unclosed group consumes the rest of the
    /// queue.
    /// </summary>
    internal void SkipSubExpression(Queue<string> tokens)
    {
        // Skip an unknown function. This is useful to avoid leaving a bunch of tokens behind for our error reporting stack.
        string token = tokens.Dequeue();       // This should be a left parenthesis
        if (Helper.ParenthesisOpenedToken != token)
        {
            throw new ArgumentException(Resources.CalcEngine_NotFoundLeftPara);
        }

        int expecting = 1;
        while (tokens.Count > 0)
        {
            token = tokens.Dequeue();
            if (Helper.ParenthesisClosedToken == token)     // A closing parenthesis
            {
                expecting--;
                if (0 == expecting)
                {
                    break;
                }
            }
            else if (Helper.ParenthesisOpenedToken == token)     // Another opening parenthesis
            {
                expecting++;
            }
        }

        return;
    }
    #endregion
}
