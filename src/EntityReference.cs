/*
 * Stands in a formula for another operand that the parser looks up by id, forwarding value, tags,
 * object collection, expression building and boolean status to that target. Nothing about the
 * target is cached: each member that needs it calls parser.LookupOperand again, so the reference
 * follows whatever the parser currently holds. When the lookup yields null, those members throw a
 * CalcEngineException carrying WhatHappened, WhatIsAffected and WhatToDo texts, except As<T>,
 * which returns the default. The text form depends only on the stored name and the formatter
 * picked at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Operand that stands for another entity known to the parser by its id.
/// </summary>
internal sealed class EntityReference : Operand
{
    private readonly Parser parser;
    /// <summary>
    /// Fixed at construction from formatKind and used only to render EntityName.
    /// </summary>
    private readonly TextTransform formatter;

    public EntityReference(object entityId, string entityName, Parser parser, TextTransform.FormatKind formatKind)
    {
        // String ids are upper-cased, so "abc" and "ABC" look up the same target; ids of other
        // types are kept as given.
        if (entityId is string)
            EntityId = (entityId as string).ToUpper();
        else
            EntityId = entityId;

        EntityName = entityName;
        this.parser = parser;

        switch (formatKind)
        {
            case TextTransform.FormatKind.Name:
                formatter = new NameFormatter();
                break;
            case TextTransform.FormatKind.Default:
                formatter = new DefaultFormatter();
                break;
            // Any kind other than Name or Default renders the name through IdentityTransform.
            default:
                formatter = new IdentityTransform();
                break;
        }
    }

    public override HashSet<string> RequiredTags
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateUnresolvedException(ResourceStrings.io(1746000151));
            return target.RequiredTags;
        }
    }

    public override HashSet<string> RequiredEntities
    {
        // Only this reference's own name is reported, not the entities the target itself needs.
        get { return new HashSet<string> { EntityName }; }
    }

    public Operand ResolveTarget()
    {
        return parser.LookupOperand(EntityId);
    }

    public override HashSet<T> OperandsOfType<T>()
    {
        Operand target = ResolveTarget();
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000151));
        return target.OperandsOfType<T>();
    }

    public override T As<T>()
    {
        Type requestedType = typeof(T);
        Operand target = ResolveTarget();
        // IsInstanceOfType is false for a null target, so an unresolved reference gives default(T)
        // instead of throwing.
        if (requestedType.IsInstanceOfType(target))
            return target as T;
        return default(T);
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        Operand target = parser.LookupOperand(EntityId);
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000151));
        return target.BuildExpression(parameters);
    }

    internal override HashSet<object> CollectObjects()
    {
        Operand target = ResolveTarget();
        if (target == null)
            throw CreateUnresolvedException(ResourceStrings.io(1746000439));

        // The result holds this id together with every object the target collects.
        HashSet<object> objects = new HashSet<object> { EntityId };
        objects.UnionWith(target.CollectObjects());
        return objects;
    }

    public override double Result
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateMissingTargetException();

            double value = target.Result;
            // The target's error text overwrites this operand's own, so a NaN value carries the
            // target's reason.
            ErrorMessage = target.ErrorMessage;
            return value;
        }
    }

    public override bool IsBooleanOperator
    {
        get
        {
            Operand target = ResolveTarget();
            if (target == null)
                throw CreateMissingTargetException();
            return target.IsBooleanOperator;
        }
        protected set
        {
            base.IsBooleanOperator = value;
        }
    }

    public override string ToString()
    {
        return formatter.Transform(EntityName);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }

    /// <summary>
    /// Builds the exception for a failed lookup; the message passed in varies by member, while the
    /// three guidance texts embed EntityId.
    /// </summary>
    private CalcEngineException CreateUnresolvedException(string message)
    {
        return new CalcEngineException(message)
        {
            WhatHappened = ResourceStrings.io(1746000181) + EntityId + ResourceStrings.io(1746000165),
            WhatIsAffected = ResourceStrings.io(1746000614) + EntityId + ResourceStrings.io(1746000516),
            WhatToDo = ResourceStrings.io(1746000551)
        };
    }

    private CalcEngineException CreateMissingTargetException()
    {
        return new CalcEngineException(ResourceStrings.io(1746000848) + EntityId + ResourceStrings.io(1746000844))
        {
            WhatHappened = ResourceStrings.io(1746000866) + EntityId + ResourceStrings.io(1746000774),
            WhatIsAffected = ResourceStrings.io(1746000181) + EntityId + ResourceStrings.io(1746000721),
            WhatToDo = ResourceStrings.io(1746000660)
        };
    }
}
