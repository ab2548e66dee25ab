/*
 * Lets property-change notifications name a property through a lambda such as p => p.TileID; the
 * member name is read from the expression tree and passed to RaisePropertyChanged.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using DataManSL.Core.Demo.Models;


namespace WEB_CLIENT_CC.SearchControls
{
    public static class ObservableBaseEx
    {
        public static void RaisePropertyChanged<T, TProperty>(this T observableBase, Expression<Func<T, TProperty>> expression) where T : ObservableBase
        {
            observableBase.RaisePropertyChanged(observableBase.GetPropertyName(expression));
        }

        public static string GetPropertyName<T, TProperty>(this T owner, Expression<Func<T, TProperty>> expression)
        {
            // A lambda that returns a value-type property as object wraps the member access in a
            // Convert UnaryExpression, so that node is unwrapped. Anything else, such as p =>
            // p.TileID + 1, throws ArgumentException.
            var body = expression.Body as MemberExpression;

            if (body == null)
            {
                var unaryExpression = expression.Body as UnaryExpression;
                if (unaryExpression != null)
                {
                    body = unaryExpression.Operand as MemberExpression;
                    if (body == null)
                    {
                        throw new ArgumentException("Invalid property expression.", "expression");
                    }
                }
                else
                {
                    throw new ArgumentException("Invalid property expression.", "expression");
                }
            }

            // Only the final member name is returned, so p => p.A.B gives B.
            var propertyName = body.Member.Name;
            return propertyName;
        } 
    }

}
