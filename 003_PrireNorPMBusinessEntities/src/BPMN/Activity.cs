namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using ActivityType = PrireNor.PM.BusinessEntities.BPMN20.ActivityType;
    using System.Collections.Generic;
    using System.Drawing;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// Activity element
    /// </summary>
    [Serializable]
    public abstract class Activity : FlowObject
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Activity"/> class.
        /// </summary>
        protected Activity()
        {
            // Start and completion quantities default to 1, and every list starts empty and
            // non-null so that CopyFrom can clear and refill it.
            CompletionQuantity = 1;
            InputSets = new List<InputSet>();
            IORules = new List<Expression>();
            Performers = new List<string>();
            Properties = new List<Property>();
            OutputSets = new List<OutputSet>();
            StartQuantity = 1;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public Status Status { get; set; }

        /// <summary>
        /// Gets the performers.
        /// </summary>
        /// <value>The performers.</value>
        public List<string> Performers { get; private set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public List<Property> Properties { get; private set; }

        /// <summary>
        /// Gets the input sets.
        /// </summary>
        /// <value>The input sets.</value>
        public List<InputSet> InputSets { get; private set; }

        /// <summary>
        /// Gets the output sets.
        /// </summary>
        /// <value>The output sets.</value>
        public List<OutputSet> OutputSets { get; private set; }

        /// <summary>
        /// Gets the io rules.
        /// </summary>
        /// <value>The io rules.</value>
        public List<Expression> IORules { get; private set; }

        /// <summary>
        /// Gets or sets the start quantity.
        /// </summary>
        /// <value>The start quantity.</value>
        public int StartQuantity { get; set; }

        /// <summary>
        /// Gets or sets the completion quantity.
        /// </summary>
        /// <value>The completion quantity.</value>
        public int CompletionQuantity { get; set; }

        /// <summary>
        /// Gets or sets the type of the loop.
        /// </summary>
        /// <value>The type of the loop.</value>
        public LoopType LoopType { get; set; }

        /// <summary>
        /// Gets or sets the standard loop.
        /// </summary>
        /// <value>The standard loop.</value>
        public StandardLoop StandardLoop { get; set; }

        /// <summary>
        /// Gets or sets the multi instance loop.
        /// </summary>
        /// <value>The multi instance loop.</value>
        public MultiInstanceLoop MultiInstanceLoop { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this activity is for compensation.
        /// </summary>
        /// <value><c>true</c> if this instance is for compensation; otherwise, <c>false</c>.</value>
        public bool IsForCompensation { get; set; }

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;
                // Overrides the border and background colours on top of the base defaults. The 90
                // x 60 size repeats the base size.
                properties.BorderColor = Color.FromArgb(3, 104, 154);
                properties.BackgroundColor = Color.FromArgb(236, 239, 255);
                properties.Size = new SizeF(90, 60);
                return properties;
            }
        }

        /// <summary>
        /// Gets the type of the flow object.
        /// </summary>
        /// <value>The type of the flow object.</value>
        public override FlowObjectType FlowObjectType
        {
            get
            {
                return FlowObjectType.Activity;
            }
        }

        /// <summary>
        /// Gets the type of the activity.
        /// </summary>
        /// <value>The type of the activity.</value>
        public abstract ActivityType ActivityType {get;}
        #endregion

        #region Miembros de ICopiable

        /// <summary>
        /// Copies from the given object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            // The base classes copy the id, name, categories, graphical properties and assignments
            // first; this override then adds the Activity members.
            base.CopyFrom(obj);

            Activity activity = obj as Activity;
            if (activity != null)
            {
                this.Status = activity.Status;

                // Performers are strings and are copied by value. The other lists receive clones,
                // so the two objects share no list items.
                Performers.Clear();
                foreach (string performer in activity.Performers)
                {
                    Performers.Add(performer);
                }

                Properties.Clear();
                foreach (Property prop in activity.Properties)
                {
                    Properties.Add((Property)prop.Clone());
                }

                InputSets.Clear();
                foreach (InputSet iSet in activity.InputSets)
                {
                    InputSets.Add((InputSet)iSet.Clone());
                }

                OutputSets.Clear();
                foreach (OutputSet oSet in activity.OutputSets)
                {
                    OutputSets.Add((OutputSet)oSet.Clone());
                }

                IORules.Clear();
                foreach (Expression io in activity.IORules)
                {
                    IORules.Add((Expression)io.Clone());
                }

                StartQuantity = activity.StartQuantity;
                CompletionQuantity = activity.CompletionQuantity;
                LoopType = activity.LoopType;
                // A null loop on the source sets this loop to null instead of keeping the old
                // value.
                if (activity.StandardLoop != null)
                {
                    StandardLoop = (StandardLoop)activity.StandardLoop.Clone();
                }
                else 
                {
                    StandardLoop = null;
                }

                if (activity.MultiInstanceLoop != null)
                {
                    MultiInstanceLoop = (MultiInstanceLoop)activity.MultiInstanceLoop.Clone();
                }
                else
                {
                    MultiInstanceLoop = null;
                }

                IsForCompensation = activity.IsForCompensation;
            }
        }
        #endregion
    }
}
