using Microsoft.Office.Interop.Visio;
using System;
using System.Linq;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
{
    /// <summary>
    /// Determines the type of activity creator which will create the activity of a shape.
    /// </summary>
    internal class ActivityTypeCreatorFactory
    {
        #region Class members

        private static ActivityTypeCreatorFactory _instance;

        /// <summary>
        /// ActivityTypeCreatorFactory's instances. Implements the Singleton pattern.
        /// </summary>
        internal static ActivityTypeCreatorFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ActivityTypeCreatorFactory();
                }

                return _instance;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default private constructor. Prevents the class from being instantiated
        /// directly outside itself, as stated in the Singleton patter.
        /// </summary>
        private ActivityTypeCreatorFactory()
        { }
        #endregion

        #region Internal methods

        internal IActivityTypeCreator CreateActivityTypeCreator(Shape shape)
        {
            string activityTypeValue = string.Empty;
            // A zero for this argument makes CellExists also count cells inherited from the
            // master.
            short index = 0;
            //Get the activity type from the "BpmnActivityType" shape information field.
            if (shape.get_CellExists("Prop.BpmnActivityType", index) == -1)
            {
                activityTypeValue = shape.Cells["Prop.BpmnActivityType"].FormulaU;
            }

            // Shapes lacking the field, or with an empty formula, get no creator; callers must
            // handle null.
            if (string.IsNullOrEmpty(activityTypeValue))
            {
                return null;
            }

            // Takes only the seventh character of the formula: a formula shorter than seven
            // characters throws ArgumentOutOfRangeException, and a non-digit throws
            // FormatException.
            int activityType = Convert.ToInt16(activityTypeValue.Substring(6, 1));

            // Only 0 selects a task; any other digit selects a subprocess.
            if (activityType == 0)//It is Task
            {
                return new TaskTypeCreator();
            }
            else//It is subprocess
            {
                return new SubProcessTypeCreator();
            }
        }

        #endregion

    }
}
