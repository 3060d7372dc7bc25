/*
 * Collects wrapped arguments for a function and records an error, rather than throwing, once the
 * count passes maxArgs.
 */
using System;
using System.Collections.Generic;

namespace CalcEnginePlus.VectorOperators
{
    public class GenericArgFunction
    {
        protected long minArgs;
        protected long maxArgs;
        protected List<GenericArgument> operandList = new List<GenericArgument>();
        private string _errorMessage;

        public GenericArgFunction()
        {           
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        internal void AddArgument(Object value)
        {
            GenericArgument o = new GenericArgument(value);
            operandList.Add(o);
            o.SetFunction(this);
            // The argument is still kept. maxArgs stays 0 unless a subclass sets it, and in that
            // case even the first argument records the error.
            if (operandList.Count > maxArgs)
            {
                ErrorMessage = "This function has reached its limit of arguments: " + maxArgs;
            }
        }
    }
}
