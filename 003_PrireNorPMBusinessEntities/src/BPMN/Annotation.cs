using PrireNor.PM.BusinessEntities.Common;
using System;
using System.Drawing;
using System.Xml.Serialization;


namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Represents an annotation artifact.
    /// </summary>
    [Serializable]
    public class Annotation:Artifact
    {
        string text;

        /// <summary>
        /// Implements an annotation artifact.
        /// </summary>
        public Annotation() : base()
        {
        }

        /// <summary>
        /// Gets the artifact type of the current artifact.
        /// </summary>
        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Annotation; }
        }
        
        /// <summary>
        /// Returns the element type for this element
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Annotation; }
        }

        /// <summary>
        /// Gets or sets the annotation text.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Overrides the default graphical properties definition.
        /// </summary>
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Starts from the base defaults and overrides only the colors and size; other base
                // defaults are kept.
                GraphicalProperties properties = base.DefaultGraphicalProperties;
                // Border and background both use RGB 213,213,213, so the border does not stand out
                // from the fill.
                properties.BorderColor = Color.FromArgb(213,213,213);
                properties.BackgroundColor = Color.FromArgb(213, 213, 213);
                // A default annotation is 100 wide and 60 high.
                properties.Size = new SizeF(100, 60);
                return properties;
            }
        }

        /// <summary>
        /// Copies information from annotation to a new one.
        /// </summary>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Annotation prototype = obj as Annotation;
            if (prototype != null)
            {
                // Only the text is added to what the base CopyFrom copies; a string reference is
                // enough because strings are immutable.
                this.text = prototype.text;
            }
        }

        /// <summary>
        /// Makes a clone of the annotation.
        /// </summary>
        public override object Clone()
        {
            Annotation clone = new Annotation();
            clone.CopyFrom(this);
            return clone;
        }
    }
}
