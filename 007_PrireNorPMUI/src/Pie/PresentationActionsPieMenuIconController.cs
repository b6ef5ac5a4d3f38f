/*
 * Supplies the pie menu for a diagram shape that carries a presentation action. It looks the shape
 * up in DiagramActions by the Guid made from its key and returns one icon matching the action's
 * type, or an empty list. Four icons, one per action type, are built once in the constructor with
 * their normal-state images. They are reused on every lookup, each being rebound to the action
 * found. DiagramActions must be set before GetIcons can return anything, and Dispose releases all
 * four icons.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.Resources.UI.Controls;

using System.Windows.Forms;
using System.Collections.Generic;
using Crainiate.ERM4;
using System.Drawing;
using System;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// The PresentationAction Pie Menu Icon Controller class.
    /// </summary>
    internal class PresentationActionsPieMenuIconController : IPieMenuIconController, IDisposable
    {
        #region Atributes

        /// <summary>
        /// One icon per ActionType, created in the constructor and shared by all shapes; its
        /// PresentationAction changes with each GetIcons call.
        /// </summary>
        private PresentationActionPieMenuIcon _fileIcon;
        private PresentationActionPieMenuIcon _textIcon;
        private PresentationActionPieMenuIcon _linkIcon;
        private PresentationActionPieMenuIcon _imageIcon;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PresentationActionsPieMenuIconController" /> class.
        /// </summary>
        public PresentationActionsPieMenuIconController()
        {
            // Only the Normal state image is assigned; no other PieMenuIconState gets an image
            // here.
            this._fileIcon = new PresentationActionPieMenuIcon(ActionType.File);
            this._fileIcon[PieMenuIconState.Normal] = Images.file32;
            this._textIcon = new PresentationActionPieMenuIcon(ActionType.Text);
            this._textIcon[PieMenuIconState.Normal] = Images.text32;
            this._imageIcon = new PresentationActionPieMenuIcon(ActionType.Image);
            this._imageIcon[PieMenuIconState.Normal] = Images.image32;
            this._linkIcon = new PresentationActionPieMenuIcon(ActionType.Link);
            this._linkIcon[PieMenuIconState.Normal] = Images.link32;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the diagram actions.
        /// </summary>
        /// <value>The diagram actions.</value>
        public DiagramActions DiagramActions { get; set; }

        #endregion

        #region IPieMenuIconController impelmentation

        /// <summary>
        /// Gets the border color.
        /// </summary>
        /// <param name="shape">The element.</param>
        /// <returns>The border color</returns>
        public Color GetBorderColor(Shape shape)
        {
            // The shape is not consulted; every shape gets a red border.
            return Color.Red;
        }

        /// <summary>
        /// Gets the icons to be displayed.
        /// </summary>
        /// <param name="shape">The element.</param>
        /// <returns>The icons to be displayed</returns>
        public List<PieMenuIcon> GetIcons(Shape shape)
        {
            // A new list is returned on each call, but the icons in it are the shared instances,
            // so a later call for another shape of the same type rebinds the icon already handed
            // out.
            List<PieMenuIcon> pieMenuIcons = new List<PieMenuIcon>();
            // With no DiagramActions set, the list stays empty.
            if (this.DiagramActions != null)
            {
                // The shape key is converted to a Guid to index the actions; a key that cannot be
                // turned into a Guid makes the Guid constructor throw.
                PresentationAction action =
                    this.DiagramActions[new Guid(shape.Key)];
                // A shape with no action behind it yields an empty list.
                if (action != null)
                {
                    ActionType type = action.Type;
                    // An action type outside the four cases adds nothing, leaving the list empty.
                    switch (type)
                    {
                        case ActionType.File:
                            this._fileIcon.PresentationAction = action;
                            pieMenuIcons.Add(_fileIcon);
                            break;
                        case ActionType.Image:
                            this._imageIcon.PresentationAction = action;
                            pieMenuIcons.Add(_imageIcon);
                            break;
                        case ActionType.Link:
                            this._linkIcon.PresentationAction = action;
                            pieMenuIcons.Add(_linkIcon);
                            break;
                        case ActionType.Text:
                            this._textIcon.PresentationAction = action;
                            pieMenuIcons.Add(_textIcon);
                            break;
                    }
                }
            }

            return pieMenuIcons;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Each icon is disposed and its field cleared; DiagramActions is set from outside and
            // is only dropped here, not disposed.
            this._fileIcon.Dispose();
            this._fileIcon = null;
            this._textIcon.Dispose();
            this._textIcon = null;
            this._linkIcon.Dispose();
            this._linkIcon = null;
            this._imageIcon.Dispose();
            this._imageIcon = null;
            this.DiagramActions = null;
        }

        #endregion
    }
}
