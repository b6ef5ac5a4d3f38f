using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// Utility class for Reflection, metadata can be obtained from object properties and methods, as well the metadata of a MethodInfo or PropertyInfo.
    /// 
    /// This class represents a helper with no dependencies.
    /// </summary>
    public static class StaticReflection
    {
        #region Property Function

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// The name of the member pointing to by the provided expression.
        /// </returns>
        public static string GetMemberName<T>(this T instance, Expression<Func<T, object>> expression)
        {
            object memberInfo;
            // TMember is inferred as object, which turns off the member-info type check inside.
            return instance.GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the member info of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// The member info of the member pointing to by the provided expression.
        /// </returns>
        public static TMember GetMember<T, TMember>(this T instance, Expression<Func<T, object>> expression) where TMember : class
        {
            TMember memberInfo;
            // TMember must be MemberInfo for a member access, or MethodInfo for a call, or an
            // ArgumentException is thrown.
            instance.GetMemberName(expression, out memberInfo);
            return memberInfo;
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<T, TMember>(this T instance, Expression<Func<T, object>> expression, out TMember memberInfo) where TMember : class
        {
            // The instance is used only so the call can be written as an extension method; its
            // value is never read.
            return StaticReflection.GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        public static string GetMemberName<T>(Expression<Func<T, object>> expression)
        {
            object memberInfo;
            return GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the member info of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The member info of the member pointing to by the provided expression.</returns>
        public static TMember GetMember<T, TMember>(Expression<Func<T, object>> expression) where TMember : class
        {
            TMember memberInfo;
            GetMemberName(expression, out memberInfo);
            return memberInfo;
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<T, TMember>(Expression<Func<T, object>> expression, out TMember memberInfo) where TMember : class
        {
            if (expression == null) throw new ArgumentNullException("expression");
            // Only the body is read; the lambda is never compiled or run.
            return GetMemberNameInternal(expression.Body, out memberInfo);
        }

        #endregion

        #region Action Function

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        public static string GetMemberName<T>(this T instance, Expression<Action<T>> expression)
        {
            object memberInfo;
            return instance.GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the member info of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>The member info of the member pointing to by the provided expression.</returns>
        public static TMember GetMember<T, TMember>(this T instance, Expression<Action<T>> expression) where TMember : class
        {
            TMember memberInfo;
            instance.GetMemberName(expression, out memberInfo);
            return memberInfo;
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<T, TMember>(this T instance, Expression<Action<T>> expression, out TMember memberInfo) where TMember : class
        {
            return StaticReflection.GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        public static string GetMemberName<T>(Expression<Action<T>> expression)
        {
            object memberInfo;
            return GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the member info of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The member info of the member pointing to by the provided expression.</returns>
        public static TMember GetMember<T, TMember>(Expression<Action<T>> expression) where TMember : class
        {
            TMember memberInfo;
            GetMemberName(expression, out memberInfo);
            return memberInfo;
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<T, TMember>(Expression<Action<T>> expression, out TMember memberInfo) where TMember : class
        {
            if (expression == null) throw new ArgumentNullException("expression");
            // For an Action lambda the body is usually a method call, so TMember must be
            // MethodInfo there.
            return GetMemberNameInternal(expression.Body, out memberInfo);
        }

        #endregion

        #region Action Function

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        public static string GetMemberName(Expression<Action> expression)
        {
            object memberInfo;
            return GetMemberName(expression, out memberInfo);
        }

        /// <summary>
        /// Gets the member info of the member pointing to by the provided expression.
        /// </summary>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The member info of the member pointing to by the provided expression.</returns>
        public static TMember GetMember<TMember>(Expression<Action> expression) where TMember : class
        {
            TMember memberInfo;
            GetMemberName(expression, out memberInfo);
            return memberInfo;
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<TMember>(Expression<Action> expression, out TMember memberInfo) where TMember : class
        {
            if (expression == null) throw new ArgumentNullException("expression");
            return GetMemberNameInternal(expression.Body, out memberInfo);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberNameInternal<TMember>(Expression expression, out TMember memberInfo) where TMember : class
        {
            if (expression == null) throw new ArgumentNullException("expression");

            // Object means the caller only wants the name, so any member kind is allowed.
            var tmemberInfoIsMemberInfo = typeof(TMember) != typeof(object);

            var memberExpression = expression as MemberExpression;
            if (memberExpression != null)
            {
                // The type must be MemberInfo exactly; PropertyInfo or FieldInfo are rejected here
                // even though the member is one.
                if (tmemberInfoIsMemberInfo && typeof(TMember) != typeof(MemberInfo))
                {
                    throw new ArgumentException("memberInfo");
                }
                // The out value is set on every successful path; errors throw, so a caller never
                // sees it unset.
                memberInfo = memberExpression.Member as TMember;
                return memberExpression.Member.Name;
            }
            var methodExpression = expression as MethodCallExpression;
            if (methodExpression != null)
            {
                if (tmemberInfoIsMemberInfo && typeof(TMember) != typeof(MethodInfo))
                {
                    throw new ArgumentException("memberInfo");
                }
                memberInfo = methodExpression.Method as TMember;
                return methodExpression.Method.Name;
            }
            // Value-type members in a Func<T, object> lambda come wrapped in a Convert node, e.g.
            // x => x.Id for an int.
            var unaryExpression = expression as UnaryExpression;
            if (unaryExpression != null)
                return GetMemberName(unaryExpression, out memberInfo);
            // Constants, calculations and other nodes throw here.
            throw new ArgumentException("Invalid expression");
        }

        /// <summary>
        /// Gets the name of the member pointing to by the provided expression and writes the member info to the specified
        /// out parameter.
        /// </summary>
        /// <typeparam name="TMember">The type of the member.</typeparam>
        /// <param name="unaryExpression">The expression.</param>
        /// <param name="memberInfo">If successful, a reference to the member info of the member, may be NULL on failure.</param>
        /// <returns>The name of the member pointing to by the provided expression.</returns>
        private static string GetMemberName<TMember>(UnaryExpression unaryExpression, out TMember memberInfo) where TMember : class
        {
            // Only one level is unwrapped; an operand that is itself unary is rejected.
            var tmemberInfoIsMemberInfo = typeof(TMember) != typeof(object);

            if (unaryExpression.Operand is MethodCallExpression)
            {
                if (tmemberInfoIsMemberInfo && typeof(TMember) != typeof(MethodInfo))
                {
                    throw new ArgumentException("memberInfo");
                }
                var method = (MethodCallExpression)unaryExpression.Operand;
                memberInfo = method.Method as TMember;
                return method.Method.Name;
            }

            if (unaryExpression.Operand is MemberExpression)
            {
                if (tmemberInfoIsMemberInfo && typeof(TMember) != typeof(MemberInfo))
                {
                    throw new ArgumentException("memberInfo");
                }
                var property = (MemberExpression)unaryExpression.Operand;
                memberInfo = property.Member as TMember;
                return property.Member.Name;
            }
            throw new ArgumentException("Invalid expression");
        }

        #endregion
    }
}
