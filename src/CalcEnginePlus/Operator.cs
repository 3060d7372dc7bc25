#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

#endregion

namespace CalcEnginePlus
{
    /// <summary>
    /// Abstract base class for operators that can be contained inside the ParseTree class
    /// </summary>
    public abstract class Operator : Operand
    {
        #region data field definitions

        /// <summary>
        /// Protected setting that defines the minimum number of args that this Operator requires.
        /// </summary>
        protected long minArgs;

        /// <summary>
        /// Protected setting that defines the maximum number of args that this Operator requires.
        /// </summary>
        protected long maxArgs;

        /// <summary>
        /// Operator precedence level.
        /// </summary>
        protected int precedence = 100;

        /// <summary>
        /// List of operands that this Operator class contains.
        /// </summary>
        public List<Operand> operandList = new List<Operand>();

        /// <summary>
        /// Reference to this Operand's owner Operand.
        /// </summary>
        private Operand ownerOperand;

        #endregion

        #region Class constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected Operator()
        {
        }
        #endregion

        /// <summary>
        /// Add a new Operand, either Operator or Operand.
        /// </summary>
        /// <param name="op"></param>
        public void Append(Operand op)
        {
            operandList.Add(op);
            op.SetOwnerOperator(this);        // let Operand know that it has an optional owner
            // check if maximum exceeded
            if (operandList.Count > maxArgs)
            {
                ErrorMessage = "Error: Too many operands. Maximum is " + maxArgs;
            }
        }

        /// <summary>
        /// Remove the last operand from the internal list.
        /// </summary>
        public Operand RemoveLast()
        {
            if (operandList.Count == 0)
                return null;
            Operand op = operandList[operandList.Count - 1];
            operandList.RemoveAt(operandList.Count - 1);
            return op;
        }

        /// <summary>
        /// Read-Only property returns Operator's operator precedence level.
        /// </summary>
        public int Precedence => precedence;


        #region methods and properties that subclasses should NOT override

        /// <summary>
        /// Each Operator subclass can have any number of Operands; the UNION of the
        /// RequiredTags for its child Operands are returned for all Operands in the
        /// subtree(s) of this Operator.
        /// </summary>
        public override HashSet<string> RequiredTags
        {
            get
            {
                HashSet<string> tags = new HashSet<string>();
                foreach (Operand op in operandList)
                    tags.UnionWith(op.RequiredTags);
                return tags;
            }
        }

        /// <summary>
        /// Returns all non-tag entities used in the subtree(s) of this Operator.
        /// </summary>
        public override HashSet<string> RequiredEntities
        {
            get
            {
                HashSet<string> entities = new HashSet<string>();
                foreach (Operand op in operandList)
                    entities.UnionWith(op.RequiredEntities);
                return entities;
            }
        }

        public override HashSet<T> OperandsOfType<T>() 
        {
            var operands = new HashSet<T>();
            foreach (Operand op in operandList)
                operands.UnionWith(op.OperandsOfType<T>());
            return operands;
        }

        internal override HashSet<object> CollectObjects()
        {
            HashSet<object> entities = new HashSet<object>();
            foreach (Operand op in operandList)
                entities.UnionWith(op.CollectObjects());
            return entities;
        }

        public override bool ClearErrorAndCheckArgCounts()
        {
            ErrorMessage = null;
            if (operandList.Count < minArgs)
            {
                ErrorMessage =  minArgs <= 1 ? "Too few arguments -- 1 at least required" : "Too few arguments -- " + minArgs + " at least required";
                return false;
            }
            if (operandList.Count > maxArgs)
            {
                ErrorMessage = "Error: Too many operands. Maximum is " + maxArgs;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared code for subclasses that accept either a datetime or a formatted datetime
        /// string as an operand and need to convert that into a .NET datetime.
        /// </summary>
        protected DateTime ConvertOperandToDateTime(Operand op)
        {
            if (!ClearErrorAndCheckArgCounts()) 
                return DateTime.MinValue;
            DateTime datetime;
            if (op is IDateTimeProvider)
            {
                datetime = (op as IDateTimeProvider).GetDateTime();
                if (op.HasError)
                {
                    // propagate error to the top of the parse tree
                    ErrorMessage += op.ErrorMessage;
                    return DateTime.MinValue;
                }
            }
            else
            {
                double operandResult = op.Result;
                if (double.IsNaN(operandResult)) // some error processing in lower subtree
                {
                    // propagate error to the top of the parse tree
                    ErrorMessage += op.ErrorMessage;
                    return DateTime.MinValue;
                }
                // we can convert the double into a DateTime:
                datetime = DateTime.FromOADate(operandResult);
            }
            return datetime;
        }

        #endregion


        #region methods and properties for subclasses to use

        /// <summary>
        /// Returns the list of child operands of this Operator.
        /// </summary>
        public List<Operand> OperandList
        {
            get => operandList;
        }

        /// <summary>
        /// Gets or sets the closest owner Operand of this Operator.
        /// </summary>
        protected Operand OwnerOperand
        {
            get
            {
                return ownerOperand;
            }
            set
            {
                ownerOperand = value;
            }
        }

        #endregion

        internal override void PropagateOwner(Operand op)
        {
            if (TryClaimOwner(op))
            {
                // Also apply to each of the child Operands
                foreach (Operand candidateOperand in OperandList)
                    candidateOperand.PropagateOwner(op);
            }
        }
        
        /// <summary>
        /// Sets ownerOperand to op if it is not already set; returns true if success and
        /// false if it was already set. Idea is to keep the first owner operand that is
        /// found when walking the tree using PropagateOwner to pass along reference
        /// to closest parent Operand.
        /// </summary>
        internal override bool TryClaimOwner(Operand op)
        {
            if (OwnerOperand == null)
            {
                OwnerOperand = op;
                return true;
            }
            return false;
        }

        internal void AlignParameters(ref Expression expLeft, ref Expression expRight)
        {
            if (expLeft.NodeType == ExpressionType.Parameter && expLeft.Type == typeof(object))
            {
                ParameterExpression pExpLeft = expLeft as ParameterExpression;
                expLeft = Expression.Parameter(expRight.Type, pExpLeft.Name);
            }

            if (expRight.NodeType == ExpressionType.Parameter && expRight.Type == typeof(object))
            {
                ParameterExpression pExpRight = expRight as ParameterExpression;
                expRight = Expression.Parameter(expLeft.Type, pExpRight.Name);
            }

            if (expLeft.Type == typeof(object) && expRight.Type == typeof(object))
            {
                ParameterExpression pExpLeft = expLeft as ParameterExpression;
                expLeft = Expression.Parameter(typeof(System.Double), pExpLeft.Name);
                ParameterExpression pExpRight = expRight as ParameterExpression;
                expRight = Expression.Parameter(typeof(System.Double), pExpRight.Name);
            }
        }

        internal static TypeCode NormalizeTypeCode(object val)
        {
            if (val == null)
                return TypeCode.DBNull;
            var typeCode = Type.GetTypeCode(val.GetType());
            // use double as the representative for all numeric datatypes
            switch (typeCode)
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return TypeCode.Double;
                default:
                    return typeCode;
            }
        }
    }
}
