using System;

namespace CalcEnginePlus
{
    /// <summary>
    /// Simple container class to hold a tag name and its accompanying expression, 
    /// when tags come with a unique ID,  the ID is treated as the primary KEY 
    /// </summary>
    public class TagTuplet
    {
        private Object _uniqueTagId;
        private string _tagname;
        private string _expression;

        /// <summary>
        /// Simple container class to hold a tag name and its accompanying expression.  If uniqueId is provided, it will be treated as the primary key
        /// </summary>
        public TagTuplet(Object uniqueId, string tagname, string expression)
        {
            this.UniqueId = uniqueId;
            this.Tagname = tagname;
            this.Expression = expression;
        }

        public Object UniqueId
        {
            get { return _uniqueTagId; }
            set { _uniqueTagId = value; }
        }

        public string Tagname
        {
            get { return _tagname; }
            set { _tagname = value; }
        }

        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        public override string ToString()
        {
            return UniqueId + "," + Tagname + "," + Expression;
        }
    }
}
