namespace CalcEnginePlus
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Provide a base class with common methods used by the functions.
    /// Most CalcEngine systems provide their own functions that extend this methods. For those
    /// custom functions the System integrator is expected to use this class as the base class
    /// for the custom operator/function.
    /// </summary>
    public abstract class CustomFunction : Operator
    {
        protected CustomFunction()
        {
        }

        /// <summary>
        /// Gets a value indicating if a custom funciton treats its arguments as opaque strings
        /// rather than numbers (or bools) and should therefore be given a chance to 
        /// interpret arguments in quotes
        /// </summary>
        public virtual bool TreatArgsAsOpaqueStrings
        {
            get
            {
                return false;
            }
        }

        public long MaxArgs
        {
            get { return maxArgs; }
        }

        public long MinArgs
        {
            get { return minArgs; }
        }

        /// <summary>
        /// find all operands of the requested type within the expression, using depth-first search.
        /// </summary>
        /// <typeparam name="T">Template class type</typeparam>
        /// <returns>the operands of the requested type</returns>
        #region ICalcEngineFunctionSignature Members

        public override HashSet<T> OperandsOfType<T>()
        {
            var result = new HashSet<T>();

            // if this function is of type T append it to the list
            if (typeof(T).IsInstanceOfType(this))
            {
                result.Add(this as T);
            }

            // Add the operands of type T found by the base class.
            result.UnionWith(base.OperandsOfType<T>());

            return result;
        }

        public virtual bool AcceptStringArgument(string arg)
        {
            return false;
        }

        /// <summary>
        /// Return the contents of this Operator in string form such as "funcName(arg1, arg2,...)", so for example:
        /// f(7)
        /// </summary>
        /// <returns>the operator in string form</returns>
        public override string ToString()
        {
            var functionString = GetType().Name + "(";
            for (int i = 0; i < operandList.Count; i++)
            {
                if (i > 0)
                {
                    functionString += ",";
                }

                if (operandList[i] == null)
                {
                    // If an operand is missing, print a missing string - case 147030
                    functionString += "[NO ARGUMENT]";
                }
                else
                {
                    functionString += operandList[i].ToString();
                }
            }

            functionString += ")";

            return functionString;
        }

        public override string ToStringWithEscapedTags()
        {
            var functionString = GetType().Name + "(";
            for (int i = 0; i < operandList.Count; i++)
            {
                if (i > 0)
                {
                    functionString += ",";
                }

                if (operandList[i] == null)
                {
                    // If an operand is missing, print a missing string - case 147030
                    functionString += "[NO ARGUMENT]";
                }
                else
                {
                    functionString += operandList[i].ToStringWithEscapedTags();
                }
            }

            functionString += ")";

            return functionString;
        }
        #endregion
    }
}
