#region Namespaces

using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

#endregion


namespace CalcEnginePlus
{
    /// <summary>
    /// Abstract base class that represents an operand in an expression.
    /// </summary>
    public abstract class Operand : IResultFormatter
    {
        #region property fields

        private string _FormatString = ">Result = {0}\n>Error = {1}";
        private object _EntityId;
        private Operator _parentOperator;
        private bool _HasError = false;
        private string _ErrorMessage;
        private bool _IsBooleanOperator = false;
        private bool _IsTag = false;
        private bool _IsStringLiteral = false;
        private string _EntityName;
        private string _OriginalExpression;
        private object _UserInfo;

        #endregion

        #region Abstract base class properties and methods
        
        /// <summary>
        /// Each operand subclass must return its result in the form of a double.
        /// </summary>
        public abstract double Result { get; }

        /// <summary>
        /// Returns a HashSet of the tags used by this operand and its children, or if there
        /// are no tags it returns an empty HashSet.
        /// </summary>
        public abstract HashSet<string> RequiredTags { get; }
        
        /// <summary>
        /// Returns a HashSet of the non-tag entities used by this operand and its
        /// children, or if there are no entities it returns an empty HashSet.
        /// </summary>
        public abstract HashSet<string> RequiredEntities { get; }

        internal abstract HashSet<object> CollectObjects();

        public abstract string ToStringWithEscapedTags();

        #endregion

        /// <summary>
        /// Empty HashSet of strings.
        /// </summary>
        protected readonly HashSet<string> emptyHashset = new HashSet<string>();
        
        /// <summary>
        /// Empty HashSet of objects.
        /// </summary>
        protected readonly HashSet<object> emptyObjectset = new HashSet<object>();
        
        /// <summary>
        /// Empty HashSet of Operands.
        /// </summary>
        protected readonly HashSet<Operand> emptyOperandSet = new HashSet<Operand>();

        /// <summary>
        /// For an explanation, see http://en.wikipedia.org/wiki/Expression_tree
        /// </summary>
        public Expression ExpressionTree
        {
            get
            {
                return BuildExpression(new Dictionary<string, ParameterExpression>());
            }
        }

        /// <summary>
        /// For an explanation, see http://en.wikipedia.org/wiki/Expression_tree
        /// </summary>
        internal virtual Expression BuildExpression(Dictionary<string, ParameterExpression> processedParameters) 
        {
            return null;
        }

        #region methods and properties for subclasses to override

        /// <summary>
        /// Default; subclasses can override.
        /// </summary>
        protected Operand() {}

        /// <summary>
        /// Creates an operand that carries the specified error message.
        /// </summary>
        protected Operand(string msg)
        {
            _ErrorMessage = msg;
            _HasError = true;
        }


        /// <summary>
        /// If true, operand has a boolean result type that can be used in a boolean expression.
        /// Default is false.
        /// </summary>
        public virtual bool IsBooleanOperator
        {
            get => _IsBooleanOperator;
            protected set => _IsBooleanOperator = value;
        }

        /// <summary>
        /// If true, the operand is a tag operand; default is false.
        /// </summary>
        public bool IsTag
        {
            get => _IsTag;
            protected set => _IsTag = value;
        }

        /// <summary>
        /// If true, the operand is a string literal; default is false.
        /// </summary>
        public bool IsStringLiteral
        {
            get => _IsStringLiteral;
            protected set => _IsStringLiteral = value;
        }


        /// <summary>
        /// Returns a set containing this operand if it is of type T, otherwise an empty set.
        /// Operator overrides this method to collect the results from all child operands.
        /// </summary>
        public virtual HashSet<T> OperandsOfType<T>() 
            where T : Operand
        {
            var operands = new HashSet<T>();
            if (typeof(T).IsInstanceOfType(this))
                operands.Add(this as T);
            return operands;
        }


        /// <summary>
        /// Clears the error state and returns true. Operator overrides this method to
        /// check that its child operands meet its argument count constraints.
        /// </summary>
        public virtual bool ClearErrorAndCheckArgCounts()
        {
            _ErrorMessage = null;
            _HasError = false;
            return true;
        }

        #endregion

        #region methods and properties that subclasses should NOT override

        /// <summary>
        /// Casts this Operand to the specified object type T, if possible, otherwise return null.
        /// </summary>
        public virtual T As<T>() where T : Operand
        {
            if (typeof(T).IsInstanceOfType(this))
                return this as T;
            return null;
        }

        /// <summary>
        /// Read-Only property returns true if there is an error from evaluating this subtree of the parse tree.
        /// </summary>
        public bool HasError
        {
            get => _HasError;
        }

        /// <summary>
        /// Read-Write property gets/sets an error message associated with this Operand.
        /// </summary>
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                _HasError = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Unique ID for this Operand.
        /// </summary>
        public object EntityId
        {
            get 
            {
                return _EntityId;
            }
            set { _EntityId = value; }
        }

        /// <summary>
        /// Name of this entity in the external object model.
        /// </summary>
        public string EntityName
        {
            get => _EntityName;
            set => _EntityName = value;
        }

        /// <summary>
        /// Original expression string used to generate the parse tree.
        /// </summary>
        public string OriginalExpression
        {
            get => _OriginalExpression;
            set => _OriginalExpression = value;
        }

        /// <summary>
        /// User-defined information.
        /// </summary>
        public object UserInfo
        {
            get => _UserInfo;
            set => _UserInfo = value;
        }

        /// <summary>
        /// Returns the Operator that contains this Operand, or null if there is none.
        /// </summary>
        internal Operator GetOwnerOperator()
        {
            return _parentOperator;
        }

        /// <summary>
        /// Sets the Operator that contains this Operand.
        /// </summary>
        /// <param name="value"></param>
        internal void SetOwnerOperator(Operator value)
        {
            _parentOperator = value;
        }

        /// <summary>
        /// True if this Operand has its containing Operator set.
        /// </summary>
        internal bool HasOwnerOperator()
        {
            return _parentOperator != null;
        }

        /// <summary>
        /// Sets the format string used by FormatResult() that defines how the
        /// calculation result string is formatted. The format string uses standard
        /// .NET format string specifications for the result value. For example:
        /// 
        ///     FormatString = "{0:c}";    // to format Value as currency
        ///     FormatString = "{0:n}";    // to format Value as number with thousands separators
        ///     FormatString = "{0,8:n}";  // to format Value as number with thousands separators and field width 8
        ///     FormatString = "{0:n8}";   // to format Value as number with a precision of 8 decimal places
        ///     FormatString = "{0}";      // to format only the Value property with default general format
        ///     
        /// Please see .NET documentation for details about other ways to customize the output format
        /// via the format string.
        /// </summary>
        public virtual string FormatString
        {
            get => _FormatString;
            set => _FormatString = value;
        }

        /// <summary>
        /// Call this method after calling an Evaluate method to get the result as an output
        /// string formatted according to the FormatString property.
        /// </summary>
        public virtual string FormatResult()
        {
            return FormatResult(FormatString);
        }

        /// <summary>
        /// Call this method after calling an Evaluate method to get the result as an output
        /// string formatted according to the specified format string.
        /// </summary>
        public virtual string FormatResult(string format)
        {
            return string.Format(format, Result, ErrorMessage);
        }
        #endregion

        /// <summary>
        /// Passes the owner operand down the subtree; does nothing by default.
        /// </summary>
        internal virtual void PropagateOwner(Operand op)
        {
        }

        /// <summary>
        /// Tries to set the owner operand; returns false by default.
        /// </summary>
        internal virtual bool TryClaimOwner(Operand op)
        {
            return false;
        }
    }

}
