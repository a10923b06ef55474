/*
 * Reflection helpers for enums: reading a value from an attribute on an enum member, and listing a
 * type's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class EnumExtensions
    {
        public static TExpected GetAttributeValue<T, TExpected>(this Enum enumeration, Func<T, TExpected> expression)
            where T : Attribute
        {
            // The value must name one declared member; SingleOrDefault throws if that member
            // carries more than one T.
            T attribute = enumeration.GetType()
                .GetMember(enumeration.ToString())
                .FirstOrDefault(member => member.MemberType == System.Reflection.MemberTypes.Field)
                .GetCustomAttributes(typeof(T), false)
                .Cast<T>()
                .SingleOrDefault();

            return attribute == null ? default(TExpected) : expression(attribute);
        }

        public static IList<T> GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }
}
