using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public static class ObjectActivatorHelper
    {
        public delegate T ObjectActivator<T>(params object[] args);

        /// <summary>
        /// Compiles a delegate that calls ctor with arguments taken by position from an object
        /// array. Compiling is costly, so callers gain only by caching and reusing the result.
        /// </summary>
        public static ObjectActivator<T> GetActivator<T>(ConstructorInfo ctor)
        {
            Type type = ctor.DeclaringType;
            ParameterInfo[] paramsInfo = ctor.GetParameters();

            //create a single param of type object[]
            ParameterExpression param =
                Expression.Parameter(typeof(object[]), "args");

            var argsExp =
                new Expression[paramsInfo.Length];

            //pick each arg from the params array 
            //and create a typed expression of them
            for (int i = 0; i < paramsInfo.Length; i++)
            {
                Expression index = Expression.Constant(i);
                Type paramType = paramsInfo[i].ParameterType;

                Expression paramAccessorExp =
                    Expression.ArrayIndex(param, index);

                // Convert unboxes value types and casts references. A wrong argument type or too
                // few arguments throws when the delegate runs, not here.
                Expression paramCastExp =
                    Expression.Convert(paramAccessorExp, paramType);

                argsExp[i] = paramCastExp;
            }

            //make a NewExpression that calls the
            //ctor with the args we just created
            NewExpression newExp = Expression.New(ctor, argsExp);

            //create a lambda with the New
            //Expression as body and our param object[] as arg
            LambdaExpression lambda =
                Expression.Lambda(typeof(ObjectActivator<T>), newExp, param);

            //compile it
            ObjectActivator<T> compiled = (ObjectActivator<T>)lambda.Compile();
            return compiled;
        }
    }
}
