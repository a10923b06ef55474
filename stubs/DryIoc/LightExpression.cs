// A small stand-in for FastExpressionCompiler.LightExpression, the expressions DryIoc's
// factories return, since NuGet here does not serve it. Only constants are needed.
using System;

namespace FastExpressionCompiler.LightExpression
{
    public abstract class Expression
    {
        public abstract Type Type { get; }

        public static ConstantExpression Constant(object value, Type type) => new ConstantExpression(value, type);
    }

    public sealed class ConstantExpression : Expression
    {
        internal ConstantExpression(object value, Type type)
        {
            Value = value;
            Type = type;
        }

        public object Value { get; }

        public override Type Type { get; }
    }
}
