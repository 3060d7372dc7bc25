/*
 * Carries a calculation-engine failure with four optional text fields on top of the usual message
 * and inner exception: what happened, what is affected, what to do, and support details. The
 * fields are plain settable properties, so callers fill them through the six-argument constructor
 * or through an object initializer after a shorter constructor.
 */
namespace CalcEnginePlus
{
    #region using directives

    using System;

    #endregion

    /// <summary>
    /// Exception raised by the calculation engine, describing what happened, what is affected and what to do.
    /// </summary>
    public class CalcEngineException : Exception
    {
        private string whatHappened;

        private string whatIsAffected;

        private string whatToDo;

        private string supportInfo;

        public CalcEngineException()
        {
        }

        public CalcEngineException(string message)
            : base(message)
        {
        }

        public CalcEngineException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Only this constructor sets the four extra fields. The shorter ones leave them null until
        /// a setter runs, as in the parser, which sets three and leaves SupportInfo unset.
        /// </summary>
        public CalcEngineException(string message, Exception inner, string whatHappened, string whatIsAffected, string whatToDo, string supportInfo)
            : base(message, inner)
        {
            this.WhatHappened = whatHappened;
            this.WhatIsAffected = whatIsAffected;
            this.WhatToDo = whatToDo;
            this.SupportInfo = supportInfo;
        }

        public string WhatHappened
        {
            get { return this.whatHappened; }
            set { this.whatHappened = value; }
        }

        public string WhatIsAffected
        {
            get { return this.whatIsAffected; }
            set { this.whatIsAffected = value; }
        }

        public string WhatToDo
        {
            get { return this.whatToDo; }
            set { this.whatToDo = value; }
        }

        public string SupportInfo
        {
            get { return this.supportInfo; }
            set { this.supportInfo = value; }
        }
    }
}
