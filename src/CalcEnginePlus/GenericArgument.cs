namespace CalcEnginePlus
{
    #region using directives

    using CalcEnginePlus.VectorOperators;

    #endregion

    public class GenericArgument
    {
        private object argument;

        private GenericArgFunction genFunction;

        public GenericArgument(object o)
        {
            this.argument = o;
        }

        // Do NOT remove - part of the access methods to internal fields!
        internal GenericArgFunction GetFunction()
        {
            return genFunction;
        }

        // Do NOT remove - part of the access methods to internal fields!
        internal void SetFunction(GenericArgFunction value)
        {
            genFunction = value;
        }
    }
}
