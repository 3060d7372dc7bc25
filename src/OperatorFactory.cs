/*
 * Maps text tokens to infix operator objects. IsKnownFunction tells whether a name is one of the
 * recognised operator keys. CreateOperator takes the next token from a queue and returns a new
 * operator for it, or throws CalcEngineException. Both methods test the same 21 keys, most read
 * from ResourceStrings, so adding an operator means adding its key to both.
 */
using System;
using System.Collections.Generic;
using CalcEnginePlus;

sealed class OperatorFactory
{
    public static bool IsKnownFunction(string name)
    {
        // ToLower uses the current culture, so matching ignores case, and a key read from
        // resources that holds capitals could never match. A null name throws
        // NullReferenceException here.
        string key = name.ToLower();
        return key == ResourceStrings.GetString(1745994114)
            || key == ResourceStrings.GetString(1746001010)
            || key == ResourceStrings.GetString(1745996572)
            || key == ResourceStrings.GetString(1745995278)
            || key == ResourceStrings.GetString(1746001002)
            || key == ResourceStrings.GetString(1746000994)
            || key == ResourceStrings.GetString(1746000921)
            || key == ResourceStrings.GetString(1745994003)
            || key == ResourceStrings.GetString(1745995804)
            || key == ResourceStrings.GetString(1745994011)
            || key == ResourceStrings.GetString(1745996530)
            || key == ResourceStrings.GetString(1745996891)
            || key == "=="
            || key == ResourceStrings.GetString(1746000913)
            || key == ResourceStrings.GetString(1745994640)
            || key == ResourceStrings.GetString(1746000905)
            || key == ResourceStrings.GetString(1745994564)
            || key == ResourceStrings.GetString(1746000903)
            || key == "&"
            || key == ResourceStrings.GetString(1745994417)
            || key == ResourceStrings.GetString(1746000958);
    }

    public Operator CreateOperator(Queue<string> tokens)
    {
        // A null queue, an empty queue and a null token each raise CalcEngineException, with
        // WhatHappened, WhatIsAffected and WhatToDo text taken from resources.
        if (tokens == null)
        {
            throw new CalcEngineException(ResourceStrings.GetString(1746000948))
            {
                WhatHappened = ResourceStrings.GetString(1745996807),
                WhatIsAffected = ResourceStrings.GetString(1745997206),
                WhatToDo = ResourceStrings.GetString(1745997229)
            };
        }
        if (tokens.Count == 0)
        {
            throw new CalcEngineException(ResourceStrings.GetString(1746001401))
            {
                WhatHappened = ResourceStrings.GetString(1745997532),
                WhatIsAffected = ResourceStrings.GetString(1745997206),
                WhatToDo = ResourceStrings.GetString(1745997229)
            };
        }

        // The token is removed from the queue before it is matched, so it stays consumed even when
        // the unknown-token exception below is thrown.
        string token = tokens.Dequeue();
        if (token == null)
        {
            throw new CalcEngineException(ResourceStrings.GetString(1745997449))
            {
                WhatHappened = ResourceStrings.GetString(1746001292),
                WhatIsAffected = ResourceStrings.GetString(1745997206),
                WhatToDo = ResourceStrings.GetString(1745997229)
            };
        }

        string key = token.ToLower();
        // Keys are tested in order and the first match wins; each call creates a new operator
        // instance.
        if (key == ResourceStrings.GetString(1745994114)) return new AddOperator();
        if (key == ResourceStrings.GetString(1746001010)) return new SubtractOperator();
        if (key == ResourceStrings.GetString(1745996572)) return new MultiplyOperator();
        if (key == ResourceStrings.GetString(1745995278)) return new DivideOperator();
        // Two different keys both produce InfixPowerOperator, and two keys each likewise produce
        // EqualityOperator, LogicalAndOperator and LogicalOrOperator.
        if (key == ResourceStrings.GetString(1746000994)) return new InfixPowerOperator();
        if (key == ResourceStrings.GetString(1746000921)) return new InfixPowerOperator();
        if (key == ResourceStrings.GetString(1746001002)) return new ModulusOperator();
        if (key == ResourceStrings.GetString(1745994003)) return new GreaterThanOperator();
        if (key == ResourceStrings.GetString(1745995804)) return new GreaterOrEqualOperator();
        if (key == ResourceStrings.GetString(1745994011)) return new LessThanOperator();
        if (key == ResourceStrings.GetString(1745996530)) return new LessOrEqualOperator();
        if (key == ResourceStrings.GetString(1745996891)) return new NotEqualOperator();
        if (key == "==") return new EqualityOperator();
        if (key == ResourceStrings.GetString(1746000913)) return new EqualityOperator();
        if (key == ResourceStrings.GetString(1745994640)) return new LogicalAndOperator();
        if (key == ResourceStrings.GetString(1746000905)) return new LogicalAndOperator();
        if (key == ResourceStrings.GetString(1745994564)) return new LogicalOrOperator();
        if (key == ResourceStrings.GetString(1746000903)) return new LogicalOrOperator();
        // The single & maps to BitwiseAndOperator and == maps to EqualityOperator; these two keys
        // are literals rather than resource lookups.
        if (key == "&") return new BitwiseAndOperator();
        if (key == ResourceStrings.GetString(1745994417)) return new BitwiseOrOperator();
        if (key == ResourceStrings.GetString(1746000958)) return new XorOperator();

        // The unknown-token message embeds the token text as given, not the lowercased key.
        throw new CalcEngineException(ResourceStrings.GetString(1746001276))
        {
            WhatHappened = ResourceStrings.GetString(1746001176) + token + ResourceStrings.GetString(1746001192),
            WhatIsAffected = ResourceStrings.GetString(1745997206),
            WhatToDo = ResourceStrings.GetString(1746001663)
        };
    }
}
