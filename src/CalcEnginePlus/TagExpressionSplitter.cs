/*
 * Splits a list of expressions into their separate source texts. It wraps the list in braces,
 * tokenizes it with a throwaway parser and reads each parsed argument's OriginalExpression.
 */
using System;
using System.Collections.Generic;

namespace CalcEnginePlus
{
    public class TagExpressionSplitter
    {
        public TagExpressionSplitter()
        {
        }

        public List<String> SeparateExpressions(String expressionList, Boolean allowSpacesInNames = false)
        {
            var parser = new Parser();
            var expressions = new List<String>();

            try
            {
                parser.AllowSpacesInNames = allowSpacesInNames;
                var funcExpression = '{' + expressionList + '}';

                Queue<String> expProgram = parser.TokenizeExpression(funcExpression);

                foreach (var operand in parser.GetExpressionParser().ParseArguments(expProgram, null, null, null, null))
                {

                    // Only an operand whose type is exactly ErrorOperand stops the split, with an
                    // exception carrying its message and text.
                    if (operand.GetType() == typeof(ErrorOperand))
                        throw new CalcEngineException(operand.ErrorMessage + ": " + operand.OriginalExpression);

                    expressions.Add(operand.OriginalExpression);
                }
            }
            finally
            {
                // Empties the throwaway parser's cache.
                parser.Dispose();
            }

            return expressions;
        }

    }
}
