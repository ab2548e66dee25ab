/*
 * Gets the property name from a lambda such as x => x.Name and uses it to raise change
 * notification, which avoids writing the name as a string literal.
 */
using System.Linq.Expressions;

namespace SETUP_UI.Common
{
    public static class ObservableBaseEx
    {
        public static void RaisePropertyChanged<T, TProperty>(
            this T observableBase, Expression<System.Func<T, TProperty>> expression)
            where T : ObservableBase
        {
            observableBase.RaisePropertyChanged(observableBase.GetPropertyName(expression));
        }

        public static string GetPropertyName<T, TProperty>(
            this T owner, Expression<System.Func<T, TProperty>> expression)
        {
            // A member access like x => x.Count, when TProperty is object, is wrapped in a Convert
            // node, so the UnaryExpression branch unwraps it. For x => x.A.B the outermost member
            // wins, giving "B".
            var memberEx = expression.Body as MemberExpression;
            if (memberEx == null)
            {
                var unary = expression.Body as UnaryExpression;
                if (unary != null)
                {
                    memberEx = unary.Operand as MemberExpression;
                    if (memberEx == null)
                    {
                        throw new System.ArgumentException("The expression must access a member.", "expression");
                    }
                }
                else
                {
                    throw new System.ArgumentException("The expression must access a member.", "expression");
                }
            }
            var name = memberEx.Member.Name;
            return name;
        }
    }
}
