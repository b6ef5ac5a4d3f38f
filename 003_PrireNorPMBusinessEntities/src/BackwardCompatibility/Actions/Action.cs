using System;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.Actions
{
    /// <summary>
    /// Presentation action of an element in models of earlier versions, and its conversion
    /// to and from the current PresentationAction.
    /// </summary>
    public class Action
    {
        public ActionType Type { get; set; }

        public ActionTypeValue TypeValue { get; set; }

        /// <summary>
        /// The custom property whose value the action shows, when it shows one.
        /// </summary>
        public CustomProperty CustomProperty { get; set; }

        public string Content { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Creates an old action from a presentation action; the custom property is left for the
        /// caller to look up.
        /// </summary>
        public static Action CreateFromPresentationAction(PresentationAction presentationAction)
        {
            Action action = new Action();
            action.Type = presentationAction.Type;
            action.TypeValue = presentationAction.TypeValue;
            action.Content = presentationAction.Content;
            action.DisplayName = presentationAction.DisplayName;
            return action;
        }

        /// <summary>
        /// Creates the presentation action of this action; the element id is left for the caller.
        /// </summary>
        public PresentationAction CreatePresentationAction()
        {
            PresentationAction presentationAction = new PresentationAction();
            presentationAction.Type = Type;
            presentationAction.TypeValue = TypeValue;
            presentationAction.Content = Content;
            presentationAction.DisplayName = DisplayName;
            if (CustomProperty != null)
            {
                presentationAction.ExtendedAttributeId = CustomProperty.Id;
            }
            return presentationAction;
        }
    }
}
