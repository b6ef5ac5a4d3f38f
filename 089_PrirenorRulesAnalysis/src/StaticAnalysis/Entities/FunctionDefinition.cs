#region

using System;
using GOLD;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Definition of a defined function
    /// </summary>
    internal class FunctionDefinition
    {
        /// <summary>
        /// The name
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The defined scopes
        /// </summary>
        private string scopes = "";

        /// <summary>
        /// The scope
        /// </summary>
        private VariableScope scope;

        /// <summary>
        /// The full name
        /// </summary>
        /// <value>
        /// Gets the name.
        /// </value>
        internal string FullName => $"{name}({ParameterCount})";

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// Gets the position.
        /// </value>
        internal Position Position { get; private set; }

        /// <summary>
        /// Gets the parameter count.
        /// </summary>
        /// <value>
        /// Gets the parameter count.
        /// </value>
        internal int ParameterCount { get; private set; }

        /// <summary>
        /// Gets or sets the overrided scope setter.
        /// </summary>
        /// <value>
        /// The scope setter.
        /// </value>
        internal VariableScope Scope
        {
            get { return scope; }
            set
            {
                scope = value;
                // Every assignment is appended to scopes rather than replacing it, so ToString
                // lists each scope the function was given, in order.
                scopes = $"{scopes}{scope}";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionDefinition" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parameterCount">The parameter count.</param>
        /// <param name="position">The position.</param>
        internal FunctionDefinition(string name, int parameterCount, Position position)
        {
            this.name = name;
            ParameterCount = parameterCount;
            Position = position;
        }

        /// <summary>
        /// Determines whether the specified other definition.
        /// </summary>
        /// <param name="otherDefinition">The other definition.</param>
        internal bool Intersects(FunctionDefinition otherDefinition)
        {
            // Two definitions intersect only when this scope ends at or after the other one starts
            // and the parameter counts are equal. The other scope is appended to scopes only on a
            // match. Scope must already be set on both, or this throws NullReferenceException.
            bool intersect = Scope.EndLine >= otherDefinition.Scope.StartLine && ParameterCount == otherDefinition.ParameterCount;
            if (intersect) scopes = $"{scopes}{otherDefinition.Scope}";
            return intersect;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // For example, this gives " F_name(2) : (1:4)(6:9) -".
            return " F_" + FullName + " : " + scopes + " -";
        }
    }

    /// <summary>
    /// Instance of a variable declaration
    /// </summary>
    internal class VariableDefinition
    {
        /// <summary>
        /// The scopes
        /// </summary>
        private string scopes = "";

        /// <summary>
        /// The scope
        /// </summary>
        private VariableScope scope;
        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        internal Guid? Reference { get; set; }
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        internal string Type { get; set; }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// Gets the name.
        /// </value>
        internal string Name { get; private set; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// Gets the position.
        /// </value>
        internal Position Position { get; private set; }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>
        /// The scope setter.
        /// </value>
        internal VariableScope Scope
        {
            get { return scope; }
            set
            {
                scope = value;
                // Like FunctionDefinition, each assignment appends to the scopes history.
                scopes = $"{scopes}{scope}";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableDefinition"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        internal VariableDefinition(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableDefinition" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="position">The position.</param>
        internal VariableDefinition(string name, Position position)
        {
            Name = name;
            Position = position;
        }

        /// <summary>
        /// Determines whether the specified other definition.
        /// </summary>
        /// <param name="otherDefinition">The other definition.</param>
        internal bool Intersects(VariableDefinition otherDefinition)
        {
            // If this Scope is null, the lifted comparison is false and SetScopes is never called.
            // A null Scope on otherDefinition throws NullReferenceException.
            return Scope?.EndLine >= otherDefinition.Scope.StartLine && SetScopes(otherDefinition);
        }

        /// <summary>
        /// Appends the otherDefinition's scope to this definition's scopes and returns true
        /// </summary>
        /// <param name="otherDefinition">The otherDefinition definition.</param>
        private bool SetScopes(VariableDefinition otherDefinition)
        {
            // SetScopes always returns true, so the intersect result depends only on the line
            // comparison.
            scopes = $"{scopes}{otherDefinition.Scope}";
            return true;
        }

        /// <summary>
        /// Copies the reference.
        /// </summary>
        /// <param name="rightVar">The right variable.</param>
        /// <returns></returns>
        internal VariableDefinition CopyReference(VariableDefinition rightVar)
        {
            // Only Reference and Type are taken from rightVar. Name, Position and Scope are kept.
            // The method returns this so calls can be chained.
            Reference = rightVar.Reference;
            Type = rightVar.Type;

            return this;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Type + " " + Name + " " + scopes;
        }
    }
}
