using System;
using System.Collections.Generic;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Client validation of a control: when the expression holds, the message is shown.
    /// </summary>
    [Serializable]
    public class ValidationExpression
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public string Expression { get; set; }
    }

    /// <summary>
    /// Behaviour of a control: when the expression holds, the command changes its appearance.
    /// </summary>
    [Serializable]
    public class BehaviourExpression
    {
        public int Id { get; set; }
        public string Expression { get; set; }
        public string Command { get; set; }
        public bool ResetAppearence { get; set; }
    }

    /// <summary>
    /// Action of a control: when the expression holds, the command of each target runs.
    /// </summary>
    [Serializable]
    public class ActionExpression
    {
        private List<ActionExpressionTarget> _renderActionTargets = new List<ActionExpressionTarget>();

        public int Id { get; set; }
        public string Expression { get; set; }
        public bool ResetAppearence { get; set; }

        public List<ActionExpressionTarget> RenderActionTargets
        {
            get { return this._renderActionTargets; }
        }
    }

    /// <summary>
    /// Target of an action: a control path or a group, and the command applied to it.
    /// </summary>
    [Serializable]
    public class ActionExpressionTarget
    {
        public int IdGroup { get; set; }
        public string Path { get; set; }
        public string Command { get; set; }
    }

    /// <summary>
    /// The arguments of a render command such as SetRenderAppearance('&lt;name&gt;',true,true,'red'):
    /// show, then required and color for appearance commands, or collapse for the others.
    /// </summary>
    public class RenderCommandInfo
    {
        public bool Show { get; set; }
        public bool Required { get; set; }
        public string Color { get; set; }
        public bool Collapse { get; set; }

        /// <summary>
        /// Reads the arguments that follow the target name in the command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void Parse(string command)
        {
            int start = command.IndexOf('(');
            int end = command.LastIndexOf(')');
            if (start < 0 || end < start)
            {
                return;
            }
            string[] args = command.Substring(start + 1, end - start - 1).Split(',');
            if (args.Length > 1)
            {
                this.Show = ToBool(args[1]);
            }
            if (command.StartsWith("SetRenderAppearance"))
            {
                if (args.Length > 2)
                {
                    this.Required = ToBool(args[2]);
                }
                if (args.Length > 3)
                {
                    this.Color = args[3].Trim().Trim('\'', '"');
                }
            }
            else if (args.Length > 2)
            {
                this.Collapse = ToBool(args[2]);
            }
        }

        private static bool ToBool(string arg)
        {
            bool value;
            return bool.TryParse(arg.Trim().Trim('\'', '"'), out value) && value;
        }
    }
}
