/*
 * Walks an element tree by reflection and collects descendants of type T. A node with a property
 * named Children has each child searched recursively, and the child is then added if it is a T. A
 * node without Children is followed through its Content property instead. A single result list is
 * shared through the whole recursion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class ElementExtension
    {
        public static List<T> FindElementChildren<T>(
            this Element parentElement
            , Element whereSearch
            , List<T> result = null
        )
        {
            try
            {
                // Callers normally omit result, and each recursive call passes the same list so
                // all matches land in it.
                result = result ?? new List<T>();

                var properties = whereSearch.GetType()
                    .GetRuntimeProperties();

                var propertiesArray = properties as PropertyInfo[] ?? properties.ToArray();

                var contentPropertyProperty = propertiesArray.FirstOrDefault(w => w.Name == nameof(ContentPage.Content));
                var childrenPropertyProperty =
                    propertiesArray.FirstOrDefault(w => w.Name == "Children");

                // Children takes precedence, so Content is followed only when no Children property
                // exists. The Content element itself is searched but never added, and neither is
                // the starting element.
                if (childrenPropertyProperty == null)
                {
                    if (contentPropertyProperty != null)
                    {
                        if (contentPropertyProperty.GetValue(whereSearch) is Element currentItem)
                            parentElement.FindElementChildren<T>(currentItem, result);
                    }

                    return result;
                }

                if (childrenPropertyProperty.GetValue(whereSearch) is IEnumerable childrenAsEnumerable)
                {
                    foreach (var item in childrenAsEnumerable)
                    {
                        // A child's descendants are appended before the child itself, so deeper
                        // matches come earlier in the list.
                        if (item is Element element)
                            parentElement.FindElementChildren<T>(element, result);

                        if (item is T genericItem)
                        {
                            result.Add(genericItem);
                        }
                    }
                }

                return result;
            }
            catch
            {
                // Any reflection or getter failure at any depth throws away the partial results
                // and returns null, so callers must handle null.
                return null;
            }
        }
    }
}
