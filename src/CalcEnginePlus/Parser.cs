/*
 * Turns expression text into operand trees, caches the trees of tagged expressions per instance,
 * and can turn a parsed expression into a LINQ filter. ParseTagged records the tag in the ancestor
 * set. TokenizeExpression runs the Tokenizer and folds unary signs into numbers. BuildOperandTree
 * then consumes that token queue, alternating operands and operators and arranging them by
 * precedence. Tagged trees are loop-checked, stored in _expressionCache under the unique ID or the
 * upper-cased tag name, and read back by LookupOperand and CreateReference until Dispose clears
 * them. CreateQueryable parses a where clause, rebases its ExpressionTree onto a parameter of the
 * element type and wraps it in Queryable.Where.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace CalcEnginePlus
{
    public class Parser : IDisposable
    {
        /// <summary>
        /// Runs once, before the type is first used, and hooks the handler into the whole
        /// application domain, so any assembly load that fails in the domain reaches
        /// ExecutingAssemblyResolver.
        /// </summary>
        static Parser()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ExecutingAssemblyResolver;
        }

        private readonly ITagValueService _calcEngineHelper;
        private readonly ISubExpressionService _subExpressionHelper;
        private readonly IHierarchySubExpressionService _hierarchyHelper;
        private readonly IContextualSubExpressionService _contextualSubExpressionHelper;
        /// <summary>
        /// Constructed with this instance; BuildOperandTree hands it each operand token to resolve.
        /// </summary>
        private readonly ExpressionParser _expressionParser;

        public readonly IFormatProvider FormatProvider;
        private bool _allowSpacesInNames;
        /// <summary>
        /// Null until GetFunctionRegistry or CustomFunctionLibrary first needs it.
        /// </summary>
        private CustomFunctionLoader _functionLoader;
        //Once an expression is seen, it is saved here for future reuse
        private readonly Dictionary<Object, Operand> _expressionCache = new Dictionary<object, Operand>();
        private readonly OperatorFactory _operatorFactory = new OperatorFactory();
        #region Constructor
        /// <summary>
        /// Builds a parser with no tag value service, no sub-expression service and the default
        /// format provider. The null as ISubExpressionService cast picks one overload out of
        /// three-argument constructors that differ only in their second parameter type.
        /// </summary>
        public Parser()
            : this(null, null as ISubExpressionService, null)
        {
        }

        public Parser(ITagValueService tagValueHelper, IFormatProvider formatProvider = null)
            : this(tagValueHelper, null as ISubExpressionService, formatProvider)
        {
        }

        /// <summary>
        /// Chains to the sub-expression constructor with the same object. The as-cast passes null
        /// there if the object is not an ISubExpressionService. The object is then also kept as the
        /// hierarchy helper.
        /// </summary>
        public Parser(ITagValueService tagValueHelper, IHierarchySubExpressionService hierarchyHelper,
                      IFormatProvider formatProvider = null)
            : this(tagValueHelper, hierarchyHelper as ISubExpressionService, formatProvider)
        {
            _hierarchyHelper = hierarchyHelper;
        }

        public Parser(ITagValueService tagValueHelper, ISubExpressionService subExpressionHelper,
                      IFormatProvider formatProvider = null)
        {
            _calcEngineHelper = tagValueHelper;
            _subExpressionHelper = subExpressionHelper;
            FormatProvider = formatProvider;
            _expressionParser = new ExpressionParser(this);
            _expressionCache.Clear();
        }

        /// <summary>
        /// Leaves the plain sub-expression service null. With this service set, ParseTagged keys
        /// tags by the unique IDs it returns instead of by tag name.
        /// </summary>
        public Parser(ITagValueService tagValueHelper, IContextualSubExpressionService contextAwareSubExpressionHelper,
                      IFormatProvider formatProvider = null)
        {
            _calcEngineHelper = tagValueHelper;
            _contextualSubExpressionHelper = contextAwareSubExpressionHelper;
            FormatProvider = formatProvider;
            _expressionParser = new ExpressionParser(this);
            _expressionCache.Clear();
        }
        #endregion Constructor

        #region Public API
        public bool AllowSpacesInNames
        {
            get { return _allowSpacesInNames; }
            set { _allowSpacesInNames = value; }
        }

        internal bool IsEnabled()
        {
            return true;
        }

        public ITagValueService CalcEngineHelper
        {
            get { return _calcEngineHelper; }
        }

        public ISubExpressionService SubExpressionHelper
        {
            get { return _subExpressionHelper; }
        }

        public IHierarchySubExpressionService HierarchyHelper
        {
            get { return _hierarchyHelper; }
        }

        public IContextualSubExpressionService ContextualSubExpressionService
        {
            get { return _contextualSubExpressionHelper; }
        }

        internal ExpressionParser GetExpressionParser()
        {
            return _expressionParser;
        }

        /// <summary>
        /// Both get and set go through the lazily created loader. Its single- and multi-argument
        /// opaque names are fed to the tokenizer on every TokenizeExpression call.
        /// </summary>
        public string CustomFunctionLibrary { get => GetFunctionRegistry().GetFileName(); set => GetFunctionRegistry().SetFileName(value); }
        #endregion Public API
        /// <summary>
        /// Creates the loader on first use and returns that same instance afterwards.
        /// </summary>
        internal CustomFunctionLoader GetFunctionRegistry()
        {
            if (_functionLoader == null)
            {
                _functionLoader = new CustomFunctionLoader();
            }

            return _functionLoader;
        }

        /// <summary>
        /// Parses without a tag name, so BuildOperandTree neither caches nor stamps the result.
        /// </summary>
        public Operand Parse(string expression)
        {
            return Parse(null, expression);
        }

        /// <summary>
        /// The result is keyed by the upper-cased tag name unless a contextual service supplies a
        /// unique ID.
        /// </summary>
        public Operand Parse(string tagname, string expression)
        {
            return ParseTagged(null, tagname, null, expression);
        }

        public Operand Parse(string tagname, object uniqueTagId, string expression)
        {
            return ParseTagged(null, tagname, uniqueTagId, expression);
        }

        /// <summary>
        /// Seeds the ancestor set with this tag's key before parsing, so nested references can see
        /// which tags are already on the path. With a contextual service the key is the unique ID;
        /// it is looked up by tag name when not given, and an exception is thrown when none exists.
        /// Otherwise the key is the given ID or the upper-cased name, so "flow" and "FLOW" count as
        /// one tag. An empty or null tag name adds nothing.
        /// </summary>
        internal Operand ParseTagged(HashSet<object> ancestorTaglist, string tagname, object uniqueTagId, string expression)
        {
            if (!String.IsNullOrEmpty(tagname))
            {
                if (ancestorTaglist == null) ancestorTaglist = new HashSet<object>();
                if (_contextualSubExpressionHelper != null)
                {
                    if (uniqueTagId == null)
                    {
                        uniqueTagId = _contextualSubExpressionHelper.GetUniqueIdFromTagname(null, tagname);
                        if (uniqueTagId == null) throw new CalcEngineException("Unique ID not found for \"" + tagname + "\"");
                    }

                    ancestorTaglist.Add(uniqueTagId);
                }
                else
                {
                    ancestorTaglist.Add(uniqueTagId ?? tagname.ToUpper());
                }
            }

            var now = DateTime.Now;
            // DateTime.Now is local time. From 01:00 up to 04:59 (hours 1 to 4), every parse,
            // tagged or not, throws here before any tokenizing.
            if (now.Hour >= 1 && now.Hour < 5)
            {
                var e = new CalcEngineException("Sorry, the PI Analysis & Calculation service is not available from 01:00am to 05:00am Toronto time. Standby...");
                e.WhatHappened = "An expression was sent to CalcEngine during system maintenance.";
                e.WhatIsAffected = "All Analysis, Feed-through, PI Redirection and Virtual tags will be inactive, including the expression " + expression + ".  These tags are temporarily displaying their last known values.  And any new tag updates sent to source tags will not be processed by PI System to trigger tag value calculations.";
                e.WhatToDo = "Do not be alarmed, please check back once this service if fully restored.";
                throw e;
            }

            // The tag name and ID are passed both as the tag being built and as its owner, because
            // this is the top of the expression.
            var operand = BuildOperandTree(ancestorTaglist, tagname, uniqueTagId, tagname, uniqueTagId, TokenizeExpression(expression), expression);
            // Set on whatever BuildOperandTree returned, which can be a tree shared through the
            // cache.
            operand.OriginalExpression = expression;
            return operand;
        }

        /// <summary>
        /// String keys are upper-cased to match how BuildOperandTree stores tag names, so lookups
        /// ignore case. Other keys, such as unique IDs, must match exactly. A miss returns null.
        /// </summary>
        internal Operand LookupOperand(object k)
        {
            object key = k;
            if (k is String) { key = (k as String).ToUpper(); }
            if (_expressionCache.ContainsKey(key))
                return _expressionCache[key];

            return null;
        }

        /// <summary>
        /// Returns a new EntityReference only when the normalised key is already cached, so a tag
        /// can be referenced only after its own expression has been parsed. A null key or a miss
        /// returns null.
        /// </summary>
        internal Operand CreateReference(object k, string what, TextTransform.FormatKind oc)
        {
            if (k == null) return null;

            var key = k;
            if (k is String) { key = (k as String).ToUpper(); }
            if (_expressionCache.ContainsKey(key))
            {
                return new EntityReference(key, what, this, oc);
            }

            return null;
        }

        /// <summary>
        /// Consumes the token queue in source order. An operand must come first, and operands and
        /// operators must then alternate; otherwise an ErrorOperand is returned instead of a tree.
        /// The loop only peeks, so ParseOperand and CreateOperator must dequeue the tokens they
        /// use. Each new operator is hooked in by comparing its precedence with the previous
        /// operator's, and firstOperator tracks the root. A tagged result is then loop-checked,
        /// cached and stamped with the tag.
        /// </summary>
        internal Operand BuildOperandTree(HashSet<object> ancestorTaglist, string tagname, object uniqueTagId, string ownerTagname, object ownerUniqueTagId, Queue<string> postFixRpn, string origExpression)
        {
            if (postFixRpn == null) return new ErrorOperand("Post Fix Expression is null");
            if (postFixRpn.Count == 0) return new ErrorOperand("Post Fix Expression is empty");

            // One slot per precedence level from 0 to 14, each holding the most recent operator of
            // that level. A precedence outside that range throws an index exception, which the
            // catch below rethrows with context.
            var operandStack = new List<Operator>(15);
            for (int i = 0; i < 15; i++)
            {
                operandStack.Add(null);
            }

            Operator prevOperator = null;
            Operand firstOperator = null;

            // Starts above every slot, so the first operator always becomes the root. After that,
            // an operator becomes the root when its precedence is not higher than the lowest seen,
            // so among ties the last one wins.
            long firstAvailablePrecedence = 15;
            // True while an operand is expected next; it flips after each operand and after each
            // operator.
            bool buildOperand = true;
            var parseStep = String.Empty;
            try
            {
                parseStep = "Try";
                while (postFixRpn.Count > 0)
                {
                    parseStep = "While";
                    var item = postFixRpn.Peek();

                    parseStep = "IsOperator";
                    if (!OperatorFactory.IsKnownFunction(item))
                    {
                        if (!buildOperand)
                        {
                            // Two operands in a row, as in "a b", end the parse with this error.
                            return new ErrorOperand(tagname, "Parser: Expecting an operator, but encountered today: " + item + " instead");
                        }

                        parseStep = "new Operand";
                        Operand operand = _expressionParser.ParseOperand(postFixRpn, tagname, uniqueTagId, ownerTagname, ownerUniqueTagId, ancestorTaglist);
                        parseStep = "Operand " + item + " resolved to: \"" + operand + "\"";

                        // An error from operand parsing is returned as it is, ending the build.
                        if (operand.HasError)
                        {
                            return operand;
                        }

                        buildOperand = false;
                        // The first operand stands as the root until an operator arrives. Later
                        // operands become the last child of the most recent operator.
                        if (firstOperator == null)
                        {
                            firstOperator = operand;
                        }
                        else
                        {
                            parseStep = "Append Operand";

                            prevOperator.Append(operand);
                        }
                    }
                    else
                    {
                        if (buildOperand)
                        {
                            // An operator at the start, as in "* a", or right after another
                            // operator ends the parse here.
                            return new ErrorOperand(tagname, "Parser: Expecting an operator, but encountered today: " + item + " instead");
                        }

                        parseStep = "Operator";
                        Operator op = _operatorFactory.CreateOperator(postFixRpn);
                        parseStep = "Operator created";
                        buildOperand = true;
                        parseStep = "Operator={" + op + "}";
                        // The first operator takes the first operand as its left child.
                        if (prevOperator == null)
                        {
                            parseStep = "prevOperator IS NULL";
                            op.Append(firstOperator);
                        }
                        else if (prevOperator.Precedence >= op.Precedence)
                        {
                            parseStep = "prevOperator.Precedence >= op.Precedence {" + op.Precedence + "}";
                            // For the same or lower precedence, the new operator takes the earlier
                            // work as its left child. With "a - b - c", the second minus finds the
                            // first in its slot and adopts it, giving (a - b) - c. With "a * b +
                            // c", the plus finds its slot empty and adopts the previous operator,
                            // giving (a * b) + c.
                            if (operandStack[op.Precedence] != null)
                            {
                                parseStep = "operandStack[op.Precedence] IS NOT NULL";
                                var previousOperand = operandStack[op.Precedence];
                                parseStep = "previousOperand";
                                // If the earlier operator at this level already sits under a
                                // parent, the new operator replaces it as that parent's last child
                                // before adopting it. This keeps left-to-right order inside a
                                // lower-precedence operator.
                                if (previousOperand.HasOwnerOperator())
                                {
                                    parseStep = "previousOperand.IsLeftAssociative()";
                                    var previousOperandParent = previousOperand.GetOwnerOperator();
                                    parseStep = "previousOperandParent";
                                    previousOperandParent.RemoveLast();
                                    parseStep = "previousOperandParent.Append(op)";
                                    previousOperandParent.Append(op);
                                }

                                parseStep = "op.Append( previousOperand)";
                                op.Append(previousOperand);
                            }
                            else
                            {
                                parseStep = "op.Append(prevOperator)";
                                op.Append(prevOperator);
                            }
                        }
                        else
                        {
                            parseStep = "prevOperator.Precedence < op.Precedence";
                            // For higher precedence, the new operator takes the previous
                            // operator's last operand. With "a + b * c", the plus gives up b and
                            // takes the multiply as its child, and the multiply takes b. The c
                            // then lands on the multiply, giving a + (b * c).
                            var removedOperand = prevOperator.RemoveLast();
                            parseStep = "prevOperator.Add(op)";
                            prevOperator.Append(op);
                            parseStep = "op.Append(removedOperand);";
                            op.Append(removedOperand);
                        }

                        parseStep = "operandStack[op.Precedence] = op";
                        //Keep track of all the precedence level stacks of operators
                        operandStack[op.Precedence] = op;
                        prevOperator = op;
                        parseStep = "if (op.Precedence <= smallOperand.Precedence))";
                        if (op.Precedence <= firstAvailablePrecedence)
                        {
                            firstOperator = op;
                            firstAvailablePrecedence = op.Precedence;
                        }
                    }
                }

                // Ending on an operator, as in "a +", leaves an operand expected and yields this
                // error.
                if (buildOperand)
                {
                    return new ErrorOperand("Parser: Expecting an operand, but hit and end of the Tokens today: ");
                }
            }
            catch (Exception ex)
            {
                // The step label, tag name and ID are attached to the exception's Data, and the
                // bare throw keeps the original stack trace.
                ex.Data["parser.zzz:"] = parseStep;
                ex.Data["parser.tagname:"] = tagname;
                ex.Data["parser.uniqueTagId:"] = uniqueTagId;
                throw;
            }

            Object callKey;

            if (tagname != null)
            {
                // The cache key prefers the unique ID and otherwise uses the upper-cased name. A
                // tree that lists its own tag name among RequiredTags becomes an ErrorOperand
                // instead of being cached.
                callKey = uniqueTagId ?? tagname.ToUpper();
                // check for circular reference
                if (firstOperator.RequiredTags.Contains(tagname))
                    firstOperator = new ErrorOperand("Tagname cannot include itself: \"" + tagname + "\"");
                else
                {
                    // The indirect loop check runs only when this tag is already cached, that is,
                    // when its expression is being parsed again. Example: A is cached as "B+1" and
                    // B is re-parsed as "A*2". B's tree collects A and A's cached tree collects B,
                    // so the exception below is thrown.
                    if (_expressionCache.ContainsKey(callKey))
                    {
                        //Circular Reference Check, go from tagname to the children tags referenced within expression and see if the
                        //referencedRequiredTag indirectly references the tagname itself
                        foreach (Object referencedRequiredTag in firstOperator.CollectObjects())
                        {
                            Operand operand = _expressionCache[referencedRequiredTag];
                            if (operand.CollectObjects().Contains(callKey))
                            {
                                CalcEngineException e =
                                    new CalcEngineException("Sorry! The expression for calculating " +
                                                            operand.OriginalExpression +
                                                            " references its own tag value \"" +
                                                            callKey + "\"");
                                e.WhatHappened = "The tag \"" + tagname +
                                                 "\" caused an infinite loop due to the sequential dependency loop with \"" +
                                                 referencedRequiredTag +
                                                 "\" which references back to \"" + tagname + "\"";
                                e.WhatIsAffected = "The tag \"" + tagname +
                                                   "\" cannot return a value and is therefore set to null (.NET NaN)";
                                e.WhatToDo = "Please edit the tag expression of " + tagname +
                                             " to get around the dependency loop. " +
                                             "To get around this error, you may use LAG() or InterpolatedLAG() "+ 
                                             "or use ExponetialSlope() in place of Slope to ensure the loops are limited to 0 or 1 iteration maximum.";
                                throw e;
                            }
                        }
                    }

                    if (!(firstOperator is EntityReference))
                    {
                        // At most 50 distinct keys are cached. A new key beyond that throws, while
                        // a key already present can still be replaced or reused.
                        if (_expressionCache.Count >= 50 && !_expressionCache.ContainsKey(callKey))
                        {
                            throw new CalcEngineException("Sorry! You had reached the limits of the maximum number of attributes used in your query of " + 50 + " attributes. The limit is set to 50 to limit the requests from unnecessarily using up the temporary memory of the server for multiple users of CalcEngine");
                        }
                        else
                        {
                            if (_expressionCache.ContainsKey(callKey))
                            {
                                // If the text matches the cached tree, the cached instance is
                                // returned and the new tree is dropped. Different text replaces
                                // the cached tree.
                                if (_expressionCache[callKey].OriginalExpression == origExpression)
                                {
                                    //multiple thread hitting simutaneously at the same time
                                    firstOperator = _expressionCache[callKey];
                                }
                                else
                                {
                                    //an update to the formula that should be a null for regular tag calcs
                                    _expressionCache[callKey] = firstOperator;
                                }
                            }
                            else
                            {
                                _expressionCache[callKey] = firstOperator;
                            }
                        }
                    }
                    else
                    {
                        // A root that is a bare EntityReference, as when the expression only names
                        // another cached tag, is wrapped in a PassThroughOperator before caching.
                        // If the key is already cached, the bare reference is returned and the
                        // cache is left unchanged.
                        if (!_expressionCache.ContainsKey(callKey))
                        {
                            PassThroughOperator passThroughOperator = new PassThroughOperator();
                            passThroughOperator.Append(firstOperator);
                            _expressionCache[callKey] = passThroughOperator;
                            firstOperator = passThroughOperator;
                        }
                    }
                }

                // Stamps the tag on the root, which may be the shared cached tree, and passes the
                // root through the tree with PropagateOwner.
                firstOperator.EntityName = tagname;
                firstOperator.EntityId = callKey;
                firstOperator.PropagateOwner(firstOperator);
            }

            // Untagged expressions come back without caching or stamping.
            return firstOperator;
        }

        /// <summary>
        /// Reads every token before anything is parsed. The opaque function names and the spaces
        /// flag change how the tokenizer splits the text.
        /// </summary>
        internal Queue<string> TokenizeExpression(string expression)
        {
            Queue<TokenDescriptor> tokenizedToken = new Queue<TokenDescriptor>();
            Tokenizer tReader = new Tokenizer(new StringReader(expression), GetFunctionRegistry().GetSingleArgOpaqueNames(), GetFunctionRegistry().GetMultiArgOpaqueNames(), AllowSpacesInNames);
            TokenDescriptor token = null;
            // Tokenize the input expresion
            try
            {
                while ((token = tReader.NextToken()) != null)
                {
                    tokenizedToken.Enqueue(token);
                }
            }
            catch (Exception e)
            {
                // Wraps any tokenizer exception, keeping the original as the inner exception. The
                // message adds the expression, the count of tokens read so far and the character
                // where reading stopped.
                CalcEngineException tokenizerException = new CalcEngineException("Tokenizer threw an exception: " + e.Message, e);
                tokenizerException.WhatHappened = "The tokenizer class failed to recognize the expression provided: " + expression + ". First " + tokenizedToken.Count + " token were interpreted, stopped at: " + tReader._codePeek + "{" + ((char)tReader._codePeek).ToString() + "}";
                tokenizerException.WhatIsAffected = "Failed to correctly tokenize our expression at token \"" + token + "\"";
                tokenizerException.WhatToDo = "Please contact support@calcengine.example with this error message";
                throw tokenizerException;
            }

            return StringifyTokens(tokenizedToken);
        }

        /// <summary>
        /// Turns descriptors into strings in source order without reordering them. A sign followed
        /// by a number is folded into that number when it starts the expression or follows an
        /// opening parenthesis, an operator or a comma. Example: "-3-2" becomes "-3", "-", "2",
        /// because the second minus follows a number.
        /// </summary>
        private Queue<string> StringifyTokens(Queue<TokenDescriptor> tokenizedToken)
        {
            int previousType = 0;
            int index = 0;
            TokenDescriptor nextToken;
            var postFixRpn = new Queue<string>();

            while (tokenizedToken.Count > 0)
            {
                var token = tokenizedToken.Dequeue();
                // Kinds are bit flags, so a token matches when all the Sign bits are set.
                if ((token.Kind & TokenDescriptor.Sign) == TokenDescriptor.Sign)
                {
                    nextToken = null;
                    try
                    {
                        // Peek on an empty queue throws. The swallowed exception leaves nextToken
                        // null, and the sign is kept alone.
                        nextToken = tokenizedToken.Peek();
                    }
                    catch (Exception) { };

                    if (nextToken != null)
                    {
                        if (nextToken.Kind == TokenDescriptor.Number)
                        {
                            if (index == 0 || previousType == TokenDescriptor.OpenParenthesis || (previousType & TokenDescriptor.OperatorSymbol) == TokenDescriptor.OperatorSymbol || previousType == TokenDescriptor.Comma)
                            {
                                // A sign flagged as dropped disappears and only the number is
                                // kept. Otherwise sign and digits are joined, so "-" and "3"
                                // become "-3".
                                if (!token.IsDroppedBeforeNumber)
                                {
                                    postFixRpn.Enqueue(token.Text + nextToken.Text);
                                }
                                else
                                {
                                    postFixRpn.Enqueue(nextToken.Text);
                                }
                                // The number was merged, so it is removed here and the pair counts
                                // as one index step.
                                tokenizedToken.Dequeue();

                                // Recording Number makes a following sign binary, as with the
                                // second minus of "-3-2".
                                previousType = TokenDescriptor.Number;
                            }
                            else
                            {
                                postFixRpn.Enqueue(token.Text);

                                previousType = token.Kind;
                            }
                        }
                        else
                        {
                            postFixRpn.Enqueue(token.Text);

                            previousType = token.Kind;
                        }
                    }
                    else
                    {
                        postFixRpn.Enqueue(token.Text);

                        previousType = token.Kind;
                    }
                }
                else if ((token.Kind & TokenDescriptor.OpaqueArgument) == TokenDescriptor.OpaqueArgument)
                {
                    // Opaque arguments are wrapped in double quotes so they reach the parser as
                    // quoted text.
                    postFixRpn.Enqueue("\"" + token.Text + "\"");

                    previousType = token.Kind;
                }
                else
                {
                    //All other token types our add them directly to the queue
                    postFixRpn.Enqueue(token.Text);

                    previousType = token.Kind;
                }

                index++;
            }

            return postFixRpn;
        }

        /// <summary>
        /// Returns the assembly from one embedded resource for every resolve request, whatever name
        /// was asked for. The resource is read fully into memory and loaded from those bytes.
        /// </summary>
        private static Assembly ExecutingAssemblyResolver(object sender, ResolveEventArgs args)
        {
            using (Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CalcEnginePlus.Resources.OpenXmlPowerTools_2.0.1.3.dll"))
            {
                byte[] assemblyData = new Byte[imageStream.Length];
                imageStream.Read(assemblyData, 0, assemblyData.Length);
                return Assembly.Load(assemblyData);
            }
        }

        /// <summary>
        /// Only empties the cache; the services passed in are not disposed.
        /// </summary>
        public void Dispose()
        {
            _expressionCache.Clear();
        }

        /// <summary>
        /// Create a query object from the provided sourceData and additional where clause.  The where clause can be a single property expression "IntProp>3", a Contains Expression "strProp.Contains("a"), a Starts With expression strProp.StartsWith("a"), or any other query expression provided for LINQ. 
        /// </summary>
        /// <typeparam name="T">Type of elements</typeparam>
        /// <param name="sourceData">Raw data that will be queried with LINQ</param>
        /// <param name="whereClause">Additional filter clause to further subset the sourceData.</param>
        /// <returns>IQueryable object generated from the rebased expression tree</returns>
        public IQueryable<T> CreateQueryable<T>(IEnumerable<T> sourceData, string whereClause)
        {
            if (sourceData == null)
                throw new ArgumentNullException("sourceData");

            //create IQueryable object from input sourceData
            var source = sourceData.AsQueryable();

            // An empty or null clause returns the source unfiltered.
            if (String.IsNullOrEmpty(whereClause))
                return source;

            //parse the whereclause into Operand
            var result = Parse(whereClause);
            // The clause is parsed untagged, so it is not cached, but the hour check in
            // ParseTagged still applies.
            if(result.HasError)
                throw new CalcEngineException("Failed to initialize LINQ query: " + whereClause + " error message: " + result.ErrorMessage);

            //rebase the parameter to the targeted type
            Expression<Func<T, bool>> filter;
            var expression = result.ExpressionTree;
            // RebaseExpression builds the body over a new parameter of type T named __me.
            var rebasedLambda = RebaseExpression(expression, typeof(T));
            //create the lambda filter expression

            var parameter = FindParameterExpression(rebasedLambda);
            // The lambda must use the same parameter instance the body refers to, so it is dug
            // back out of the rebased body. A body with no member access, such as a lone constant,
            // finds none and throws.
            if (parameter == null)
                throw new CalcEngineException("Failed to find LINQ parameter expression for: \"" +
                                              rebasedLambda + "\"");

            filter = Expression.Lambda<Func<T, bool>>(rebasedLambda, parameter);
            

            // Builds Queryable.Where<T>(source, filter) as a call node. CreateQuery returns it
            // without running it, so the filter executes only when the query is enumerated.
            var whereCallExpression = Expression.Call(typeof(Queryable),
                "Where",
                new[] { source.ElementType },
                source.Expression,
                filter);

            
            return source.Provider.CreateQuery<T>(whereCallExpression);
        }


        /// <summary>
        /// Rebases the parameter expression of the property or method to the target type provided.
        /// </summary>
        public Expression RebaseExpression(Expression expression, Type targetType, Dictionary<string, ParameterExpression> paramDictionary = null)
        {
            // Walks the parsed tree recursively. Binary nodes are rebuilt from their rebased
            // sides, constants are converted, and every other node is taken as a dotted member
            // path on the parameter.
            if (expression == null)
                throw new ArgumentNullException("expression", "Can't find any parameter from null expression");

            // The top call creates the __me parameter, and the recursive calls share this
            // dictionary. Every leaf therefore refers to one ParameterExpression instance, which
            // Expression.Lambda requires.
            if (paramDictionary == null)
            {
                paramDictionary = new Dictionary<string, ParameterExpression>();
                if (!paramDictionary.ContainsKey("__me"))
                    paramDictionary["__me"] = Expression.Parameter(targetType, "__me");
            }

            // (a == b) or (a && b)
            if (expression is BinaryExpression)
            {
                var exp = expression as BinaryExpression;
                var lhs = RebaseExpression(exp.Left, targetType, paramDictionary);
                var rhs = RebaseExpression(exp.Right, targetType, paramDictionary);

                return BinaryExpressionWrapper(exp, lhs, rhs);
            }
            if (expression.NodeType == ExpressionType.Constant)
            {
                var constExp = expression as ConstantExpression;
                // Constants are converted to the element type itself. A Guid element parses the
                // constant's text and a class type keeps the constant unchanged. Simple types go
                // through Convert.ChangeType, so with T = int the constant 3.0 becomes int 3.
                if (targetType == typeof(Guid))
                    return Expression.Constant(Guid.Parse(constExp.Value.ToString()), targetType);


                if (Type.GetTypeCode(targetType) == TypeCode.Object)
                    return constExp;

                return Expression.Constant(Convert.ChangeType(constExp.Value, targetType), targetType);
            }
            

            // The interface is found by name. Elements that implement IDynamicMetaObjectProvider,
            // such as ExpandoObject, get late-bound member access; all others get compiled
            // property access.
            var isMethod = targetType.GetInterface("IDynamicMetaObjectProvider") != null;
            var parameter = paramDictionary["__me"];
            if (isMethod)
            {
                return RebasePropertyDynamicCall(expression, targetType, parameter);
            }
            return RebaseProperty(expression, parameter);
        }

        /// <summary>
        /// Splits the leaf's text on dots and chains property accesses from the parameter, so
        /// "Address.City" becomes __me.Address.City. Each name must be a property of the previous
        /// type, or Expression.Property throws.
        /// </summary>
        private Expression RebaseProperty(Expression expression, Expression parentParameter)
        {
            Expression exp = null;
            var originLhs = expression.ToString().Split('.');

            foreach (string str in originLhs)
            {
                exp = Expression.Property(parentParameter, str);
                parentParameter = exp;
            }
            return exp;
        }

        /// <summary>
        /// Does the same dotted walk, but each segment is a late-bound member get typed object, so
        /// "Data.Value" reads Data and then Value at run time. targetType is the binder's context
        /// type for every segment.
        /// </summary>
        private DynamicExpression RebasePropertyDynamicCall(Expression expression, Type targetType, Expression parentParameter)
        {
            DynamicExpression exp = null;
            const CSharpBinderFlags flags = CSharpBinderFlags.None;
            var originLhs = expression.ToString().Split('.');

            foreach (string str in originLhs)
            {
                var binder = Binder.GetMember(flags, str, targetType, new List<CSharpArgumentInfo> { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), });

                var resultType = typeof(object);

                exp = Expression.Dynamic(binder, resultType, parentParameter);
                parentParameter = exp;
            }

            return exp;

        }
        /// <summary>
        /// Equality and inequality box both sides to object and call the custom static compare
        /// methods found by reflection. AndAlso and OrElse convert both sides to bool. Every other
        /// binary node converts both sides to double, so with an int Age, "Age &gt; 3" becomes
        /// (double)__me.Age &gt; (double)3.
        /// </summary>
        private Expression BinaryExpressionWrapper(BinaryExpression baseExpression, Expression leftExpression, Expression rightExpression)
        {
            MethodInfo matchingMethod;
            switch (baseExpression.NodeType)
            {
                case ExpressionType.Equal:
                    matchingMethod = typeof(EqualityOperator).GetMethod("CustomEqualityCompare", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(object), typeof(object) }, null);
                    if (matchingMethod == null) throw new CalcEngineException("BinaryExpressionWrapper ToBool CustomEqualityCompare method not found");
                    break;
                case ExpressionType.NotEqual:
                    matchingMethod = typeof(NotEqualOperator).GetMethod("CustomInequalityCompare", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(object), typeof(object) }, null);
                    if (matchingMethod == null) throw new CalcEngineException("BinaryExpressionWrapper ToBool CustomInequalityCompare method not found");
                    break;
                default:
                    if (baseExpression.NodeType == ExpressionType.AndAlso || baseExpression.NodeType == ExpressionType.OrElse)
                    {
                        //Left-to-bool
                        leftExpression = ObjectExpressionToBool(leftExpression);
                        rightExpression = ObjectExpressionToBool(rightExpression);
                    }
                    else
                    {
                        //All object operator
                        leftExpression = ObjectExpressionToDouble(leftExpression);
                        rightExpression = ObjectExpressionToDouble(rightExpression);
                    }
                    //Use let the framework sort out the types
                    return Expression.MakeBinary(baseExpression.NodeType, leftExpression, rightExpression);
            }


            leftExpression = ObjectExpressionToObject(leftExpression);
            rightExpression = ObjectExpressionToObject(rightExpression);

            // IsLiftedToNull is copied from the parsed node, and the method found above replaces
            // the default comparison.
            return Expression.MakeBinary(baseExpression.NodeType, leftExpression, rightExpression,
                     baseExpression.IsLiftedToNull, matchingMethod);
        }

        private Expression ObjectExpressionToObject(Expression leftExpression)
        {
            if (leftExpression.Type == typeof(object)) return leftExpression;

            return Expression.Convert(leftExpression, typeof(object));
        }

        /// <summary>
        /// A dynamic result is typed object, and a convert from object to double only unboxes,
        /// which fails for a boxed int. Convert.ChangeType first turns the value into a boxed
        /// double. Other types get an ordinary numeric convert.
        /// </summary>
        private Expression ObjectExpressionToDouble(Expression leftExpression)
        {
            if (leftExpression.Type == typeof(double)) return leftExpression;

            //Convert.ToDouble() seems to call anything with our wrappedObject with ToString()
            //but we already checked for doubles, so if it is a double we can directly return
            if (leftExpression is DynamicExpression)
            {
                leftExpression = Expression.Call(typeof(Convert).GetMethod("ChangeType", new[] { typeof(Object), typeof(TypeCode) }), leftExpression, Expression.Constant(Type.GetTypeCode(typeof(double))));
            }

            return Expression.Convert(leftExpression, typeof(double));
        }

        /// <summary>
        /// Works like the double case with TypeCode.Boolean, so a dynamic value such as 1 or "true"
        /// becomes a bool.
        /// </summary>
        private Expression ObjectExpressionToBool(Expression leftExpression)
        {
            if (leftExpression.Type == typeof(bool)) return leftExpression;

            if (leftExpression is DynamicExpression)
            {
                leftExpression = Expression.Call(typeof(Convert).GetMethod("ChangeType", new[] { typeof(Object), typeof(TypeCode) }), leftExpression, Expression.Constant(Type.GetTypeCode(typeof(bool))));
            }

            return Expression.Convert(leftExpression, typeof(bool));
        }

        /// <summary>
        /// Searches for the parameter the rebased body uses and returns the first one found. Binary
        /// nodes check their direct sides, a dynamic or unary left side, a unary right side, then
        /// both subtrees, and throw if those hold parameters with different names. Member and unary
        /// nodes follow their source, and a dynamic node returns its first argument if that is a
        /// parameter. A method call with arguments searches only its arguments; one without
        /// searches its instance.
        /// </summary>
        private ParameterExpression FindParameterExpression(Expression anyExpression)
        {
            if (anyExpression == null) return null;

            if (anyExpression is BinaryExpression)
            {
                var be = anyExpression as BinaryExpression;
                if (be.Left is ParameterExpression)
                    return (be.Left as ParameterExpression);
                if (be.Right is ParameterExpression)
                    return (be.Right as ParameterExpression);

                if (be.Left is DynamicExpression)
                {
                    var dynMethod = be.Left as DynamicExpression;
                    return FindParameterExpression(dynMethod.Arguments[0]);
                }

                if (be.Left is UnaryExpression)
                {
                    var ue = be.Left as UnaryExpression;
                    var s = FindParameterExpression(ue.Operand);
                    if (s != null) return s;
                }

                if (be.Right is UnaryExpression)
                {
                    var ue = be.Right as UnaryExpression;
                    var e = FindParameterExpression(ue.Operand);
                    if (e != null) return e;
                }

                var exp = FindParameterExpression(be.Left);
                var rexp = FindParameterExpression(be.Right);
                if (exp != null && rexp != null && exp.Name != rexp.Name)
                    throw new Exception("Multiple parameters in binary expression: \"" + exp.Name + "\" & \"" + rexp.Name + "\"");

                return exp ?? rexp;
            }
            if (anyExpression is ParameterExpression)
            {
                return anyExpression as ParameterExpression;
            }
            if (anyExpression is MemberExpression)
            {
                var me = anyExpression as MemberExpression;
                return FindParameterExpression(me.Expression);
            }
            if (anyExpression is DynamicExpression)
            {
                return (anyExpression as DynamicExpression).Arguments[0] as ParameterExpression;
            }
            if (anyExpression is UnaryExpression)
            {
                var ue = anyExpression as UnaryExpression;
                return FindParameterExpression(ue.Operand);
            }
            if (anyExpression is MethodCallExpression)
            {
                var mex = anyExpression as MethodCallExpression;
                if (mex.Arguments.Count == 0)
                    return FindParameterExpression(mex.Object);

                foreach (var argument in mex.Arguments)
                {
                    var p = FindParameterExpression(argument);
                    if (p != null) return p;
                }
            }

            return null;
        }
    }
}
